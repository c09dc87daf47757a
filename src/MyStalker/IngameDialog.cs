/*
 * Drives the in-game talk frame used for tutorial and story text. ShowTut fills it from an
 * IngameSequence, and Show fills it from explicit arguments. Both set the text, choose a smaller
 * font for long text, load the frame texture and store a one-shot next callback. Update counts
 * down an optional auto-dismiss timer and, while any of the four touch-hint objects is active,
 * toggles the hints every half second. OnButtonClick either runs the stored callback once or hides
 * the dialog.
 */
using UnityEngine;
using System;

namespace MyStalker
{
	public class IngameDialog : MonoBehaviour
	{
		private const int DEFAULT_FONT_SIZE = 32;

		public	GameObject 	container;

		public	UITexture	howToUseEsa;
		public	UILabel		frameText;

		public UITexture	buttonTexture;
		public UIButton		frameButton;
		public UITexture	frameTexture;
		
		public GameObject touchAboveGO;
		public GameObject touchBelowGO;
		public GameObject touchStatusGO;
		public GameObject touchUsePheromoneGO;

		/// <summary>
		/// Seconds left until auto-dismiss; zero or less means no timer is running.
		/// </summary>
		private float	_timer;
		
		//delegate on Click
		public Action onClickNextButton;
		/// <summary>
		/// Counts down to the next hint blink and is reset to 0.5 seconds at each toggle.
		/// </summary>
		private float	_blinkTimer = 0.5f;

		public bool		IsDisablePressNext = false;

		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
			if (_timer > 0) {
				_timer -= Time.deltaTime;
				if (_timer <= 0) {
					Dismiss();
				}
			}
			
			// Blinking runs while any hint is active, and it flips all four hint textures
			// together, inactive ones included.
			if (touchAboveGO.activeSelf || touchBelowGO.activeSelf || touchUsePheromoneGO.activeSelf || touchStatusGO.activeSelf)
			{
				_blinkTimer-= Time.deltaTime;
				if(_blinkTimer<=0) {
					_blinkTimer = 0.5f;

				//on off touch above
					 
					
					UITexture touchAboveSprite = touchAboveGO.GetComponent<UITexture>();
					
					// Alpha alternates between 0 and 1 every 0.5 seconds, so a shown hint blinks
					// with a one-second period.
					if(touchAboveSprite.alpha > 0) {
						touchAboveSprite.alpha = 0;
					
					} else {
						touchAboveSprite.alpha = 1;
					
					}
				
				//on off touch bellow
					UITexture touchBelowSprite = touchBelowGO.GetComponent<UITexture>();
					
					if(touchBelowSprite.alpha > 0) {
						touchBelowSprite.alpha = 0;
					
					} else {
						touchBelowSprite.alpha = 1;
					
					}


				//on off touch status
					UITexture touchStatusSprite = touchStatusGO.GetComponent<UITexture>();
					
					if(touchStatusSprite.alpha > 0) {
						touchStatusSprite.alpha = 0;
					
					} else {
						touchStatusSprite.alpha = 1;
					
					}


					//on off touch use pheromone
					UITexture touchUsePheromoneSprite = touchUsePheromoneGO.GetComponent<UITexture>();
					
					if(touchUsePheromoneSprite.alpha > 0) {
						touchUsePheromoneSprite.alpha = 0;
						
					} else {
						touchUsePheromoneSprite.alpha = 1;
						
					}					
					
				}
			}
		}
		
		public void ShowTut(IngameSequence sequence, Action onClickNext){
			string text = sequence.Text;
			bool touchAbove =	sequence.TouchAbove;
			bool touchBelow =	sequence.TouchBelow;
			bool touchStatus =	sequence.TouchStatus;
			bool touchUsePheromone = sequence.TouchUsePheromone;
			
			container.SetActive( true );

			// The two-character sequence \n becomes a real line break before the length check; for
			// example, 50 characters get font size 28 and 44 get the default.
			text = text.Replace("\\n", Environment.NewLine).Trim();
			frameText.text = text;
			if(text.Length >= 45){
				frameText.fontSize = 28;
			}else{
				frameText.fontSize = DEFAULT_FONT_SIZE;
			}
			// IsDisablePressNext blocks OnButtonClick and stops the next-button blink. The frame's
			// click collider is disabled too, unless the tutorial is running, which forces it back
			// on.
			IsDisablePressNext = sequence.IsDisablePressNext;
			this.buttonTexture.gameObject.SetActive( sequence.ShowNextButton );
			this.buttonTexture.gameObject.GetComponent<BlinkUITexture>().isActive = !this.IsDisablePressNext;
			this.frameTexture.gameObject.collider2D.enabled = !sequence.IsDisablePressNext;
			if(G.UI.isTutorialRunning){
				this.frameTexture.gameObject.collider2D.enabled = true;
			}
			SetFrame (sequence.Frame);

			// The howToUseEsa frame shows on its own texture. SetFrame has still loaded the same
			// image into the normal frame texture, which is hidden here.
			if( sequence.Frame == "howToUseEsa" )
			{
				this.howToUseEsa.gameObject.SetActive( true );
				this.howToUseEsa.mainTexture = Resources.Load ("Textures/TalkFrame/"+sequence.Frame) as Texture ;
				this.frameTexture.gameObject.SetActive( false );

			}else{
				this.howToUseEsa.gameObject.SetActive( false );
				this.frameTexture.gameObject.SetActive( true );

			}

			this.touchAboveGO.SetActive( touchAbove );
			this.touchBelowGO.SetActive( touchBelow );
			this.touchStatusGO.SetActive( touchStatus );
			this.touchUsePheromoneGO.SetActive( touchUsePheromone );
			
			// Replaces any earlier callback; OnButtonClick clears it before calling it.
			onClickNextButton = onClickNext;
		}
		
		/// <summary>
		/// Linear search by exact, case-sensitive name; it returns the first match, or null when
		/// nothing matches.
		/// </summary>
		private GameObject getObjectByName(string name, GameObject[] listObjects)
		{
			foreach(GameObject obj in listObjects) {
				string objName = obj.name;
				
				if(objName.Equals(name)) {
					return obj;
				}
			}
			
			return null;
		}
		
		private void SetFrame(string frameName){
				frameTexture.mainTexture = Resources.Load ("Textures/TalkFrame/"+frameName) as Texture ;
		}
		
		/// <summary>
		/// A timer above zero makes the dialog close itself after that many seconds. withoutButton
		/// defaults to true, which hides the next button and disables its collider.
		/// </summary>
		public void Show (string text, string frame, string backgroundLevel, float timer = 0, bool withoutButton = true, int fontSize = DEFAULT_FONT_SIZE, Action onClickNext = null)
		{
			text = text.Replace("\\n", Environment.NewLine).Trim();
			frameText.text = text;
			if(text.Length >= 45){
				frameText.fontSize = 28;
			}else{
				frameText.fontSize = DEFAULT_FONT_SIZE;
			}
			_timer = timer;
			this.buttonTexture.gameObject.SetActive( !withoutButton );
			this.frameButton.collider2D.enabled = !withoutButton;

			container.SetActive( true );
			
			SetFrame ( frame );
			
			// An empty or whitespace background name leaves the current background unchanged.
			if (backgroundLevel.Trim().Length > 0){
				G.UI.DisplayBackgroundByName(backgroundLevel);
			}
			
			onClickNextButton = onClickNext;
		}
		
		public void Dismiss ()
		{
			container.SetActive( false );
		}
		
		public void OnButtonClick()
		{
			// Any pending auto-dismiss is cancelled, even when pressing next is disabled.
			_timer = 0.0f;
			if(IsDisablePressNext)
				return;
			if (onClickNextButton != null) {		
				// The callback is cleared before it runs, so it fires only once, and a callback
				// that opens a new dialog can store a fresh one without it being wiped.
				Action onTmpClickNextButton = onClickNextButton;
				onClickNextButton = null;
				onTmpClickNextButton();
			}else {
				Dismiss ();
			}
		}
	}
}
