// Stand-in for the DOTween plug-in: real tweens advanced once a frame by the engine stand-in
// (move, move X/Y, local move, local rotate, float setter), with SetEase, OnComplete, DOPause and
// DOKill by target.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate void DOSetter<T>(T pNewValue);
}

namespace DG.Tweening
{
	using DG.Tweening.Core;

	public delegate void TweenCallback();

	public enum Ease { Unset, Linear }

	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

	public class Tween
	{
		internal object target;
		internal float duration, elapsed;
		internal Action<float> apply;
		internal TweenCallback onComplete;
		internal bool paused, killed;

		/// <summary>Advances the tween (linear, the one ease the game uses); true once it has finished.</summary>
		internal bool Advance(float dt)
		{
			if (target is UnityEngine.Object o && o == null) return true;
			elapsed += dt;
			float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
			apply(t);
			if (t < 1) return false;
			if (onComplete != null) onComplete();
			return true;
		}
	}

	public class Tweener : Tween { }

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static bool hooked;

		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { Hook(); }

		static void Hook()
		{
			if (hooked) return;
			hooked = true;
			Engine.OnFrame += Update;
		}

		static void Update()
		{
			foreach (Tween t in tweens.ToList())
			{
				if (t.killed || t.paused) continue;
				if (t.Advance(Time.deltaTime)) { t.killed = true; tweens.Remove(t); }
			}
			tweens.RemoveAll(t => t.killed);
		}

		internal static Tweener Add(object target, float duration, Action<float> apply)
		{
			Hook();
			Tweener t = new Tweener { target = target, duration = duration, apply = apply };
			tweens.Add(t);
			return t;
		}

		internal static int Each(object target, Action<Tween> action)
		{
			List<Tween> found = tweens.Where(t => !t.killed && ReferenceEquals(t.target, target)).ToList();
			found.ForEach(action);
			return found.Count;
		}

		/// <summary>
		/// The complete flag is ignored and tweens are dropped without reaching their end or firing
		/// OnComplete, whereas DOTween with complete true finishes them first.
		/// </summary>
		public static int KillAll(bool complete = false)
		{
			int n = tweens.Count;
			tweens.Clear();
			return n;
		}

		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return Add(setter, duration, t => setter(startValue + (endValue - startValue) * t));
		}
	}

	public static class ShortcutExtensions
	{
		static Tweener Vector(Transform target, float duration, Vector3 from, Vector3 to, Action<Vector3> set)
		{
			return DOTween.Add(target, duration, t => set(from + (to - from) * t));
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, duration, target.position, endValue, v => target.position = v);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration)
		{
			float from = target.position.x;
			return DOTween.Add(target, duration, t => { Vector3 p = target.position; p.x = from + (endValue - from) * t; target.position = p; });
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			float from = target.position.y;
			return DOTween.Add(target, duration, t => { Vector3 p = target.position; p.y = from + (endValue - from) * t; target.position = p; });
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, duration, target.localPosition, endValue, v => target.localPosition = v);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			float from = target.localPosition.y;
			return DOTween.Add(target, duration, t => { Vector3 p = target.localPosition; p.y = from + (endValue - from) * t; target.localPosition = p; });
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			// Starts from the world rotation and sets target.rotation, where DOTween's
			// DOLocalRotate works on the local rotation; the rotate mode is ignored.
			Vector3 from = target.rotation.eulerAngles;
			return DOTween.Add(target, duration, t => target.rotation = Quaternion.Euler(from + (endValue - from) * t));
		}

		public static int DOPause(this Component target) { return DOTween.Each(target, t => t.paused = true); }

		public static int DOKill(this Component target, bool complete = false) { return DOTween.Each(target, t => t.killed = true); }
	}

	public static class TweenSettingsExtensions
	{
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

		/// <summary>
		/// The ease is ignored and every tween runs linearly, unlike DOTween, which applies the
		/// chosen ease and defaults to OutQuad.
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
	}
}
