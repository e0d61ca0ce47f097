// Stands in for NGUI's UITweener: moves a value over its duration in Update while enabled; at the end of a Once
// tween it sets the end value, turns its own enabled off, then calls onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public float duration = 1;
	public Style style = Style.Once;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	float direction = 1;

	public float tweenFactor
	{
		get { return factor; }
		set { factor = Math.Min(1f, Math.Max(0f, value)); }
	}

	protected abstract void OnUpdate(float factor);

	void Update()
	{
		factor += duration > 0 ? direction * Time.deltaTime / duration : direction;
		if (style == Style.Loop)
		{
			if (factor > 1 || factor < 0) factor -= (float)Math.Floor(factor);
		}
		else if (style == Style.PingPong)
		{
			if (factor > 1 || factor < 0)
			{
				factor = Math.Abs(factor);
				factor -= (float)Math.Floor(factor);
				if (direction > 0) factor = 1 - factor;
				direction = -direction;
			}
		}
		else if (factor > 1 || factor < 0 || duration <= 0)
		{
			tweenFactor = factor;
			OnUpdate(factor);
			enabled = false;
			foreach (EventDelegate e in new List<EventDelegate>(onFinished)) e.Execute();
			return;
		}
		OnUpdate(factor);
	}

	public void Play(bool forward)
	{
		direction = forward ? 1 : -1;
		enabled = true;
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	public void ResetToBeginning()
	{
		factor = direction < 0 ? 1 : 0;
		OnUpdate(factor);
	}

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener, new()
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.factor = 0;
		comp.direction = 1;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}

	protected void EndAtOnce()
	{
		if (duration > 0) return;
		factor = 1;
		OnUpdate(1);
		enabled = false;
	}

	// The widget whose alpha or color a tween moves: on the object itself, else the first one below it.
	protected UIWidget Widget()
	{
		UIWidget w = GetComponent<UIWidget>();
		return w != null ? w : GetComponentInChildren<UIWidget>();
	}
}
