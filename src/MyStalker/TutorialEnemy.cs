/*
 * A tutorial enemy that walks in when it starts while input is locked. On arrival it re-enables
 * the dialog's next button, the upper touch area and the UI buttons, then turns and idles. Its
 * unconscious and dead hooks run the base handling, then the callbacks that Tutorial assigns.
 */
using UnityEngine;

namespace MyStalker
{
	public class TutorialEnemy : EnemyCharacter 
	{
		public System.Action onUnconciousFinished;
		public System.Action onDeadFinished;

        [HideInInspector]
		public Transform posWalkInto;
        // Use this for initialization
        void Start()
        {
            // posWalkInto must be set before Start runs, which Tutorial does right after adding
            // the prefab.
            WalkIntro(posWalkInto, 2.5f, () =>
            {
                G.UI.ingameDialog.IsDisablePressNext = false;
                G.UI.ingameDialog.buttonTexture.gameObject.GetComponent<BlinkUITexture>().isActive = true;
                G.GC.btn_touchAbove.SetActive(true);
                G.UI.EnableUIButton(true);
                Facing(false);
                Idle();
            });
        }

        // Update is called once per frame
        void Update()
        {

        }

		// ちょっと色々見直さないといかんかも状態
		void WalkIntro(Transform toPosition, float time, System.Action onComplete = null)
		{
			// Touch, buttons and all random movement pause before the walk. onComplete is called
			// without a null check, so it must be supplied.
			G.GC.EnableTouchGameplay = false;
			G.UI.EnableUIButton(false);
            RandomMove.PauseAllRandomMove();
			WalkTo(toPosition, time, () => {
				onComplete();
			});
		}
		public override void OnUnconcious (string clipName)
		{
			// The base handling runs first, then the optional callback.
			base.OnUnconcious (clipName);
			if (onUnconciousFinished != null)
			{
				onUnconciousFinished();
			}
		}

		public override void OnDead3 ()
		{
			base.OnDead3 ();
			if (onDeadFinished != null)
			{
				onDeadFinished();
			}
		}
	}
}
