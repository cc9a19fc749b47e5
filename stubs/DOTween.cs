/*
 * Stand-in of DOTween, not DOTween itself: tweens and sequences with the settings and shortcuts the game
 * calls, played over the stand-in engine's frames. A tween takes its start value on its first frame and
 * fires OnComplete on the frame it ends; Complete ends it at once and fires it. A tween whose target is
 * destroyed is dropped without a call, as DOTween's safe mode does.
 */
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		OutQuad,
		Linear,
		InBack,
		OutElastic
	}

	public abstract class Tween
	{
		internal UnityEngine.Object target;
		internal float duration, elapsed, offset;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1;
		internal TweenCallback onComplete;
		private bool begun;
		internal bool done;

		internal virtual void begin()
		{
		}

		internal abstract void set(float t);

		internal void goTo(float t)
		{
			if (!begun)
			{
				begun = true;
				begin();
			}
			set(Math.Min(t, duration));
			if (t >= duration)
			{
				done = true;
				if (onComplete != null)
					onComplete();
			}
		}

		public void Complete()
		{
			if (done)
				return;
			DOTween.tweens.Remove(this);
			goTo(duration);
		}
	}

	public abstract class Tweener : Tween
	{
	}

	public class Sequence : Tween
	{
		private readonly List<Tween> children = new List<Tween>();

		public Sequence Append(Tween t)
		{
			DOTween.tweens.Remove(t);
			t.offset = duration;
			duration += t.duration;
			children.Add(t);
			if ((object)target == null)
				target = t.target;
			return this;
		}

		internal override void set(float t)
		{
			foreach (Tween child in children)
				if (!child.done && t >= child.offset)
					child.goTo(t - child.offset);
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();

		public static Sequence Sequence()
		{
			Sequence s = new Sequence();
			tweens.Add(s);
			return s;
		}

		internal static void step(float dt)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (t.done || ((object)t.target != null && t.target == null))
				{
					tweens.Remove(t);
					continue;
				}
				t.elapsed += dt;
				// SetLoops(-1), which DOTween plays without end, plays once here, like any count
				// below 2; higher counts restart from the start value read on the first frame.
				if (t.loops > 1 && t.elapsed >= t.duration)
				{
					t.loops--;
					t.elapsed -= t.duration;
				}
				t.goTo(t.elapsed);
				if (t.done)
					tweens.Remove(t);
			}
		}

		internal static float evaluate(Ease ease, float p)
		{
			switch (ease)
			{
				case Ease.Linear:
					return p;
				case Ease.InBack:
					return p * p * (2.70158f * p - 1.70158f);
				case Ease.OutElastic:
					return p >= 1 ? 1 : (float)(Math.Pow(2, -10 * p) * Math.Sin((p * 10 - 0.75) * 2 * Math.PI / 3) + 1);
				default:
					return p * (2 - p);
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.loops = loops;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.position, v => target.position = v, endValue, duration, Vector3.LerpUnclamped);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped);
		}

		// Only x moves; y and z are read on each frame.
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => new Vector3(target.localPosition.x, 0, 0),
				v => target.localPosition = new Vector3(v.x, target.localPosition.y, target.localPosition.z), new Vector3(endValue, 0, 0), duration, Vector3.LerpUnclamped);
		}

		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
		{
			Color end = target.color;
			end.a = endValue;
			return new TweenerCore<Color, Color, ColorOptions>(target, () => target.color, c => target.color = c, end, duration, Color.LerpUnclamped);
		}
	}
}

namespace DG.Tweening.Core
{
	// Plays one value from where it stands on its first frame to endValue; T2 and TPlugOptions only name
	// the kind of tween, as DOTween's do.
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener
	{
		private readonly Func<T1> getter;
		private readonly Action<T1> setter;
		private readonly Func<T1, T1, float, T1> lerp;
		private readonly T1 endValue;
		private T1 startValue;

		internal TweenerCore(UnityEngine.Object target, Func<T1> getter, Action<T1> setter, T1 endValue, float duration, Func<T1, T1, float, T1> lerp)
		{
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.lerp = lerp;
			DOTween.tweens.Add(this);
		}

		internal override void begin()
		{
			startValue = getter();
		}

		internal override void set(float t)
		{
			setter(lerp(startValue, endValue, DOTween.evaluate(ease, t / duration)));
		}
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct VectorOptions
	{
	}

	public struct ColorOptions
	{
	}
}
