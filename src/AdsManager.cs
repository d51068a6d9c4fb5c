/// <summary>
/// Passes the interstitial ad request straight through to the ad service.
/// </summary>
public class AdsManager : Singleton<AdsManager>
{
    public void IntersitialShow()
    {
        AdsService.ShowInterstitial();
    }
}
