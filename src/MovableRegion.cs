/*
 * Tests whether a 2D point lies inside a polygon collider.
 */
using UnityEngine;

public class MovableRegion : MonoBehaviour
{
	public PolygonCollider2D regionCollider;
	public MovableRegion ()
	{
	}
	
	public bool IsInside( Vector2 pos )
	{

		// Strict bounds checks run first, so points on the box edge or outside it return false
		// before OverlapPoint runs.
		if (regionCollider.bounds.min.x < pos.x) {

			if (regionCollider.bounds.max.x > pos.x) {

				if (regionCollider.bounds.min.y < pos.y) {

					if (pos.y < regionCollider.bounds.max.y) {
						return regionCollider.OverlapPoint(pos);
					}
				}
			}
		}

		return false;
	}
}
