// Stand-ins for the Prime31 plug-ins: Google IAB billing (answers unpaid: a purchase fails unless a
// test's own call sets Paid), Etcetera (one native alert shown at a time, whose buttons the host
// presses; saving an image copies it into a gallery folder), and the Facebook and Twitter sign-in
// services (a login succeeds at once; posts are printed, nothing leaves the machine).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GooglePurchase
{
	public string productId { get; set; }
}

public class GoogleSkuInfo { }

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<string> consumePurchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;

	internal static void Supported(bool supported)
	{
		if (supported) billingSupportedEvent?.Invoke();
		else billingNotSupportedEvent?.Invoke("Billing is not available on this device");
	}

	internal static void Purchased(string sku, bool paid)
	{
		if (paid) purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
		else purchaseFailedEvent?.Invoke("Payment was not made", 1);
	}
}

public static class GoogleIAB
{
	/// <summary>Whether the device offers billing; the answer comes on the next frame after init.</summary>
	public static bool BillingSupported = true;

	/// <summary>Unpaid: every purchase fails. Only a test's own call sets it.</summary>
	public static bool Paid;

	public static void init(string publicKey)
	{
		Action answer = null;
		answer = () => { Engine.OnFrame -= answer; GoogleIABManager.Supported(BillingSupported); };
		Engine.OnFrame += answer;
	}

	public static void purchaseProduct(string sku)
	{
		Debug.Log("Billing: purchase " + sku + (Paid ? " paid" : " not paid"));
		GoogleIABManager.Purchased(sku, Paid);
	}

	public static void consumeProduct(string sku) { Debug.Log("Billing: consume " + sku); }

	public static void consumeProducts(string[] skus) { foreach (string sku in skus) consumeProduct(sku); }
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;

	public static void clearAllAlertButtonClickedEvent() { alertButtonClickedEvent = null; }

	internal static void Clicked(string button) { alertButtonClickedEvent?.Invoke(button); }
	internal static void Cancelled() { alertCancelledEvent?.Invoke(); }
}

public static class EtceteraAndroid
{
	/// <summary>The alert on screen: title, message and its buttons in the order passed; null when none.</summary>
	public static string[] ShownAlert;

	public static string GalleryPath { get { return Path.Combine(Application.persistentDataPath, "Gallery"); } }

	public static void showAlert(string title, string message, string positiveButton)
	{
		ShownAlert = new[] { title, message, positiveButton };
		Debug.Log("Alert: " + title + " / " + message + " [" + positiveButton + "]");
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		ShownAlert = new[] { title, message, positiveButton, negativeButton };
		Debug.Log("Alert: " + title + " / " + message + " [" + positiveButton + "] [" + negativeButton + "]");
	}

	/// <summary>The person presses a button of the shown alert; false when no such button is shown.</summary>
	public static bool PressButton(string button)
	{
		if (ShownAlert == null || Array.IndexOf(ShownAlert, button, 2) < 0) return false;
		ShownAlert = null;
		EtceteraAndroidManager.Clicked(button);
		return true;
	}

	/// <summary>The person dismisses the shown alert with the back key.</summary>
	public static void Cancel()
	{
		if (ShownAlert == null) return;
		ShownAlert = null;
		EtceteraAndroidManager.Cancelled();
	}

	public static void saveImageToGallery(string pathToPhoto, string title)
	{
		Directory.CreateDirectory(GalleryPath);
		File.Copy(pathToPhoto, Path.Combine(GalleryPath, title + Path.GetExtension(pathToPhoto)), true);
		Debug.Log("Gallery: saved " + title);
	}
}

namespace Prime31
{
	public enum FacebookSessionLoginBehavior { SSOWithFallback, SSOOnly, WebViewOnly }

	public static class FacebookManager
	{
		public static event Action preLoginSucceededEvent;
		public static event Action<bool> facebookComposerCompletedEvent;

		internal static void LoggedIn() { preLoginSucceededEvent?.Invoke(); }
		internal static void Composed(bool done) { facebookComposerCompletedEvent?.Invoke(done); }
	}

	public static class FacebookAndroid
	{
		static bool session;

		public static void init(bool printKeyHash) { }
		public static void setSessionLoginBehavior(FacebookSessionLoginBehavior loginBehavior) { }
		public static bool isSessionValid() { return session; }

		/// <summary>The person signs in; the answer comes on the next frame.</summary>
		public static void loginWithPublishPermissions(string[] permissions)
		{
			Action answer = null;
			answer = () => { Engine.OnFrame -= answer; session = true; Debug.Log("Facebook: logged in"); FacebookManager.LoggedIn(); };
			Engine.OnFrame += answer;
		}

		public static void logout() { session = false; }

		public static void showFacebookShareDialog(Dictionary<string, object> parameters)
		{
			Debug.Log("Facebook share: " + string.Join(", ", parameters));
			FacebookManager.Composed(true);
		}
	}

	public class Facebook
	{
		public static Facebook instance { get; } = new Facebook();

		public void postImage(byte[] image, string message, Action<string, object> completionHandler)
		{
			Debug.Log("Facebook post: " + message + " (" + image.Length + " bytes of image)");
			completionHandler?.Invoke(null, "posted");
		}
	}

	public static class TwitterManager
	{
		public static event Action<string> loginSucceededEvent;

		internal static void LoggedIn(string user) { loginSucceededEvent?.Invoke(user); }
	}

	public static class TwitterAndroid
	{
		static bool loggedIn;

		public static void init(string consumerKey, string consumerSecret, string callbackUrlScheme) { }
		public static bool isLoggedIn() { return loggedIn; }
		public static void logout() { loggedIn = false; }

		/// <summary>The person signs in; the answer comes on the next frame.</summary>
		public static void showLoginDialog(bool useExternalBrowserForAuthentication)
		{
			Action answer = null;
			answer = () => { Engine.OnFrame -= answer; loggedIn = true; Debug.Log("Twitter: logged in"); TwitterManager.LoggedIn("player"); };
			Engine.OnFrame += answer;
		}

		public static void postStatusUpdate(string status) { Debug.Log("Tweet: " + status); }

		public static void postStatusUpdate(string status, byte[] image) { Debug.Log("Tweet: " + status + " (" + image.Length + " bytes of image)"); }
	}
}
