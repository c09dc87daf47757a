/*
 * Cycles a UITexture through the images array, one step every interval seconds; while isActive is
 * false the index still advances but the shown texture is left unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class BlinkUITexture : MonoBehaviour
{
	UITexture tex;
	public float interval = 0.7f;
	public Texture2D[] images;
	
	float _timer;
	int _imgIdx;
	
	public bool isActive = true;

	// Use this for initialization
	void Start ()
	{
		tex = GetComponent<UITexture> ();
		
		_timer = interval;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_timer > 0)
		{
			_timer -= Time.deltaTime;
			
			if (_timer <= 0)
			{
				_timer = interval;
				
				_imgIdx++;
				
				if (_imgIdx >= images.Length)
				{
					_imgIdx = 0;
				}
				
				if (isActive)
					tex.mainTexture = images[_imgIdx];
			}
		}
	}
}
