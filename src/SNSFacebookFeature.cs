/*
 * Wraps the Facebook plugin for sharing text or an image, keeping one persistent instance created
 * on first access. When no session is valid, PostMessage and PostImage store the message, image
 * and callback and start a login, and the pre-login-succeeded handler then posts what was stored.
 * A successful composer result shows a localised alert.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SNSFacebookFeature : MonoBehaviour
{

    private static SNSFacebookFeature _singleton;

    /// <summary>
    /// First access initialises the plugin with web-view-only login, builds a GameObject holding
    /// the component and keeps it across scene loads.
    /// </summary>
    public static SNSFacebookFeature instance
    {
        get
        {
            if (_singleton == null)
            {
                Prime31.FacebookAndroid.init(true);
                Prime31.FacebookAndroid.setSessionLoginBehavior(Prime31.FacebookSessionLoginBehavior.WebViewOnly);
                var fbManager = new GameObject("SNSFacebookFeature");
                _singleton = fbManager.AddComponent<SNSFacebookFeature>();
                DontDestroyOnLoad(_singleton);
            }

            return _singleton;
        }
    }

    private string _currentMessage;
    private byte[] _currentImage;
    private Action<string, object> _cachedAction;
    
    void Start()
    {
        // Subscribed in Start, which runs after instance adds the component.
        Prime31.FacebookManager.preLoginSucceededEvent += FacebookManager_loginSucceededEvent;
        Prime31.FacebookManager.facebookComposerCompletedEvent += FacebookManager_composeSucceededEvent;
    }

    void FacebookManager_composeSucceededEvent(bool obj)
    {
        if(obj)
            EtceteraAndroid.showAlert(Language.Get("Facebook", "CommonStrings"), Language.Get("FacebookShareSuccess", "CommonStrings"), "OK");
    }


    void FacebookManager_loginSucceededEvent()
    {
        // An empty stored message means the login came from LoginToFacebook, which clears it, so
        // nothing is posted.
        if (string.IsNullOrEmpty(_currentMessage))
            return;

        if (_currentImage != null)
        {
            Prime31.Facebook.instance.postImage(_currentImage,_currentMessage, _cachedAction);
            // The image and callback are cleared after one post; the message is not.
            _currentImage = null;
            _cachedAction = null;
        }
        else
        {
            var param = new Dictionary<string, object>();
            // The stored text already had backslash-n replaced in PostMessage.
            param.Add("description", _currentMessage.Replace("\\n", Environment.NewLine));

            Prime31.FacebookAndroid.showFacebookShareDialog(param);
        }
    }


    public void LogoutOfFacebook()
    {
        Prime31.FacebookAndroid.logout();
    }

    public void LoginToFacebook()
    {
        _currentMessage = string.Empty;
        // Clears the stored message first so this plain login triggers no post.
        Prime31.FacebookAndroid.loginWithPublishPermissions(new[] { "publish_actions" });
    }

    public bool IsAppAuthorized()
    {
        return Prime31.FacebookAndroid.isSessionValid();
    }

    public void PostMessage(string message)
    {
        message = message.Replace("\\n", Environment.NewLine);

        if (!Prime31.FacebookAndroid.isSessionValid())
        {
            _currentMessage = message;
            Prime31.FacebookAndroid.loginWithPublishPermissions(new[] { "publish_actions" });
        }
        else
        {
            var param = new Dictionary<string, object>();
            param.Add("description", message);
            Prime31.FacebookAndroid.showFacebookShareDialog(param);
        }
    }

    public void PostImage(byte[] image, string message, Action<string, object> onComplete)
    {
        // Same newline conversion as PostMessage before storing or posting.
        message = message.Replace("\\n", Environment.NewLine);

        if (!Prime31.FacebookAndroid.isSessionValid())
        {
            _currentMessage = message;
            _currentImage = image;
            _cachedAction = onComplete;
            Prime31.FacebookAndroid.loginWithPublishPermissions(new[] { "publish_actions" });
        }
        else
        {
            Prime31.Facebook.instance.postImage(image, message, onComplete);
        }
    }


}
