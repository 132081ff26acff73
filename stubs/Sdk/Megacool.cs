// Stand-in for the Megacool sharing SDK: recordings count their frames, a share prints its message; no shared link is ever opened here.
using System;
using UnityEngine;

public sealed class MegacoolEvent
{
    public bool FirstSession { get; internal set; }
}

public sealed class MegacoolShareConfig
{
    public string Message { get; set; }
}

public sealed class Megacool
{
    static Megacool instance;
    int recordingStart = -1;

    static Megacool()
    {
        Engine.Resetting += () => instance = null;
    }

    public static Megacool Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Megacool();
            }
            return instance;
        }
    }

    // Frames in the last finished recording.
    internal int RecordedFrames { get; private set; }

    // Nobody opens a shared link on another device here, so these never fire.
    public static event Action<MegacoolEvent> OnReceivedShareOpened
    {
        add
        {
        }
        remove
        {
        }
    }

    public static event Action<MegacoolEvent> OnSentShareOpened
    {
        add
        {
        }
        remove
        {
        }
    }

    public void Start()
    {
        Debug.Log("[megacool] started");
    }

    public void StartRecording()
    {
        recordingStart = Time.frameCount;
    }

    public void StopRecording()
    {
        if (recordingStart >= 0)
        {
            RecordedFrames = Time.frameCount - recordingStart;
            recordingStart = -1;
        }
    }

    public void Share(MegacoolShareConfig config)
    {
        Debug.Log("[megacool] share: " + config.Message);
    }
}

// Plays the last recording as a preview on the result screen.
public class MegacoolGifPreview : MonoBehaviour
{
    int frames;

    public void StartPreview(object previewConfig)
    {
        frames = Megacool.Instance.RecordedFrames;
    }

    public int GetNumberOfFrames()
    {
        return frames;
    }
}
