// Stand-in for the engine's ads SDK: after Initialize every placement is ready and a shown ad is watched to its end.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;

        static Advertisement()
        {
            Engine.Resetting += () => initialized = false;
        }

        public static void Initialize(string gameId)
        {
            initialized = true;
            Debug.Log("[ads] video ads initialized");
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        // The result comes on a later frame: Finished once the ad has played, Failed when the SDK was not started.
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = initialized ? ShowResult.Finished : ShowResult.Failed;
            if (initialized)
            {
                Debug.Log("[ads] video ad shown: " + placementId);
            }
            SdkCallbacks.Later(() => showOptions?.resultCallback?.Invoke(result));
        }
    }
}
