// Stand-in for Unity Ads: Show writes the placement to the console and reports at once how the ad
// ended. Whether an ad is ready and how the next one ends are set by the host or a test.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool ready = true;
        public static ShowResult result = ShowResult.Finished;

        public static bool IsReady() => ready;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine($"ad shown: {placementId}");
            showOptions.resultCallback(ready ? result : ShowResult.Failed);
        }
    }
}
