// Stand-ins for the SocialConnector and UnityTweetSharer plug-ins: the device's share sheet and
// tweet composer. They record and print the post; nothing leaves the machine.
using System;
using UnityEngine;

public static class SocialConnector
{
	public enum ServiceType { Twitter, Facebook }

	/// <summary>The last post: service, message and image path.</summary>
	public static string[] LastPost;

	public static void PostMessage(ServiceType type, string message, string url, string imagePath)
	{
		LastPost = new[] { type.ToString(), message, imagePath };
		Debug.Log("Share to " + type + ": " + message + " " + url + " [" + imagePath + "]");
	}
}

namespace UnityTweetSharer
{
	public enum TweetResult { Done, Cancelled }

	public class TweetSharer
	{
		public static TweetSharer Instance { get; } = new TweetSharer();

		/// <summary>How the person ends the composer.</summary>
		public TweetResult Result = TweetResult.Done;

		public void Tweet(string message, Action<TweetResult> callback, string imagePath = null)
		{
			Debug.Log("Tweet composer: " + message + " [" + imagePath + "] " + Result);
			if (callback != null) callback(Result);
		}
	}
}
