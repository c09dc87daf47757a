// Stand-in for the ad service's banner client: keeps the banner's loaded and shown state, serves no ad.
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Common
{
	internal class BannerClient : IGoogleMobileAdsBannerClient
	{
		public string AdUnitId;
		public AdPosition Position;
		public bool Loaded, Shown;

		public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			AdUnitId = adUnitId;
			Position = position;
		}

		public void LoadAd(AdRequest request) { Loaded = true; }

		public void ShowBannerView()
		{
			if (!Shown) Debug.Log("AdMob " + Position + " banner shown");
			Shown = true;
		}

		public void HideBannerView() { Shown = false; }

		public void DestroyBannerView() { Loaded = Shown = false; }
	}
}
