// Stand-in for the AdMob plug-in (admob.Admob): an ad service can't be had here. It keeps the ids
// it is given, makes one interstitial ready when asked to load it, and showing it prints that it
// was shown and uses it up.
namespace admob
{
    public class Admob
    {
        static Admob Shared = new Admob();
        string BannerID, InterstitialID;
        bool InterstitialReady;

        public static Admob Instance() => Shared;

        public void initAdmob(string bannerID, string fullID)
        {
            BannerID = bannerID;
            InterstitialID = fullID;
        }

        public void loadInterstitial() => InterstitialReady = InterstitialID != null;
        public bool isInterstitialReady() => InterstitialReady;

        public void showInterstitial()
        {
            if (InterstitialReady)
            {
                InterstitialReady = false;
                UnityEngine.Debug.Log("Interstitial " + InterstitialID + " shown");
            }
        }
    }
}
