/*
 * Switches a picture's lock icon between the lock and unlock textures, tracks the state for
 * IsLock, and shows or hides the button object.
 */
using UnityEngine;

public class PictureLockButton : MonoBehaviour
{
	public UITexture lockSprite;
	public Texture2D unlockTexture;
	public Texture2D lockTexture;
	/// <summary>
	/// Starts false; the icon keeps its initial texture until Lock or UnLock is called.
	/// </summary>
	private bool _isLock = false;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public bool IsLock
	{
		get{ return _isLock; }
	}
	
	public void Lock()
	{
		lockSprite.mainTexture = lockTexture;
		_isLock = true;
	} 
	
	public void UnLock()
	{
		lockSprite.mainTexture = unlockTexture;
		_isLock = false;
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
	}
}
