// Stand-in for DOTween (DG.Tweening): the shortcuts src/ calls, with SetEase, SetDelay and
// OnComplete. Tweens advance on game time each frame; one takes its start value when its delay has
// run out, reaches its end value exactly and then calls OnComplete once. A tween whose target has
// been destroyed is dropped without a call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>
	/// Only five of DOTween's eases exist in this stub; DOTween also has Linear and the Sine,
	/// Cubic, Back, Bounce and other families, and RotateMode there also offers FastBeyond360 and
	/// the axis-add modes.
	/// </summary>
	public enum Ease { OutQuad, OutElastic, InElastic, OutCirc, InCirc }
	public enum RotateMode { Fast }
	public delegate void TweenCallback();

	public class Tween
	{
		internal UnityEngine.Object target;
		internal float duration, delay, elapsed;
		internal Func<Action<float>> begin;
		Action<float> apply;
		Ease ease;
		TweenCallback done;

		public Tween SetEase(Ease e) { ease = e; return this; }
		public Tween SetDelay(float d) { delay = d; return this; }
		public Tween OnComplete(TweenCallback callback) { done = callback; return this; }

		// False once the tween has finished or its target is gone.
		internal bool Step(float dt)
		{
			if (target == null) return false;
			if (delay > 0 && (delay -= dt) > 0) return true;
			if (apply == null) { apply = begin(); if (delay < 0) dt = -delay; }
			elapsed += dt;
			if (elapsed < duration) { apply(Eased(elapsed / duration)); return true; }
			apply(1);
			done?.Invoke();
			return false;
		}

		float Eased(float x)
		{
			const float c = 2 * MathF.PI / 3;
			switch (ease)
			{
				case Ease.OutElastic: return MathF.Pow(2, -10 * x) * MathF.Sin((x * 10 - 0.75f) * c) + 1;
				case Ease.InElastic: return -MathF.Pow(2, 10 * x - 10) * MathF.Sin((x * 10 - 10.75f) * c);
				case Ease.OutCirc: return MathF.Sqrt(1 - (x - 1) * (x - 1));
				case Ease.InCirc: return 1 - MathF.Sqrt(1 - x * x);
				default: return x * (2 - x);
			}
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();

		internal static Tween To(UnityEngine.Object target, float duration, Func<Action<float>> begin)
		{
			var t = new Tween { target = target, duration = duration, begin = begin };
			tweens.Add(t);
			return t;
		}

		internal static void Step(float dt)
		{
			foreach (var t in tweens.ToArray()) if (!t.Step(dt)) tweens.Remove(t);
		}
	}

	public static class ShortcutExtensions
	{
		// k is 1 exactly at the end, where the end value is taken as it is.
		static float L(float a, float b, float k) => k == 1 ? b : a + (b - a) * k;
		static Vector3 L(Vector3 a, Vector3 b, float k) => new Vector3(L(a.x, b.x, k), L(a.y, b.y, k), L(a.z, b.z, k));
		static Color L(Color a, Color b, float k) => new Color(L(a.r, b.r, k), L(a.g, b.g, k), L(a.b, b.b, k), L(a.a, b.a, k));

		/// <summary>
		/// The snapping argument is ignored here, while DOTween rounds the tweened values to whole
		/// numbers when it is true.
		/// </summary>
		public static Tween DOMove(this Transform t, Vector3 to, float duration, bool snapping = false) =>
			DOTween.To(t, duration, () => { var s = t.position; return k => t.position = L(s, to, k); });

		public static Tween DOMoveY(this Transform t, float to, float duration) =>
			DOTween.To(t, duration, () => { var s = t.position.y; return k => { var p = t.position; p.y = L(s, to, k); t.position = p; }; });

		public static Tween DORotate(this Transform t, Vector3 to, float duration, RotateMode mode = RotateMode.Fast) =>
			DOTween.To(t, duration, () =>
			{
				Quaternion s = t.rotation, e = Quaternion.Euler(to);
				float sign = s.x * e.x + s.y * e.y + s.z * e.z + s.w * e.w < 0 ? -1 : 1;
				return k => t.rotation = k == 1 ? e
					: Quaternion.Normalize(new Quaternion(L(s.x, e.x * sign, k), L(s.y, e.y * sign, k), L(s.z, e.z * sign, k), L(s.w, e.w * sign, k)));
			});

		public static Tween DOScale(this Transform t, float to, float duration) =>
			DOTween.To(t, duration, () => { var s = t.localScale; return k => t.localScale = L(s, Vector3.one * to, k); });

		public static Tween DOColor(this Material m, Color to, float duration) =>
			DOTween.To(m, duration, () => { var s = m.color; return k => m.color = L(s, to, k); });

		public static Tween DOColor(this SpriteRenderer r, Color to, float duration) =>
			DOTween.To(r, duration, () => { var s = r.color; return k => r.color = L(s, to, k); });

		public static Tween DOColor(this Image i, Color to, float duration) =>
			DOTween.To(i, duration, () => { var s = i.color; return k => i.color = L(s, to, k); });

		public static Tween DOFade(this AudioSource a, float to, float duration) =>
			DOTween.To(a, duration, () => { var s = a.volume; return k => a.volume = L(s, to, k); });

		public static Tween DOAnchorPosX(this RectTransform r, float to, float duration) =>
			DOTween.To(r, duration, () => { var s = r.anchoredPosition.x; return k => r.anchoredPosition.x = L(s, to, k); });
	}
}
