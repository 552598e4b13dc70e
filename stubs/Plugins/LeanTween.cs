// Stands in for the LeanTween tweening plug-in: value and moveX tweens run by a hidden runner object, with easing and cancel.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only these three ease types exist in this stub, while LeanTween defines many more, such as
/// easeOutQuad and easeOutBack.
/// </summary>
public enum LeanTweenType { linear, easeInQuad, easeInOutCubic }

public class LTDescr
{
	internal GameObject gameObject;
	internal float from, to, time, passed;
	internal bool useEstimatedTime, done;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action<float> apply, onUpdate;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
	public LTDescr setEaseInQuad() { ease = LeanTweenType.easeInQuad; return this; }
	public LTDescr setOnUpdate(Action<float> action) { onUpdate = action; return this; }
	public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
	public LTDescr setUseEstimatedTime(bool useEstimatedTime) { this.useEstimatedTime = useEstimatedTime; return this; }

	// Advances by the frame's step; false once finished.
	internal bool Advance(float scaledStep, float unscaledStep)
	{
		passed += useEstimatedTime ? unscaledStep : scaledStep;
		float ratio = time > 0f ? Mathf.Min(passed / time, 1f) : 1f;
		float value = ratio >= 1f ? to : from + (to - from) * Ease(ease, ratio);
		if (apply != null) apply(value);
		if (onUpdate != null) onUpdate(value);
		return ratio < 1f;
	}

	static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) * (2f - 2f * t) / 2f;
			default: return t;
		}
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static Runner runner;

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		if (!runner)
		{
			var host = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(host);
			runner = host.AddComponent<Runner>();
		}
		var tween = new LTDescr { gameObject = gameObject, from = from, to = to, time = time };
		tweens.Add(tween);
		return tween;
	}

	public static LTDescr moveX(GameObject gameObject, float to, float time)
	{
		var tween = value(gameObject, gameObject.transform.position.x, to, time);
		tween.apply = x =>
		{
			Vector3 p = gameObject.transform.position;
			p.x = x;
			gameObject.transform.position = p;
		};
		return tween;
	}

	public static void cancel(GameObject gameObject)
	{
		foreach (var tween in tweens)
			if (tween.gameObject == gameObject) tween.done = true;
		tweens.RemoveAll(t => t.done);
	}

	class Runner : MonoBehaviour
	{
		void Update()
		{
			foreach (var tween in tweens.ToArray())
			{
				if (tween.done) continue;
				if (!tween.gameObject) tween.done = true;
				else if (!tween.Advance(Time.deltaTime, Time.unscaledDeltaTime) && !tween.done)
				{
					tween.done = true;
					if (tween.onComplete != null) tween.onComplete();
				}
			}
			tweens.RemoveAll(t => t.done);
		}

		void OnDestroy()
		{
			tweens.Clear();
			runner = null;
		}
	}
}
