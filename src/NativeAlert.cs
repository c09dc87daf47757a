/*
 * Queues alert requests and shows them one at a time through the native Android alert dialog. Show
 * only appends to a static queue. Update takes the next request when no alert is displayed,
 * rewires the button and cancel handlers for it, hides web-view ads and shows the dialog. Either
 * handler restores the ads and clears the displayed flag, so the next queued alert can appear.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MyStalker;

public class NativeAlert : MonoBehaviour
{
	
	private static List<AlertParams> alertQueue = new List<AlertParams>();

	private static Action<string> _cachedAlertButtonClickedEvent;
	private static Action _cachedAlertCancelledEvent;

	/// <summary>
	/// Set when a dialog is shown and cleared by its button or cancel handler; while it is set, the
	/// queue waits.
	/// </summary>
	private bool isAlertDisplay = false;
	// Use this for initialization
	void Start ()
	{
	
	}

	void Update ()
	{
		if( isAlertDisplay || alertQueue.Count == 0 )
			return;

		AlertParams pr = alertQueue[0];
		alertQueue.RemoveAt(0);


		// Clearing the old click handlers means a click reaches only the current alert's handler.
		EtceteraAndroidManager.clearAllAlertButtonClickedEvent();

		// The previous cancel handler is removed through its cached reference before the new one
		// is added.
		EtceteraAndroidManager.alertCancelledEvent -= _cachedAlertCancelledEvent;
		_cachedAlertCancelledEvent = () => {

			isAlertDisplay = false;
			G.Ad.ReDisplayAds();
		
		};
		EtceteraAndroidManager.alertCancelledEvent += _cachedAlertCancelledEvent;

		_cachedAlertButtonClickedEvent = (string button) => 
		{

			// Buttons are told apart by their title text; if both titles match, both callbacks
			// run.
			if( button == pr.OkButton )
			{
				pr.OnAlertButtonClicked.Invoke ();
			}

			if( !String.IsNullOrEmpty (pr.CancelButton) && button == pr.CancelButton )
			{
				pr.OnCancelButtonClicked.Invoke ();
			}


			G.Ad.ReDisplayAds();
			isAlertDisplay = false;
		};
		
		EtceteraAndroidManager.alertButtonClickedEvent+= _cachedAlertButtonClickedEvent;
	 	G.Ad.TemporaryHideAllWebviewAd();
		if( !String.IsNullOrEmpty (pr.CancelButton))
		{
			// For Japanese, the cancel and OK titles are passed in swapped order; the handler
			// matches by title, so the callbacks are unaffected.
			if (Language.CurrentLanguage () == LanguageCode.JA) 
			{
				EtceteraAndroid.showAlert( pr.Title.Replace("\\n", Environment.NewLine), pr.Message.Replace("\\n", Environment.NewLine), pr.CancelButton, pr.OkButton);

			}else{
				EtceteraAndroid.showAlert( pr.Title.Replace("\\n", Environment.NewLine), pr.Message.Replace("\\n", Environment.NewLine), pr.OkButton, pr.CancelButton);
				
			}
       
		}else{
			EtceteraAndroid.showAlert( pr.Title.Replace("\\n", Environment.NewLine), pr.Message.Replace("\\n", Environment.NewLine), pr.OkButton);
			
		}



		isAlertDisplay = true;
		Debug.LogError("Display Alert: "+pr.Title+"__"+pr.Message);
	}

	public static void Show(string title, string message, string okButton, Action onAlertButtonClicked)
	{
		alertQueue.Add (new AlertParams(){
			Title 				= title,
			Message 			= message,
			OkButton			= okButton,
			OnAlertButtonClicked = onAlertButtonClicked
		});
	}  
	
	public static void Show(string title, string message, string okButton, string cancelButton, Action onOKButtonClicked, Action onCancelButtonClicked)
	{
		alertQueue.Add (new AlertParams(){
			Title 				= title,
			Message 			= message,
			OkButton			= okButton,
			OnAlertButtonClicked = onOKButtonClicked,
			CancelButton 		= cancelButton,
			OnCancelButtonClicked = onCancelButtonClicked
		});
	}
  
}


public class AlertParams
{
	public string Title;
	public string Message;
	public string OkButton;
	public string CancelButton;
	public Action OnAlertButtonClicked;
	public Action OnCancelButtonClicked;
}
