/// <summary>
/// Named spots where a banner can be shown; only the home banner.
/// </summary>
public enum BannerLocation
{
    HomeBanner
}
