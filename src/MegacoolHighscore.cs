/*
 * Wraps the sharing SDK in a singleton that enables itself only on a new enough OS. Setup must run
 * first: it sets ready, attaches two handlers that only log installs, and starts the SDK. Every
 * later call does nothing while ready is false.
 */
using UnityEngine;
using System;

public class MegacoolHighscore : MonoBehaviourSingleton<MegacoolHighscore>
{
    bool ready = false;

    public void Setup()
    {
        // Up to three characters after the first '-' in the OS description (the first three when it has
        // none) are parsed as an integer, and ready is set only when that number is at least 20; when
        // they are no number, ready stays false.
        string os = SystemInfo.operatingSystem;
        int start = os.IndexOf("-") + 1, version;
        if (int.TryParse(os.Substring(start, Math.Min(3, os.Length - start)), out version) && version >= 20)
        {
            ready = true;
        }


        if (ready)
        {
            Megacool.OnReceivedShareOpened += (MegacoolEvent megacoolEvent) =>
            {
                if (megacoolEvent.FirstSession)
                {
                    Debug.Log("This device installed the app.");
                }
            };

            Megacool.OnSentShareOpened += (MegacoolEvent megacoolEvent) =>
            {
                if (megacoolEvent.FirstSession)
                {
                    Debug.Log("Your friend installed the app. Here's your reward!");
                }
            };
            // If the start throws, ready goes back to false, so recording and sharing stay off
            // while the handlers above stay attached.
            try
            {
                Megacool.Instance.Start();
            }
            catch (Exception)
            {
                ready = false;
            }

        }


    }
    public bool IsReady()
    {
        return ready;
    }

    bool startRecording;
    public void StartRecording()
    {
        if (ready)
        {
            startRecording = true;
            Megacool.Instance.StartRecording();
        }
    }
    public void StopRecording()
    {
        // The SDK stop is reached only after a StartRecording call, so repeated stops do nothing.
        if (ready && startRecording)
        {
            Megacool.Instance.StopRecording();
            startRecording = false;
        }
    }
    public void Share()
    {
        if (ready)
        {
            string msg = "show my nice play!!";
            Megacool.Instance.Share(new MegacoolShareConfig { Message = msg });
        }
    }
}
