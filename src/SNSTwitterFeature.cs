/*
 * Wraps the Twitter plugin as a lazily created, persistent singleton. PostMessage posts at once
 * when logged in; otherwise it stores the text and optional image and opens the login dialog. The
 * login handler then posts them, calling onLoginSucceeded first if it is set. Both posting paths
 * show a success alert right after the post call.
 */
using UnityEngine;
using System;

public class SNSTwitterFeature : MonoBehaviour {

    private static SNSTwitterFeature _singleton;
    /// <summary>
    /// First access initialises the plugin, adds the component to a new GameObject and keeps it
    /// across scene loads.
    /// </summary>
    public static SNSTwitterFeature instance
    {
        get
        {
            if (_singleton == null)
            {
                Prime31.TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", "twitterplugin");
                var twitterManager = new GameObject("SNSTwitterFeature");
                _singleton = twitterManager.AddComponent<SNSTwitterFeature>();
                DontDestroyOnLoad(_singleton);
            }

            return _singleton;
        }
    }

    string _currentMessage;
    byte[] _currentImage;

    public Action onLoginSucceeded;
    public Action<bool> onPostCompleted;

    void Start()
    {
        Prime31.TwitterManager.loginSucceededEvent += TwitterManager_loginSucceededEvent;
    }

    void TwitterManager_loginSucceededEvent(string obj)
    {
        if (onLoginSucceeded != null)
        {
            Debug.Log("Login Succeeded");
            onLoginSucceeded();
        }

        // Empty after LoginToTwitter, so a plain login posts nothing.
        if (string.IsNullOrEmpty(_currentMessage))
            return;

        if (_currentImage != null)
            Prime31.TwitterAndroid.postStatusUpdate(_currentMessage, _currentImage);
        else
            Prime31.TwitterAndroid.postStatusUpdate(_currentMessage);
        EtceteraAndroid.showAlert("Twitter", Language.Get("TweetSuccess", "CommonStrings"), "OK");
    }

    public void LoginToTwitter()
    {
        // Cleared first so the login handler skips posting.
        _currentMessage = string.Empty;
        Prime31.TwitterAndroid.showLoginDialog(false);
    }

    public void LogoutOfTwitter()
    {
        Prime31.TwitterAndroid.logout();
    }

    public bool IsAppAuthorized()
    {
        return Prime31.TwitterAndroid.isLoggedIn();
    }

    /// <summary>
    /// When logged out the message and the image wait for login.
    /// </summary>
    public void PostMessage(string message, byte[] image = null)
    {
        // Turns literal backslash-n sequences into line breaks before storing or posting.
        message = message.Replace("\\n", Environment.NewLine);
        if (!Prime31.TwitterAndroid.isLoggedIn())
        {
            _currentMessage = message;
            _currentImage = image;
            Prime31.TwitterAndroid.showLoginDialog(false);
        }
        else
        {
            if(image != null)
                Prime31.TwitterAndroid.postStatusUpdate(message, image);
            else
                Prime31.TwitterAndroid.postStatusUpdate(message);
            EtceteraAndroid.showAlert("Twitter", Language.Get("TweetSuccess", "CommonStrings"), "OK");
        }
    }


}
