// Stand-in for the UniWebView plug-in: a web view that keeps its url, insets, URL schemes and a
// visible flag; Load fetches the url through the WWW stand-in and raises OnLoadComplete; a tapped
// link whose scheme is listened to raises OnReceivedMessage.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UniWebViewEdgeInsets
{
	public int top, left, bottom, right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop; left = aLeft; bottom = aBottom; right = aRight;
	}
}

public struct UniWebViewMessage
{
	public UniWebViewMessage(string raw)
	{
		rawMessage = raw;
		int colon = raw.IndexOf("://", StringComparison.Ordinal);
		scheme = colon < 0 ? "" : raw.Substring(0, colon);
		path = colon < 0 ? raw : raw.Substring(colon + 3);
	}

	public string rawMessage { get; private set; }
	public string scheme { get; private set; }
	public string path { get; private set; }
}

public static class UniWebViewHelper
{
	public static int screenHeight { get { return Screen.height; } }
	public static int screenWidth { get { return Screen.width; } }
}

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);

	public event LoadCompleteDelegate OnLoadComplete;
	public event ReceivedMessageDelegate OnReceivedMessage;
	public event ReceivedKeyCodeDelegate OnReceivedKeyCode;

	public string url;
	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
	public bool backButtonEnable = true;
	public bool autoShowWhenLoadComplete;
	public bool visible;
	readonly HashSet<string> schemes = new HashSet<string> { "uniwebview" };

	public void SetShowSpinnerWhenLoading(bool show) { }
	public void SetTransparentBackground(bool transparent) { }
	public void AddUrlScheme(string scheme) { schemes.Add(scheme); }
	public void RemoveUrlScheme(string scheme) { schemes.Remove(scheme); }

	public void Show() { visible = true; }
	public void Hide() { visible = false; }

	public void Load()
	{
		WWW www = new WWW(url ?? "");
		if (www.error == null && autoShowWhenLoadComplete) Show();
		if (OnLoadComplete != null) OnLoadComplete(this, www.error == null, www.error);
	}

	/// <summary>The person taps a link in the page: it reaches the game only for a scheme it listens to.</summary>
	public void TapLink(string link)
	{
		int colon = link.IndexOf(':');
		if (colon > 0 && schemes.Contains(link.Substring(0, colon)) && OnReceivedMessage != null)
			OnReceivedMessage(this, new UniWebViewMessage(link));
	}

	/// <summary>A key pressed while the page has focus (the Android back key is 4).</summary>
	public void PressKey(int keyCode)
	{
		if (OnReceivedKeyCode != null) OnReceivedKeyCode(this, keyCode);
	}
}
