// Stand-in for Unity Ads (UnityEngine.Advertisements): plain; an ad is ready unless the host or a test says none is loaded.
namespace UnityEngine.Advertisements
{
    using System;
    using System.Collections.Generic;

    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool adsLoaded = true;                           // false: no ad is ready
        public static readonly List<string> shown = new List<string>(); // placement id of each ad shown ("" for the default one)

        public static bool IsReady() { return IsReady(null); }
        public static bool IsReady(string placementId) { return adsLoaded; }
        public static void Show() { Show(null, null); }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (!adsLoaded) { showOptions?.resultCallback?.Invoke(ShowResult.Failed); return; }
            shown.Add(placementId ?? string.Empty);
            Debug.Log("Ad shown: " + (placementId ?? "default"));
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
