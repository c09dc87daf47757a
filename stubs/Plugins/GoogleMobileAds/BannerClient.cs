// Stand-in for the ad service's banner client: keeps the banner's shown state, serves no ad;
// a loaded banner view shows unless it was hidden.
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Common
{
	internal class BannerClient : IGoogleMobileAdsBannerClient
	{
		public AdPosition Position;
		public bool Shown;
		bool hidden;

		public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			Position = position;
		}

		public void LoadAd(AdRequest request) { if (!hidden) ShowBannerView(); }

		public void ShowBannerView()
		{
			if (!Shown) Debug.Log("AdMob " + Position + " banner shown");
			Shown = true;
			hidden = false;
		}

		public void HideBannerView() { Shown = false; hidden = true; }

		public void DestroyBannerView() { Shown = false; }
	}
}
