/*
 * Fills and shows an interstitial character frame. Show builds a candidate list from the profile's
 * unlocked enemy ids, puts two special entries at its front, and picks an index at random. Index 0
 * shows the man, index 1 shows a random main-character texture, and any higher index shows that
 * unlocked enemy with a background chosen by rarity. The talk bubble follows the profile's hide
 * flag, and the sound plays on every call.
 */
using UnityEngine;

namespace MyStalker
{
	public class InterAdController : MonoBehaviour
	{
		public GameObject container;
		public GameObject talkBubble;
		public UITexture titleTexture;
		public UITexture characterTexture;
		public UITexture characterMCTexture;
		public UILabel quoteLabel;
		public UITexture backgroundTexture;
		public UITexture backgroundTexture_jp;
		public AudioClip	interAdSound;
		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		}
		
		public void Show()
		{
			container.SetActive (true);
			Debug.LogError(G.Profile.InterAdFrameLabelHideMode);
			talkBubble.SetActive(!G.Profile.InterAdFrameLabelHideMode);

			titleTexture.mainTexture = Resources.Load ("Textures/InterAd/interAdFrameTitleEnemy") as Texture2D;
			string path = string.Empty;
			CharacterData characterData = null;
			
			G.UI.PlaySound(interAdSound);
			
			int pick = 0;
			System.Collections.Generic.List<string> unlockList = G.Profile.GetUnlockedCharacters(CharacterType.Enemy);
			// Only positions matter after both inserts; with 3 unlocked enemies, pick runs from 0
			// to 4, and 2 to 4 map to enemies.
			unlockList.Insert(0,"0");
			unlockList.Insert(0,"1");
			// The int form of Random.Range excludes its upper bound, so every list index can be
			// chosen.
			pick = UnityEngine.Random.Range (0, unlockList.Count);

			if(pick == 0)
			{
				this.titleTexture.gameObject.SetActive (true);
				titleTexture.mainTexture = Resources.Load ("Textures/InterAd/interAdFrameTitleMan") as Texture2D;
				quoteLabel.text = Language.Get("Man", "CharacterInterAd");
				backgroundTexture.mainTexture = Resources.Load ("Textures/InterAd/interAdFrameBackground1") as Texture2D;
				characterTexture.mainTexture = Resources.Load ("Textures/InterAd/man") as Texture2D;
				characterTexture.gameObject.SetActive(true);

				backgroundTexture_jp.gameObject.SetActive(false);
				characterMCTexture.gameObject.SetActive(false);
			}else if(pick ==1 )
			{


				this.titleTexture.gameObject.SetActive (true);
				titleTexture.mainTexture = Resources.Load ("Textures/InterAd/interAdFrameTitleMain") as Texture2D;
				quoteLabel.text = Language.Get("Main", "CharacterInterAd");
				backgroundTexture.mainTexture = Resources.Load ("Textures/InterAd/interAdFrameBackground1") as Texture2D;

				// Picks 1 to 15 inclusive, selecting a texture from main1_1 to main15_1.
				int type = UnityEngine.Random.Range (1, 16);

				characterTexture.mainTexture = Resources.Load ("Textures/Characters/MC/main" + type +"_1") as Texture2D;
				characterTexture.gameObject.SetActive(false);

				backgroundTexture_jp.gameObject.SetActive(false);

				characterMCTexture.gameObject.SetActive(true);
			}else{
				characterData = G.Profile.GetCharacterData(CharacterType.Enemy, unlockList[pick]);


				// Enemy textures are found by resource id; for example, ResourceId 7 loads
				// Textures/Characters/Enemy/enemy7_1.
				path = "enemy"+characterData.ResourceId;
				
				
				titleTexture.mainTexture = Resources.Load ("Textures/InterAd/interAdFrameTitleEnemy") as Texture2D;
				characterTexture.mainTexture = Resources.Load ("Textures/Characters/Enemy/"+path+"_1") as Texture2D;
				characterTexture.gameObject.SetActive(true);
				characterMCTexture.gameObject.SetActive(false);
				//		set background
				this.titleTexture.gameObject.SetActive (true);

				// Rarity below 3 uses the plain background and no overlay, while 3, 4 and 5 each
				// use their own background plus a matching _jp overlay. Any other rarity leaves
				// both as the previous call set them.
				if(characterData.Rarity < 3)
				{
					backgroundTexture.mainTexture = Resources.Load ("Textures/InterAd/interAdFrameBackground1") as Texture2D;

					backgroundTexture_jp.gameObject.SetActive(false);
				}else if(characterData.Rarity == 3)
				{

					backgroundTexture.mainTexture = Resources.Load ("Textures/InterAd/interAdFrameBackground2") as Texture2D;
					
					backgroundTexture_jp.gameObject.SetActive(true);
					backgroundTexture_jp.mainTexture = Resources.Load ("Textures/InterAd/interAdFrameBackground2_jp") as Texture2D;



				}else if(characterData.Rarity == 4)
				{
					backgroundTexture.mainTexture = Resources.Load ("Textures/InterAd/interAdFrameBackground3") as Texture2D;

					backgroundTexture_jp.gameObject.SetActive(true);
					backgroundTexture_jp.mainTexture = Resources.Load ("Textures/InterAd/interAdFrameBackground3_jp") as Texture2D;

				}else if(characterData.Rarity == 5)
				{
					backgroundTexture.mainTexture = Resources.Load ("Textures/InterAd/interAdFrameBackground4") as Texture2D;

					backgroundTexture_jp.gameObject.SetActive(true);
					backgroundTexture_jp.mainTexture = Resources.Load ("Textures/InterAd/interAdFrameBackground4_jp") as Texture2D;

				}
				// The quote is looked up by the enemy's ID, while the texture used its ResourceId.
				quoteLabel.text = Language.Get("Enemy_"+characterData.ID, "CharacterInterAd");
			}
			
		
		}
		
		
	}
}
