// Stand-in for the SDKs' own threads: their callbacks reach the game on a later frame, run by a hidden behaviour.
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class SdkCallbacks : MonoBehaviour
{
    static SdkCallbacks runner;
    static readonly List<(int frame, Action action)> queue = new List<(int, Action)>();

    static SdkCallbacks()
    {
        Engine.Resetting += () => queue.Clear();
    }

    // Runs the action in the Update of a frame after this one.
    internal static void Later(Action action)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("SdkCallbacks");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<SdkCallbacks>();
        }
        queue.Add((Time.frameCount, action));
    }

    void Update()
    {
        List<(int frame, Action action)> due = queue.FindAll(q => q.frame < Time.frameCount);
        queue.RemoveAll(q => q.frame < Time.frameCount);
        foreach (var q in due)
        {
            try
            {
                q.action();
            }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + ": " + e.Message + " in an SDK callback\n" + e.StackTrace);
            }
        }
    }
}
