/*
 * Downloads the settings once the scene starts and, on success, parses them into appData and loads
 * the main scene; on failure it hands its sprites to OnReconnect and shows the reconnect button.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

namespace MyStalker
{
	/// <summary>
	/// The pre-launch scene: downloads the app settings, then loads the main scene. Without the
	/// server it shows the reconnect button, which tries again.
	/// </summary>
	public class PreLaunchScript : MonoBehaviour
	{
		public const string APPLI_DATA_URL = "http://ads.example/pre/appli/appliData.txt";
		public const string MAIN_SCENE = "Main";

		public Hashtable appData;

		public GameObject reconnectButton;
		public UI2DSprite reconnectButtonSprite;
		public Sprite reconnectSprite;

		void Awake()
		{
			G.PreLaunch = this;
			// Kept across the scene load, so G.PreLaunch and appData outlive the pre-launch scene.
			DontDestroyOnLoad(gameObject);
		}

		void Start()
		{
			StartCoroutine(LoadAppliData());
		}

		public IEnumerator LoadAppliData()
		{
			WWW www = new WWW(APPLI_DATA_URL);
			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError("LoadAppliData: " + www.error);
				OnReconnect.reconnectButtonSprite = reconnectButtonSprite;
				OnReconnect.reconnectSprite = reconnectSprite;
				reconnectButton.SetActive(true);
				yield break;
			}

			appData = new Hashtable();
			foreach (string line in www.text.Split('\n'))
			{
				// A line of key, tab, A, tab, B and a carriage return stores appData["key"] =
				// {"A", "B"}; an empty first column skips the line, and a repeated key keeps the
				// last line.
				string[] parts = line.TrimEnd('\r').Split('\t');
				if (parts[0].Trim().Length > 0)
					appData[parts[0].Trim()] = parts.Skip(1).ToArray();
			}

			reconnectButton.SetActive(false);
			Application.LoadLevel(MAIN_SCENE);
		}
	}
}
