/*
 * Wraps Google Play in-app billing for the game. It registers itself globally on Awake, subscribes
 * to billing events on enable, and starts billing setup with the license key. The setup replies
 * set two flags that BuyProduct checks before it will request a purchase. BuyProduct stores one
 * completion callback and one failure callback, and the purchase result handlers invoke and clear
 * them, so a second call before the result arrives replaces the first call's callbacks. Successful
 * purchases are consumed at once so the product can be bought again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MyStalker
{
	public class IAPController : MonoBehaviour
	{
		/// <summary>
		/// Set by BuyProduct, then invoked and cleared by the matching purchase result handler.
		/// </summary>
		private Action _cachedOnCompleteAction;
		private Action _cachedOnFailAction;

		/// <summary>
		/// hasCheckedBilling becomes true once either setup event arrives; isGoogleBillingSupported
		/// only has meaning after that.
		/// </summary>
		private bool hasCheckedBilling = false;
		private bool isGoogleBillingSupported = false;
		
		
		private string googleIABKey = 
			
			"YOUR_GOOGLE_PLAY_LICENSE_KEY";

		private string billingNotSupportedReason = string.Empty;

		void Awake ()
		{
			// Registers this instance as the shared IAP controller reached through G.
			G.IAP = this;
		}

		void OnEnable ()
		{
			// Listen to billing events
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			
			GoogleIABManager.purchaseSucceededEvent += HandlepurchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += HandlepurchaseFailedEvent;
			
			GoogleIABManager.consumePurchaseFailedEvent += HandleconsumePurchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += HandleconsumePurchaseSucceededEvent;
			
			
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;


			Debug.LogError("INIT GOOGLE IAB");



			// Setup starts only after the handlers are attached, so the supported or not-supported
			// reply cannot be missed.
			InitPrime31GoogleIAB();

		}
		
		/// <summary>
		/// Removes the same handlers so a disabled controller is no longer called by the static
		/// billing events.
		/// </summary>
		void OnDisable ()
		{
			// Remove all event handlers
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			
			GoogleIABManager.purchaseSucceededEvent -= HandlepurchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= HandlepurchaseFailedEvent;
			
			GoogleIABManager.consumePurchaseFailedEvent -= HandleconsumePurchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent -= HandleconsumePurchaseSucceededEvent;
			
			
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;

		}

		private void InitPrime31GoogleIAB()
		{
			GoogleIAB.init(googleIABKey);
			
		}

		private void billingSupportedEvent()
		{
			
			Debug.LogError( "billingSupportedEvent" );
			isGoogleBillingSupported = true;
			hasCheckedBilling = true;
		}
		
		
		private void billingNotSupportedEvent( string message )
		{
			
			Debug.LogError("Cant make any purchase, show the reason to player "+message);
			
			// The reason is kept so that BuyProduct can show it in its alert.
			billingNotSupportedReason = message;
			isGoogleBillingSupported = false;
			hasCheckedBilling = true;
		}

		private void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
		{
			Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
		
			// Collects the product id of every owned purchase and consumes them all in one call.
			string[] str = new string[purchases.Count];//This list contains already-purchased products

			for (int i = 0 ; i < purchases.Count ; i++)
			{
				str[i] = purchases[i].productId;
			}

			GoogleIAB.consumeProducts( str );
		}
		
		private void HandleconsumePurchaseSucceededEvent (GooglePurchase obj)
		{
		}
		
		private void HandleconsumePurchaseFailedEvent (string message)
		{
			Debug.Log ("Consume failed with message " +message);
		}
		
		private void HandlepurchaseFailedEvent (string message, int responseCode)
		{
			
			Debug.Log ("Purchase failed with message " +message+" and code "+responseCode);
			NativeAlert.Show ("Purchase failed", "Purchase failed", Language.Get("Yes", "CommonStrings"), () => {return;});
			
			_cachedOnFailAction.Invoke ();
			_cachedOnFailAction = null;
			
		}
		
		private void HandlepurchaseSucceededEvent (GooglePurchase obj)
		{
			Debug.Log ("HandlepurchaseSucceededEvent: " + obj.productId);
		
			//Consume after Purchase event
			GoogleIAB.consumeProduct( obj.productId );

			_cachedOnCompleteAction.Invoke ();
			_cachedOnCompleteAction = null;

		}
		
		void OnGUI ()
		{
		}

		public void BuyProduct (string productId, Action onComplete, Action onFailed )
		{
			
			_cachedOnCompleteAction = onComplete;
			_cachedOnFailAction = onFailed;
			
			// Until either setup event has arrived, no purchase is requested and the player only
			// sees an alert.
			if( !hasCheckedBilling ){
				NativeAlert.Show ("Initializing Google IAP", "Initializing Google IAP", Language.Get ("Yes", "CommonStrings"), () => {return;});
				return;
			}
			
			if( !isGoogleBillingSupported ){
				NativeAlert.Show ("Billing not supported", "Billing not supported "+billingNotSupportedReason, Language.Get("Yes", "CommonStrings"), () => {return;});
				return;
				
			}
			
			
			// Any existing ownership of the product is consumed first, then the purchase flow
			// starts; the result arrives later through the purchase events.
			GoogleIAB.consumeProduct( productId );
			GoogleIAB.purchaseProduct( productId );
			
		}

		// Update is called once per frame
		void Update ()
		{
			
		}
	}
}
