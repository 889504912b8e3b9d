// Stand-in for the ad service, which is not rebuilt here: no ad is shown, it only prints that an
// interstitial would show.
using System;

public static class AdsController
{
    public static void InsterstitialGoster()
    {
        Console.WriteLine("ad: an interstitial would show");
    }
}
