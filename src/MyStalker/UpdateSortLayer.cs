using UnityEngine;

namespace MyStalker
{
	/// <summary>
	/// Keeps a character's sprite drawn in front of the ones above it: the lower on screen, the higher the order.
	/// </summary>
	public class UpdateSortLayer : MonoBehaviour
	{
		SpriteRenderer _renderer;

		void Awake()
		{
			_renderer = GetComponent<SpriteRenderer>();
		}

		void LateUpdate()
		{
			_renderer.sortingOrder = -(int)transform.position.y;
		}
	}
}
