// Stand-in for the LeanTween library: scale tweens only, all linear, run on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear }

public class LTDescr
{
	public Action onComplete;
	internal Transform trans;
	internal Vector3 from;
	internal Vector3 to;
	internal float duration;
	internal float delay;
	internal float passed;
	internal bool started;

	public LTDescr setEase(LeanTweenType easeType)
	{
		return this;
	}

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	// Moves the scale on by deltaTime; true once it has reached its target.
	internal bool Step(float deltaTime)
	{
		passed += deltaTime;
		if (passed < delay)
			return false;
		if (!started)
		{
			started = true;
			from = trans.localScale;
		}
		float t = duration > 0f ? Mathf.Clamp01((passed - delay) / duration) : 1f;
		trans.localScale = from + (to - from) * t;
		if (t < 1f)
			return false;
		if (onComplete != null)
			onComplete();
		return true;
	}
}

// Added to a tweened object, it runs that object's tweens each frame.
public class LeanTween : MonoBehaviour
{
	List<LTDescr> tweens = new List<LTDescr>();

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		LeanTween runner = gameObject.GetComponent<LeanTween>() ?? gameObject.AddComponent<LeanTween>();
		LTDescr descr = new LTDescr { trans = gameObject.transform, to = to, duration = time };
		runner.tweens.Add(descr);
		return descr;
	}

	public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
	{
		return scale(rectTransform.gameObject, to, time);
	}

	public static void cancel(GameObject gameObject)
	{
		LeanTween runner = gameObject.GetComponent<LeanTween>();
		if (runner != null)
			runner.tweens.Clear();
	}

	void Update()
	{
		foreach (LTDescr descr in tweens.ToArray())
		{
			if (descr.Step(Time.deltaTime))
				tweens.Remove(descr);
		}
	}
}
