// Stand-in for the ad service (namespace UnityEngine.Advertisements): it shows no ad. Show answers
// Failed until Initialize ran, then Finished.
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
        static bool initialized;

        public static void Initialize(string gameId)
        {
            initialized = true;
            Console.WriteLine("Advertisement.Initialize: " + gameId);
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = initialized ? ShowResult.Finished : ShowResult.Failed;
            Console.WriteLine("Advertisement.Show: " + placementId + " " + result);
            showOptions.resultCallback(result);
        }
    }
}
