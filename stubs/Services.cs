// Stand-ins for the outside services the game calls: the ad service (AdManager), and the
// analytics of CyneVik.Utils.GameAnalytics and Click4OfferEventTracker. No ad is shown and
// nothing goes over the network; each logs what it was asked with Debug.Log.
using UnityEngine;

public class AdManager {
    public static AdManager Instance { get; } = new AdManager();

    public void ShowVideoSkippableOrFull () {
        Debug.Log("AdManager: video ad asked for (stand-in, none shown)");
    }
}

public static class Click4OfferEventTracker {
    public static void SendEvent (string eventName) {
        Debug.Log("Click4OfferEventTracker: event " + eventName);
    }
}

namespace CyneVik.Utils {
    public static class GameAnalytics {
        public static void OnLevelStart (int level) { Debug.Log("GameAnalytics: level start " + level); }
        public static void OnLevelFinish (string data) { Debug.Log("GameAnalytics: level finish"); }
        public static void OnLevelFail (string data) { Debug.Log("GameAnalytics: level fail"); }
        public static void OnLevelRestart (string data) { Debug.Log("GameAnalytics: level restart"); }
        public static void OnLevelQuit (string data) { Debug.Log("GameAnalytics: level quit"); }
    }
}
