using UnityEngine;
using DG.Tweening;

namespace MyStalker
{
	/// <summary>
	/// Zooms the talk view in and back out with a short tween; isZooming holds while one runs.
	/// </summary>
	public class ZoomCamera : MonoBehaviour
	{
		public float zoomScale = 1.3f;
		public float zoomTime = 0.5f;
		public bool isZooming;

		public void ZoomInDefault()
		{
			Zoom(zoomScale);
		}

		public void ZoomOut()
		{
			Zoom(1f);
		}

		void Zoom(float scale)
		{
			isZooming = true;
			float from = transform.localScale.x;
			DOTween.To(x => transform.localScale = new Vector3(x, x, 1f), from, scale, zoomTime).OnComplete(() => isZooming = false);
		}
	}
}
