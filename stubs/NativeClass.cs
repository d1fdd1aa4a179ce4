// Stand-in for the bridge to the phone's native ad SDK: it fetches no ad and only keeps which
// banners are showing, so that the host can show it. Built into the game's assembly.
using System.Collections.Generic;

public static class NativeClass
{
    public static readonly HashSet<BannerLocation> Showing = new HashSet<BannerLocation>();

    public static void ShowBanner(BannerLocation location)
    {
        Showing.Add(location);
    }
    public static void HideBanner(BannerLocation location)
    {
        Showing.Remove(location);
    }
}
