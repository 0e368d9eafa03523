// Stand-in for the ads service (not a real ad network): initializing makes every placement ready, and
// showing a placement prints it and records it. No ad is fetched or played.
using System;
using System.Collections.Generic;

namespace UnityEngine.Monetization
{
    public class PlacementContent
    {
        public string placementId { get; internal set; }
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show()
        {
            Monetization.ShownPlacements.Add(placementId);
            Console.WriteLine("Ad shown: " + placementId);
        }
    }

    public static class Monetization
    {
        static bool initialized;

        /// <summary>Every placement shown since the last fresh start, in order.</summary>
        public static readonly List<string> ShownPlacements = new List<string>();

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static PlacementContent GetPlacementContent(string placementId)
        {
            return initialized ? new ShowAdPlacementContent { placementId = placementId } : null;
        }

        /// <summary>A fresh start: not initialized, nothing shown.</summary>
        public static void Reset()
        {
            initialized = false;
            ShownPlacements.Clear();
        }
    }
}
