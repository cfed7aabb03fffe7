// Stand-in for the Prime31 AdMob plug-in (an ad service, not rebuilt): it records and prints the banner calls.
using System;
using System.Collections.Generic;

public enum AdMobAndroidAd { phone320x50, tablet300x250, tablet468x60, tablet728x90, smartBanner }
public enum AdMobAdPlacement { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }

public static class AdMobAndroid
{
    public static readonly List<string> Calls = new List<string>();
    public static bool bannerShown;
    public static void init(string publisherId) => Record("init " + publisherId);
    public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement) { bannerShown = true; Record("createBanner " + type + " " + placement); }
    public static void destroyBanner() { bannerShown = false; Record("destroyBanner"); }

    static void Record(string call)
    {
        Calls.Add(call);
        Console.WriteLine("[admob] " + call);
    }
}
