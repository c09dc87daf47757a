/*
 * Sets a reconnect button's sprite from static fields and retries loading app data when the button
 * is touched.
 */
using UnityEngine;

namespace MyStalker
{
	public class OnReconnect : MonoBehaviour
	{
		public static UI2DSprite reconnectButtonSprite;
		public static Sprite reconnectSprite;
		// Use this for initialization
		void Start ()
		{
			// Both static fields must be assigned before Start runs.
			reconnectButtonSprite.sprite2D = reconnectSprite;

			reconnectButtonSprite.GetComponent<UIButton>().normalSprite2D = reconnectSprite;
		}
		
		// Update is called once per frame
		void Update ()
		{
		}


		public void TouchOnReconnect()
		{		
			StartCoroutine( G.PreLaunch.LoadAppliData() );
		}

	}
}
