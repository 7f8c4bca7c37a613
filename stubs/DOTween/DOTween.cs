// Small working replacement of DOTween: the fades and float tweens the scripts call, advanced by
// the engine stand-in's own Update. Not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { OutQuad, InQuad }

	public delegate void TweenCallback();

	/// <summary>Moves a value from where it is to the end value over the duration, then calls OnComplete.</summary>
	public class Tweener
	{
		readonly float from, to, duration;
		readonly Action<float> setter;
		float elapsed;
		Ease ease = Ease.OutQuad;
		TweenCallback onComplete;

		internal Tweener(float from, float to, float duration, Action<float> setter)
		{
			this.from = from;
			this.to = to;
			this.duration = duration;
			this.setter = setter;
			TweenRunner.Add(this);
		}

		public Tweener SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		public Tweener OnComplete(TweenCallback action)
		{
			onComplete = action;
			return this;
		}

		/// <summary>True once the tween has reached its end.</summary>
		internal bool Advance(float dt)
		{
			elapsed += dt;
			float k = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
			setter(from + (to - from) * (ease == Ease.InQuad ? k * k : k * (2f - k)));
			if (k < 1f) return false;
			if (onComplete != null) onComplete();
			return true;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return new Tweener(target.alpha, endValue, duration, v => target.alpha = v);
		}

		public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
		{
			return new Tweener(target.GetFloat(property), endValue, duration, v => target.SetFloat(property, v));
		}
	}

	/// <summary>The hidden object whose Update advances every tween by Time.deltaTime.</summary>
	class TweenRunner : MonoBehaviour
	{
		static TweenRunner instance;
		readonly List<Tweener> tweens = new List<Tweener>();

		internal static void Add(Tweener tween)
		{
			if (instance == null) instance = new GameObject("[DOTween]").AddComponent<TweenRunner>();
			instance.tweens.Add(tween);
		}

		void Update()
		{
			foreach (Tweener tween in tweens.ToList())
				if (tween.Advance(Time.deltaTime)) tweens.Remove(tween);
		}
	}
}
