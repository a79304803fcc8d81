// Stand-in for the Chartboost SDK, an ad service: no network. A cached interstitial is ready at
// once; showing one prints a line and uses it up.
using System.Collections.Generic;

namespace ChartboostSDK {

    public class CBLocation {
        public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() => name;
    }

    public static class Chartboost {
        static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();
        public static void cacheInterstitial(CBLocation location) => cached.Add(location);
        public static bool hasInterstitial(CBLocation location) => cached.Contains(location);
        public static void showInterstitial(CBLocation location) {
            if (cached.Remove(location)) UnityEngine.Engine.Print("Chartboost shows an interstitial at " + location);
        }
    }
}
