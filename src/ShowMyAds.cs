/*
 * Asks the ad SDK to load an interstitial at startup. ShowAd shows one if it is loaded; otherwise
 * it starts a load so a later call can show it.
 */
using UnityEngine;

public class ShowMyAds : MonoBehaviour {

	// Use this for initialization
	void Start () {
        ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.HomeScreen);
    }
	
	public void ShowAd () {
        if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.HomeScreen))
        {
            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.HomeScreen);
        }
        else
        {
            ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.HomeScreen);
        }
    }
}
