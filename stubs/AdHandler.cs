// Stand-in for AdHandler, the game's bridge to AdMob banners and interstitials: no ad service here,
// it prints each call and keeps what a caller can ask back.
using System;

public class AdHandler
{
    public static int largeAdsShown = 0;
    public static int bannersShown = 0;

    public static void showLargeAd()
    {
        largeAdsShown++;
        Console.WriteLine("[AdMob] large ad " + largeAdsShown);
    }

    public static void hideAdverts()
    {
        Console.WriteLine("[AdMob] hide adverts");
    }

    public static void showTopRightAdvert(bool inTopRight, bool inFlag)
    {
        bannersShown++;
        Console.WriteLine("[AdMob] banner (" + inTopRight + ", " + inFlag + ")");
    }
}
