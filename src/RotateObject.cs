/*
 * Each frame, starts a tween rotating local z to 360 over duration.
 */
using UnityEngine;
using DG.Tweening;
public class RotateObject : MonoBehaviour {

	public float duration;
	public RotateMode rotateMode;

	void Update () {

		transform.DOLocalRotate(new Vector3(0,0,360),duration,rotateMode);
		
	}
}
