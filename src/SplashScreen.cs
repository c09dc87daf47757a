using UnityEngine;
using DG.Tweening;

/// <summary>
/// Has no behaviour of its own.
/// </summary>
public class SplashScreen : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void LoadMain()
	{
	}
}
