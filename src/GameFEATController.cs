/*
 * Drives an Android icon and popup ad plugin through JNI static calls that all receive the current
 * Unity activity. Initialize must run first. It activates the plugin, sizes and places the icon ad
 * from the screen dimensions, loads the ad and leaves it hidden. Until it runs, plugin is null, so
 * ShowIconAd, HideIconAd and the pause handler do nothing. On pause the icon ad is stopped; on
 * resume the activity and plugin are fetched again, reactivated and the icon ad is restarted.
 */
using UnityEngine;

public class GameFEATController : MonoBehaviour
{
	private AndroidJavaClass plugin;

	private AndroidJavaClass unityPlayer;

	private AndroidJavaClass gfAppController;

	private AndroidJavaObject activity;

	void Awake()
	{
	}

	void Start ()
	{
	}

	/// <summary>
	/// Fetches the activity through UnityPlayer.currentActivity instead of taking it as a
	/// parameter, and keeps it for every later plugin call.
	/// </summary>
	public void Initialize()
	{
		//直接Activityを呼び出さない場合
		unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		plugin = new AndroidJavaClass("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");

		//プラグインのパラメータ設定 
		plugin.CallStatic("activateGF", activity
		                  , true		//ポップアップ広告表示のON/OFF
		                 , true		//アイコン広告表示のON/OFF
		                 , true		//推奨外部ブラウザ表示切り替えフラグ
		                 );

		//アイコン広告の初期化
		plugin.CallStatic("initIconAd", activity);

		//ICON CONFIG
		int bot = (int)(UniWebViewHelper.screenHeight * 0.7965113f);
		int left = (int)(UniWebViewHelper.screenWidth * 0.7003219f);
		int iconSize = 140;
		// Counts the screen as a tablet when width/height exceeds 9.9/16. A 1536x2048 screen gives
		// 24576 > 20275.2, a tablet with icon 256; a 1080x1920 screen gives 17280 < 19008, a phone
		// with icon 216.
		if(Screen.width * 16 > Screen.height * 9.9)
		{
			//TABLET
			iconSize = Screen.width / 6;
		}
		else
		{
			//PHONE
			iconSize = Screen.width / 5;
		}
		// The icon is square, so iconSize is passed for both width and height; the position comes
		// from fixed fractions of the UniWebViewHelper screen size.
		plugin.CallStatic("setIconAd", activity,iconSize,iconSize,left, bot);




		// A second, smaller size that is applied only when the profile's IconAdMode is on, where
		// it replaces the first placement. The division is integer and happens after doubling, so
		// a 1080-wide phone gets 2160/11 = 196, minus 18 = 178.
		iconSize = 120;
		if(Screen.width * 16 > Screen.height * 9.9)
		{
			//TABLET
			iconSize = 2* Screen.width / 13 - 10;
		}
		else
		{
			//PHONE
			iconSize = 2* Screen.width / 11 - 18;
		}

		if(MyStalker.G.Profile.IconAdMode)
		{
			plugin.CallStatic("setIconAd", activity,iconSize,iconSize,UniWebViewHelper.screenWidth / 2 + 10, 19);
		}

		// Cue loading the advertisement
		plugin.CallStatic("loadIconAd", activity);

		//タグを非表示に設定する
		plugin.CallStatic("setIconTextDisplay", activity , false);

		// Leaves the icons loaded but invisible until ShowIconAd is called.
		HideIconAd();
	}

	/// <summary>
	/// Does nothing before Initialize, because plugin is still null.
	/// </summary>
	public void ShowIconAd() {
		if (plugin != null) {
			plugin.CallStatic("visibleIconAd", activity);
		}
	}

	public void HideIconAd() {
		if (plugin != null) {
			plugin.CallStatic("invisibleIconAd", activity);
		}
	}

	void Update()
	{

	}

    /// <summary>
    /// Both branches are skipped when Initialize never ran. On resume, activateGF is repeated
    /// before startIconAd, using the freshly fetched activity.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus) {
			if (plugin != null) {
				plugin.CallStatic("stopIconAd", activity);
			}
        } else {
            // バックグラウンドから復活
			if (plugin != null) {
				//直接Activityを呼び出さない場合
				unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				plugin = new AndroidJavaClass("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");
				
				//プラグインのパラメータ設定 
				plugin.CallStatic("activateGF", activity
				                  , true		//ポップアップ広告表示のON/OFF
				                  , true		//アイコン広告表示のON/OFF
				                  , true		//推奨外部ブラウザ表示切り替えフラグ
				                  );

				plugin.CallStatic("startIconAd", activity);
			}
		}
    }

	/*****************************************************/
	//以下、デリゲートメソッド
	/*****************************************************/
	void didShowGameFeatPopup( string msg )
	{
		Debug.Log("didShowGameFeatPopup");
	}
	
	void didCloseGameFeatPopup( string msg )
	{
		Debug.Log("didCloseGameFeatPopup");
	}
	
	void didFinishGameFeatPopup( string msg )
	{
		Debug.Log("didFinishGameFeatPopup");
		// Finishing the popup ends the application.
		Application.Quit();
	}
	
	void failGameFeatPopupData( string errorMessage )
	{
		Debug.Log("failGameFeatPopupData");
	}
}
