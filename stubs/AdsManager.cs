// Stand-in for the ad service (no ad network here): it only prints that an interstitial ad would show.
using System;

public class AdsManager
{
    public static AdsManager Instanse = new AdsManager();

    public void ShowInterstitialAds()
    {
        Console.WriteLine("ad: an interstitial ad would show here");
    }
}
