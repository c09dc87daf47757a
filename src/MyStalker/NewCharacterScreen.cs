/*
 * Shows the popup that announces a newly unlocked character and handles its buttons.
 * ShowNewCharacter looks up the character, fills the name, picture, rarity badge and stars, plays
 * a sound and stores the data for the buttons. Gameplay touch stays off until Back. OpenCollection
 * jumps to the profile page in the collection book. The two share buttons save the book picture to
 * a file and post it with localized text, blocking UI buttons briefly until DelayEnableUI
 * re-enables them.
 */
using UnityEngine;
using MyStalker;

namespace MyStalker
{
	public class NewCharacterScreen : MonoBehaviour
	{
		public	GameObject container;
		/// <summary>
		/// Holds the character from the last ShowNewCharacter call; the button handlers read it, so
		/// that call must come first.
		/// </summary>
		CharacterData data;
		public UILabel characterNameLabel;
		public UITexture characterPic;
		public UITexture background;
		public UITexture background_2;
		public Stars stars;
		public UITexture rarityLabel;
			
		// Use this for initialization
		void Start ()
		{
	
		}
		
		// Update is called once per frame
		void Update ()
		{
	
		}
		
		
		public void ShowNewCharacter(int type, string id)
		{
			background.mainTexture = Resources.Load("Textures/newCharacterFrame")as Texture;
			background_2.mainTexture = Resources.Load("Textures/UI/newCharacterFrame_jp")as Texture;


			G.UI.PlaySound(G.UI.newCharacterSound);
			G.GC.EnableTouchGameplay = false;
			
			container.SetActive( true );
			
			CharacterData characterData = G.Profile.GetCharacterData( type, id );
			
			data = characterData;
			
			// Language keys are a section prefix plus the ID; for example, an enemy with ID 12
			// uses Enemy_12.
			string section = string.Empty;
			if( data.Type == CharacterType.MainCharacter ){
				section = "MC";
			}else if( data.Type == CharacterType.Enemy ){
				section = "Enemy";
			}else{
				section = "Generic";
			}

			string characterName =  Language.Get(section+"_"+data.ID);
			this.characterNameLabel.text = characterName;
			// The checks run in order and the last match wins, so 8 characters get size 40, 10 get
			// 30, 12 or 13 get 24, and 14 or more get 21.
			this.characterNameLabel.fontSize = 40;
			if(characterName.Length >= 9)
			{
				this.characterNameLabel.fontSize = 30;
			}
			if(characterName.Length >= 12)
			{
				this.characterNameLabel.fontSize = 24;
			}
			if(characterName.Length >= 14)
			{
				this.characterNameLabel.fontSize = 21;
			}

			this.characterPic.mainTexture = Resources.Load("Textures/Collection/"+"book"+characterData.Book) as Texture2D;


			// Rarities 3 to 5 show the badges rare1 to rare3; any other rarity hides the badge.
			if( characterData.Rarity == 3 ){	
				this.rarityLabel.gameObject.SetActive(true);
				this.rarityLabel.mainTexture = Resources.Load("Textures/UI/rare1") as Texture2D;

			}else if( characterData.Rarity == 4 ){
				this.rarityLabel.gameObject.SetActive(true);
				this.rarityLabel.mainTexture = Resources.Load("Textures/UI/rare2") as Texture2D;
			
			}else if( characterData.Rarity == 5 ){
				this.rarityLabel.gameObject.SetActive(true);
				this.rarityLabel.mainTexture = Resources.Load("Textures/UI/rare3") as Texture2D;
				
			}else{
				this.rarityLabel.gameObject.SetActive(false);
			}

			this.stars.DisplayStar(characterData.Rarity , true);
		}
		
		//for close button
		public void Back()
		{
			G.GC.EnableTouchGameplay = true;
			container.SetActive( false );		
		}
		
		//when player press at "go to book" button
		public void OpenCollection()
		{
			// Whatever the character's type, the collection is opened and set up first, then the
			// enemy profile screen shows this character.
			container.SetActive( false );			
			
			G.UI.OpenScreen( ScreenOffset.Collection );
			G.UI.OnOpenCollectionBook();
			
			G.UI.OpenScreen( ScreenOffset.ProfileScreen[ CharacterType.Enemy ] );
			G.UI.profileScreenEnemy.ShowInfo( this.data.Type, this.data.ID );
		}
		
		//when player press at "Share Facebook" button
		public void ShareFB()
		{
			//#221 Facebook Share 防止
			if(G.UI.allowUIButtonInput == false)
				return;
			
			// UI buttons stay blocked for 2 seconds so repeated taps cannot post twice. Invoke
			// calls DelayEnableUI by name, so renaming that method stops the re-enable.
			G.UI.EnableUIButton(false);
			Invoke("DelayEnableUI", 2);

			Texture2D characterTexture = Resources.Load("Textures/Collection/"+"book"+data.Book) as Texture2D;
			string characterName = string.Empty;
			
			// This key is looked up in the CharacterName table, unlike ShowNewCharacter, which
			// uses the default table.
			if( data.Type == CharacterType.MainCharacter ){
				characterName = "MC_"+data.ID;
			}else if( data.Type == CharacterType.Enemy ){
				characterName = "Enemy_"+data.ID;
			}else{
				characterName = "Generic_"+data.ID;
			}			
			
			// Writes the book picture to a PNG named after the Book value; the returned path is
			// the image passed to the share call.
			string texPath = GameMaster.SaveTextureToFile(characterTexture, data.Book+".png");
			
			string defaultShareText = G.Profile.DefaultShareText;
			
			// The text is the profile's default share text followed by the localized template,
			// filled with the rarity as {0} and the character name as {1}.
			SocialConnector.PostMessage( SocialConnector.ServiceType.Facebook , 
			                            defaultShareText +
			                            string.Format(
				Language.Get("SocialNewFoundShare", "CommonStrings"),
				data.Rarity,
				Language.Get(characterName, "CharacterName")),
			                            string.Empty,
			                            texPath );
		}
		
		
		//when player press at "Share Twitter" button
		public void ShareTwitter()
		{
			//#221 Twitter Share 防止
			if(G.UI.allowUIButtonInput == false)
				return;
			
			G.UI.EnableUIButton(false);
			// Twitter blocks buttons for only 0.5 seconds, against 2 seconds for Facebook.
			Invoke("DelayEnableUI", 0.5f);
			
			string characterName = string.Empty;
			if( data.Type == CharacterType.MainCharacter ){
				characterName = "MC_"+data.ID;
			}else if( data.Type == CharacterType.Enemy ){
				characterName = "Enemy_"+data.ID;
			}else{
				characterName = "Generic_"+data.ID;
			}
			
			
			Texture2D characterTexture = Resources.Load("Textures/Collection/"+"book"+data.Book) as Texture2D;
			string texPath = GameMaster.SaveTextureToFile(characterTexture, data.Book+".png");
			
			string defaultShareText = G.Profile.DefaultShareText;
			
			SocialConnector.PostMessage(SocialConnector.ServiceType.Twitter,
			                            defaultShareText + string.Format(
				Language.Get("SocialNewFoundShare", "CommonStrings"),
				this.data.Rarity,
				Language.Get(characterName, "CharacterName")),
			                            string.Empty,
			                            texPath );
		}

		public void DelayEnableUI()
		{
			G.UI.EnableUIButton(true);
		}
		
	}
}
