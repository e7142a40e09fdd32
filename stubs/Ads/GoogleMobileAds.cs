// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): the interstitial src builds accepts its load request
// (no ads are fetched or shown here).
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
        }
    }
}
