/*
 * Runs the ad surfaces on screen: two AdMob banner views and five UniWebView views, whose insets
 * Start computes from the screen size. pickAnAd fills each slot with a weighted random choice from
 * lists read through G.GM; a pick is either a keyword ("admob", "gamefeat") that routes to that
 * SDK or a URL loaded into the slot's webview. Update reloads the banner and icon picks on a
 * timer. The temporaryHideAds flag suppresses webview Show calls until ReDisplayAds. Icon
 * visibility follows the active state of the icon webviews' GameObjects, which ShowIconAd sets
 * before DisplayIconAds reads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace MyStalker
{
	public class AdController : MonoBehaviour 
	{
		public UniWebView bottomWebviewIconAd;
		public UniWebView topWebviewIconAd;
		public UniWebView bottomWebviewBannerAd;
		public UniWebView interAd;
		public UniWebView specialAd;
		public GameObject interAdContainer;
		public GameObject specialAdContainer;
		public GameObject topAdPlaceholder;
		public GameObject bottomAdPlaceholder;
		public GameObject bannerAdPlaceholder;
		public InterAdController interAdController;

		public GameFEATController gameFEATController;

		BannerView admobBanner;
		/// <summary>
		/// Centred medium-rectangle view that ShowInterAd uses for an "admob" interstitial pick;
		/// InterAd_Back hides it.
		/// </summary>
		BannerView admobBannerC;

		/// <summary>
		/// Seconds until the next ReloadAd; Update stops counting once this is zero or below.
		/// </summary>
		float _timer;

		/// <summary>
		/// While true, Show calls on the webviews are skipped, though views may still load.
		/// </summary>
		bool temporaryHideAds = false;

		/// <summary>
		/// Makes CheckBannerUrlAndShow act only on the first Update.
		/// </summary>
		bool isCheckBannerUrlAdAndShow = true;

		void Awake()
		{
			// Set in Awake so the reference through G.Ad exists before the Start methods of the
			// scene run.
			G.Ad = this;
		}

		void Start()
		{
			admobBanner = new BannerView("ca-app-pub-0000000000000000/0000000000",
				AdSize.SmartBanner, AdPosition.Bottom);
			admobBannerC = new BannerView("ca-app-pub-0000000000000000/1111111111",
				AdSize.MediumRectangle, AdPosition.Center);
			
			gameFEATController.Initialize();

			int top = (int) (UniWebViewHelper.screenHeight * 0.79351133f);
			int left = (int) (UniWebViewHelper.screenWidth * 0.7003219f);
			int bottom = UniWebViewHelper.screenHeight - top - 130;
			int right = UniWebViewHelper.screenWidth - left - 130;

			// Chooses margins by aspect ratio: the test is true for 1080x1600 (17280 > 15840) but
			// false for 1080x1920 (17280 < 19008); the same test repeats below.
			if (Screen.width * 16 > Screen.height * 9.9){
				int screenW = Screen.width;
				int screenH = Screen.height;
				
				right = screenW / 9 + 15;
				bottom = screenH / 10;
			}else{
				int screenW = Screen.width;
				int screenH = Screen.height;
				
				right = screenW / 10;
				bottom = screenH / 11;
			}

			bottomWebviewIconAd.SetShowSpinnerWhenLoading(false);
			bottomWebviewIconAd.insets = new UniWebViewEdgeInsets(top, left, bottom, right);
			bottomWebviewIconAd.SetTransparentBackground(true);
			bottomWebviewIconAd.backButtonEnable = false;
			bottomWebviewIconAd.OnReceivedMessage += OnUni_ReceivedMessage;

			// On a 1080x1920 screen the narrow branch gives left 550, right 354, top 21 and bottom
			// 1718, leaving a 176x181 area right of centre near the top.
			if (Screen.width * 16 > Screen.height * 9.9){
				int screenW = Screen.width;
				int screenH = Screen.height;
				int off = Screen.height / 118;
				
				left = screenW / 2 + 4;
				top = off;
				right = screenW / 3 + 4;
				bottom = 11 * screenH / 12 - off;
			}else{
				int screenW = Screen.width;
				int screenH = Screen.height;
				int off = Screen.height / 118;
				
				left = screenW / 2 + 10;
				top = off + 5;
				right = screenW / 3 - 10 + 4;
				bottom = 11 * screenH / 12 - off - 26;
			}

			topWebviewIconAd.SetShowSpinnerWhenLoading(false);
			topWebviewIconAd.insets = new UniWebViewEdgeInsets(top, left, bottom, right);
			topWebviewIconAd.SetTransparentBackground(true);
			topWebviewIconAd.backButtonEnable = false;
			topWebviewIconAd.OnReceivedMessage += OnUni_ReceivedMessage;
			
			// Zero side and bottom margins make a full-width strip along the bottom; at 1920 high
			// the narrow branch sets top to 19200/11 = 1745, plus 8 = 1753, leaving 167 pixels.
			if (Screen.width * 16 > Screen.height * 9.9){
				int screenH = Screen.height;
				
				top = 8 * screenH / 9 + 15;
				left = 0;
				bottom = 0;
				right = 0;
			}else{
				int screenH = Screen.height;
				
				top = 10 * screenH / 11 + 8;
				left = 0;
				bottom = 0;
				right = 0;
			}
			
			bottomWebviewBannerAd.SetShowSpinnerWhenLoading(false);
			bottomWebviewBannerAd.insets = new UniWebViewEdgeInsets(top, left, bottom, right);
			bottomWebviewBannerAd.SetTransparentBackground(true);
			bottomWebviewBannerAd.backButtonEnable = false;
			bottomWebviewBannerAd.OnReceivedMessage += OnUni_ReceivedMessage;

			// The first timed reload comes after GameMaster.AD_TIMER seconds, and later ones every
			// G.Profile.AdReloadSeconds.
			ReloadAd();
			_timer = GameMaster.AD_TIMER;
			
			bannerAdPlaceholder.SetActive(true);
			topAdPlaceholder.SetActive(false);
			bottomAdPlaceholder.SetActive(false);



			// Left and right margins are equal in both branches, so the interstitial view is
			// centred horizontally.
			if (Screen.width * 16 > Screen.height * 9.9){
				double height = 0.2731506849315068;
				top = (int) (height * Screen.height);
				bottom = 3 * Screen.height / 10;
				left = Screen.width / 10;
				right = Screen.width / 10;
			}else{
				double height = 0.2731506849315068;
				top = (int) (height * Screen.height);
				bottom = 3 * Screen.height / 10 +6;
				left = Screen.width / 14 + 11;
				right = Screen.width / 14 + 11;
			}

			Debug.LogError("InterAd Start: " + top + "_" + bottom);

			interAd.insets = new UniWebViewEdgeInsets(top, left, bottom, right);
			interAd.SetTransparentBackground(true);
			interAd.backButtonEnable = false;
			
			
			
			top = (int) (0.2731506849315068 * Screen.height);
			bottom = 3 * Screen.height / 10;
			left = Screen.width / 14;
			right = Screen.width / 14;

			specialAd.insets = new UniWebViewEdgeInsets(top, left, bottom, right);
			specialAd.SetTransparentBackground(true);
			specialAd.backButtonEnable = false;
		}
		
		void Update()
		{
			// On the first frame, this picks and loads a banner a second time after Start's
			// ReloadAd and forces it shown.
			CheckBannerUrlAndShow();

			if (_timer > 0)
			{
				_timer -= Time.deltaTime;

				if (_timer <= 0)
				{
					// If AdReloadSeconds is zero or negative, this is the last reload, because the
					// countdown only runs while _timer is positive.
					_timer = G.Profile.AdReloadSeconds;
					ReloadAd();
				}
			}

		}

		public void TemporaryHideAllWebviewAd()
		{
			Debug.Log ("Hide all webview ad");
			// ShowBannerAd, DisplayIconAds, ShowInterAd's webview branch and ShowSpecialAd check
			// this flag.
			temporaryHideAds = true;
			
			bottomWebviewIconAd.Hide();
			topWebviewIconAd.Hide();
			
			bottomWebviewBannerAd.Hide ();
			interAd.Hide ();
			specialAd.Hide ();
		}

		public void ReDisplayAds()
		{
			temporaryHideAds = false;
			// Makes fresh random picks rather than restoring the ads that were hidden.
			ReloadAd ();
		}
		
		void OnApplicationFocus(bool lostFocus) {
		}
		
		public void ReloadAd()
		{
			LoadBannerAd();
			LoadIconAd();
		}
		
		string _bannerAdUrl = string.Empty;
		
		void LoadBannerAd()
		{
			// An empty pick, where no ad matched the roll, goes to the webview branch with an
			// empty url.
			_bannerAdUrl = pickAnAd(0);

			if (_bannerAdUrl.ToLower () == "admob") {
				AdRequest request = new AdRequest.Builder ().Build ();
				admobBanner.LoadAd (request);

				if (bottomWebviewIconAd.gameObject.activeSelf) {
					admobBanner.Show ();
				}

				bottomWebviewBannerAd.Hide ();
			} else {
				// Removing the schemes lets the page load normally; webview_OnLoadComplete adds
				// them back, so later taps on http, https or market links arrive through
				// OnReceivedMessage.
				bottomWebviewBannerAd.RemoveUrlScheme("http");
				bottomWebviewBannerAd.RemoveUrlScheme("https");
				bottomWebviewBannerAd.RemoveUrlScheme("market");
				bottomWebviewBannerAd.url = _bannerAdUrl;
				// The handler unsubscribes itself after one load, so each Load needs its own
				// subscription.
				bottomWebviewBannerAd.OnLoadComplete += webview_OnLoadComplete;
				bottomWebviewBannerAd.Load ();


				if (bottomWebviewIconAd.gameObject.activeSelf &&
					!temporaryHideAds) {
					bottomWebviewBannerAd.Show ();
				}

				admobBanner.Hide ();
			}

			// Shows the banner only where the branches above do.
			if (bottomWebviewIconAd.gameObject.activeSelf)
				ShowBannerAd (true);
		}
		
		void CheckBannerUrlAndShow()
		{
			if (isCheckBannerUrlAdAndShow)
			{
				LoadBannerAd ();


				ShowBannerAd (true);
				
				isCheckBannerUrlAdAndShow = false;
			}
		}

		/// <summary>
		/// Runs whether or not the load succeeded.
		/// </summary>
		void webview_OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
			webView.AddUrlScheme("http");
			webView.AddUrlScheme("https");
			webView.AddUrlScheme("market");
			
			webView.OnLoadComplete -= webview_OnLoadComplete;
		}
		
		public void ShowInterAd()
		{
			// Deactivating both icon GameObjects keeps DisplayIconAds from showing icons over the
			// interstitial.
			ShowIconAd(false, false);
			

			string adToUse = pickAnAd(2);

			Debug.Log("InterAd: " + interAd.insets.top + "_" + interAd.insets.bottom);

			// Touch stays off until InterAd_Back.
			G.GC.EnableTouchGameplay = false;
			
			interAdController.Show();
			interAdContainer.SetActive(true);
			
			// An "admob" pick is shown even while temporaryHideAds is set.
			if (adToUse.ToLower() == "admob") {
				AdRequest request = new AdRequest.Builder().Build();
				admobBannerC.LoadAd(request);
				admobBannerC.Show();
			}else if (!temporaryHideAds) {
				interAd.url = adToUse;
				interAd.RemoveUrlScheme("http");
				interAd.RemoveUrlScheme("https");
				interAd.RemoveUrlScheme("market");
				
				interAd.OnLoadComplete += webview_OnLoadComplete;
				
				interAd.SetShowSpinnerWhenLoading(true);
				
				// Subscribes once, however many interstitials are shown.
				interAd.OnReceivedMessage -= OnUni_ReceivedMessage;
				interAd.OnReceivedMessage += OnUni_ReceivedMessage;
				interAd.Show();
				interAd.Load ();
				interAd.autoShowWhenLoadComplete = true;
			}
			
			ShowIconAd(false, false);
		}
		
		public void ShowSpecialAd(string url)
		{
			// Touch is disabled even when temporaryHideAds keeps the view from showing;
			// SpecialAd_Back turns it back on.
			G.GC.EnableTouchGameplay = false;

			if (!temporaryHideAds) {
				specialAdContainer.SetActive(true);
				
				specialAd.url = url;
				specialAd.RemoveUrlScheme ("http");
				specialAd.RemoveUrlScheme ("https");
				specialAd.RemoveUrlScheme ("market");
				
				specialAd.OnLoadComplete += webview_OnLoadComplete;
				
				specialAd.SetShowSpinnerWhenLoading (true);
				
				specialAd.OnReceivedMessage -= OnUni_ReceivedMessage;
				specialAd.OnReceivedMessage += OnUni_ReceivedMessage;
				specialAd.backButtonEnable = false;
				specialAd.Show();
				specialAd.Load();
				specialAd.autoShowWhenLoadComplete = true;
			}

			ShowIconAd(false, false);
		}
		
		public void SpecialAd_Back()
		{
			if (specialAd != null) {
				specialAd.Hide();
			}
			
			specialAdContainer.SetActive (false);
			G.GC.EnableTouchGameplay = true;
			
			ShowIconAd(true, true);
		}
		
		public void InterAd_Back()
		{
			interAd.Hide ();
			interAdContainer.SetActive (false);

			admobBannerC.Hide ();

			G.GC.EnableTouchGameplay = true;
			
			// ShowIconAd still keeps the top icon off unless G.Profile.IconAdMode is set.
			ShowIconAd(true, true);
		}
		
		public void ShowAllAd(bool isShow = true)
		{
			ShowBannerAd (isShow);
			ShowIconAd(isShow, isShow);
		}
		
		public void ShowBannerAd(bool isShow)
		{
			// Hiding always goes through; showing is refused while ads are temporarily hidden.
			if (isShow && temporaryHideAds) return;
			if (isShow) {
				if (_bannerAdUrl.ToLower() == "admob") {
					admobBanner.Show();
				} else {
					bottomWebviewBannerAd.gameObject.SetActive(true);
					bottomWebviewBannerAd.Show ();
				}
			}else{
				// Hides both banners, whichever one the last pick chose.
				bottomWebviewBannerAd.gameObject.SetActive(false);
				bottomWebviewBannerAd.Hide();

				admobBanner.Hide();
			}
		}
		
		string _topIconAdUrl = string.Empty;
		string _bottomIconAdUrl = string.Empty;
		
		void LoadIconAd()
		{
			_topIconAdUrl = pickAnAd(1);
			_bottomIconAdUrl = pickAnAd(3);

			Debug.Log("top icon ad: " + _topIconAdUrl);
			Debug.Log("bottom icon ad: " + _bottomIconAdUrl);

			DisplayIconAds();
		}
		
		void DisplayIconAds()
		{
			// The four checks below are mutually exclusive and cover each combination of the top
			// and bottom picks being "gamefeat". Whether gameFEATController shows its icon depends
			// on the top webview's GameObject being active.
			if (_topIconAdUrl.ToLower() == "gamefeat" && _bottomIconAdUrl.ToLower() == "gamefeat")
			{
				if (topWebviewIconAd.gameObject.activeSelf)
				{
					gameFEATController.ShowIconAd();
				}else{
					gameFEATController.HideIconAd();
				}

				topWebviewIconAd.Hide();
				bottomWebviewIconAd.Hide();
			}
			
			
			if (_topIconAdUrl.ToLower() == "gamefeat" && _bottomIconAdUrl.ToLower() != "gamefeat")
			{
				topWebviewIconAd.Hide();
				
				if (topWebviewIconAd.gameObject.activeSelf)
				{
					gameFEATController.ShowIconAd();
					
					// In this branch the bottom webview follows the top GameObject's active state,
					// not its own.
					LoadWebviewIconAd(bottomWebviewIconAd, _bottomIconAdUrl);

					// Returning while ads are hidden leaves the view loaded but not shown.
					if (temporaryHideAds) {
						return;
					}

					bottomWebviewIconAd.Show();
				}else{
					gameFEATController.HideIconAd();
					if (bottomWebviewIconAd.gameObject.activeSelf) {
						LoadWebviewIconAd(bottomWebviewIconAd, _bottomIconAdUrl);
						if (temporaryHideAds) {
							return;
						}
						bottomWebviewIconAd.Show ();
					}else{
						bottomWebviewIconAd.Hide();
					}
				}
			}
			
			if (_topIconAdUrl.ToLower() != "gamefeat" && _bottomIconAdUrl.ToLower() == "gamefeat")
			{
				bottomWebviewIconAd.Hide();
				
				if (topWebviewIconAd.gameObject.activeSelf)
				{
					gameFEATController.ShowIconAd();
					// The top webview also needs G.Profile.IconAdMode; without it the top view is
					// neither loaded nor hidden here.
					if (G.Profile.IconAdMode)
					{
						LoadWebviewIconAd(topWebviewIconAd, _topIconAdUrl);
						if (temporaryHideAds) {
							return;
						}
						topWebviewIconAd.Show();
					}
				}else{
					topWebviewIconAd.Hide();
					gameFEATController.HideIconAd();
				}
			}
			
			if (_topIconAdUrl.ToLower() != "gamefeat" && _bottomIconAdUrl.ToLower() != "gamefeat")
			{
				gameFEATController.HideIconAd();
				
				if (topWebviewIconAd.gameObject.activeSelf)
				{
					if (G.Profile.IconAdMode)
					{
						LoadWebviewIconAd(topWebviewIconAd, _topIconAdUrl);
						if (temporaryHideAds) {
							return;
						}
						topWebviewIconAd.Show();
					}
				}else{
					topWebviewIconAd.Hide();
				}
				
				if (bottomWebviewIconAd.gameObject.activeSelf)
				{
					LoadWebviewIconAd(bottomWebviewIconAd, _bottomIconAdUrl);
					if (temporaryHideAds) {
						return;
					}
					bottomWebviewIconAd.Show ();
				}else{
					bottomWebviewIconAd.Hide ();
				}
			}
		}
		
		void LoadWebviewIconAd(UniWebView webview, string adUrl)
		{
			webview.RemoveUrlScheme ("http");
			webview.RemoveUrlScheme ("https");
			webview.RemoveUrlScheme ("market");
			webview.url = adUrl;
			
			webview.OnLoadComplete += webview_OnLoadComplete;
			webview.Load ();
		}
		
		public void ShowIconAd(bool showTop = true, bool showBottom = true)
		{
			if (!G.Profile.IconAdMode)
				showTop = false;

			// Active states must be set before DisplayIconAds, which reads activeSelf to decide
			// what to load and show.
			topWebviewIconAd.gameObject.SetActive (showTop);
			bottomWebviewIconAd.gameObject.SetActive (showBottom);

			DisplayIconAds();
		}

		public void ShowTopAd(bool isShow)
		{
			ShowIconAd (isShow, true);
		}
		
		/// <summary>
		/// Rolls 0 to 100 and walks the list, adding each chance until the running total reaches
		/// the roll. With chances 30, 50 and 20 and a roll of 65, the totals 30 then 80 select the
		/// second ad. Types: 0 banner, 1 top icon, 2 interstitial, 3 bottom icon. An empty list, an
		/// unknown type, or chances summing below the roll return an empty string.
		/// </summary>
		string pickAnAd(int type)
		{
			if (type == 0) {
				float roll = UnityEngine.Random.Range (0.0f, 1.0f) * 100.0f;
				float runningTotal = 0.0f;
				
				foreach (GameAd ad in G.GM.listBannerAds)
				{
					runningTotal += ad.chance;
					
					if (runningTotal >= roll) {
						return ad.url;
					}
				}
			}else if (type == 1) {
				float roll = UnityEngine.Random.Range (0.0f, 1.0f) * 100.0f;
				float runningTotal = 0.0f;
				
				foreach (GameAd ad in G.GM.listTopIconAds)
				{
					runningTotal += ad.chance;
					
					if (runningTotal >= roll) {
						return ad.url;
					}
				}
			}else if (type == 2) {
				float roll = UnityEngine.Random.Range (0.0f, 1.0f) * 100.0f;
				float runningTotal = 0.0f;
				
				foreach (GameAd ad in G.GM.listInterAds)
				{
					runningTotal += ad.chance;
					
					if (runningTotal >= roll) {
						return ad.url;
					}
				}
			}else if (type == 3) {
				float roll = UnityEngine.Random.Range (0.0f, 1.0f) * 100.0f;
				float runningTotal = 0.0f;
				
				foreach (GameAd ad in G.GM.listBottomIconAds)
				{
					runningTotal += ad.chance;
					
					if (runningTotal >= roll) {
						return ad.url;
					}
				}
			}
			
			return string.Empty;
		}
		
		void OnUni_ReceivedMessage(UniWebView webview, UniWebViewMessage message)
		{
			// Opens only absolute http, https or market URLs outside the app; other messages are
			// ignored.
			if (!IsAdLinkScheme(message.rawMessage))
			{
				return;
			}

			StartCoroutine(OpenUrl(message.rawMessage));
		}

		static bool IsAdLinkScheme(string url)
		{
			System.Uri uri;
			if (string.IsNullOrEmpty(url) || !System.Uri.TryCreate(url, System.UriKind.Absolute, out uri))
			{
				return false;
			}

			string scheme = uri.Scheme.ToLowerInvariant();
			return scheme == "http" || scheme == "https" || scheme == "market";
		}
		
		IEnumerator CheckBannerUrlAdAndShow()
		{
			while (true)
			{
				if (_bannerAdUrl.Trim().Length > 0)
				{
					ShowBannerAd(true);
					break;
				}

				yield return null;
			}
			
			yield return null;
		}
		
		IEnumerator OpenUrl(string url)
		{
			Application.OpenURL(url);
			yield return null;
		}
	}
}
