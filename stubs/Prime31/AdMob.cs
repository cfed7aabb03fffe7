// Stand-in for the Prime31 AdMob plug-in (an ad service, not rebuilt): it records the banner calls.
using System.Collections.Generic;

public enum AdMobAndroidAd { phone320x50, tablet300x250, tablet468x60, tablet728x90, smartBanner }
public enum AdMobAdPlacement { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }

public static class AdMobAndroid
{
    public static readonly List<string> Calls = new List<string>();
    public static bool bannerShown;
    public static void init(string publisherId) => Calls.Add("init " + publisherId);
    public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement) { bannerShown = true; Calls.Add("createBanner " + type + " " + placement); }
    public static void destroyBanner() { bannerShown = false; Calls.Add("destroyBanner"); }
}
