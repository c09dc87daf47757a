// Stand-in for Unity's built-in components the game uses (renderers, 2D colliders and the camera
// ray that picks them, Animator, AudioSource) and for the Android device behind AndroidJavaClass.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Collider2D : Behaviour
	{
		public Vector2 size = new Vector2(100, 100);

		/// <summary>The box of the collider's size around its transform's position.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}

	public class BoxCollider2D : Collider2D { }

	public class PolygonCollider2D : Collider2D
	{
		/// <summary>The polygon's corners, relative to its transform's position.</summary>
		public Vector2[] points = new Vector2[0];

		/// <summary>Whether the point lies inside the polygon (a ray to its right crosses an odd number of edges).</summary>
		public bool OverlapPoint(Vector2 point)
		{
			bool inside = false;
			Vector3 p = (Vector3)point - transform.position;
			for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
			{
				Vector2 a = points[i], b = points[j];
				if ((a.y > p.y) != (b.y > p.y) && p.x < a.x + (b.x - a.x) * (p.y - a.y) / (b.y - a.y))
					inside = !inside;
			}
			return inside;
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>The screen's centre looks at the camera's position; one world unit is one pixel.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = transform.position + new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, 0);
			return new Ray(p, new Vector3(0, 0, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			return world - transform.position + new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		}
	}

	public static class Physics2D
	{
		/// <summary>The enabled colliders on active objects of the mask's layers whose box holds the ray's point, front (higher sorting) first.</summary>
		public static int GetRayIntersectionNonAlloc(Ray ray, RaycastHit2D[] results, float distance, int layerMask)
		{
			List<Collider2D> hits = Engine.LiveObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
				.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled && c.bounds.Contains(ray.origin))
				.OrderBy(c => c.transform.position.y).ToList();
			int n = System.Math.Min(hits.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = new RaycastHit2D { hit = hits[i] };
			return n;
		}
	}

	public class Animator : Behaviour
	{
		/// <summary>The state last played, for the host's screen and the tests.</summary>
		public string currentState = "";

		public void Play(string stateName) { currentState = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
		public void StopPlayback() { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	/// <summary>The Android device: Java calls are logged; an app counts as installed when the settings name it.</summary>
	public class AndroidJavaObject
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public T Call<T>(string methodName, params object[] args)
		{
			if (methodName == "getPackageManager") return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
			if (methodName == "getLaunchIntentForPackage")
				return Engine.InstalledApps.Contains((string)args[0]) ? (T)(object)new AndroidJavaObject("android.content.Intent") : default(T);
			Debug.Log("Android " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(className + "." + fieldName); }

		public void CallStatic(string methodName, params object[] args)
		{
			Debug.Log("Android " + className + "." + methodName + "(" + args.Length + " args)");
		}
	}
}
