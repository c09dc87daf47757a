using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Empty component. All AdMob work is done in AdController.
/// </summary>
public class AdmobController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


}
