// Stands in for NGUI's SpringPanel: eases an object's local position to a target, then turns itself off.
using System;
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 pos = transform.localPosition;
		float t = 1 - (float)Math.Exp(-strength * Time.deltaTime);
		pos = pos + (target - pos) * t;
		if (Vector3.Distance(pos, target) <= 0.5f)
		{
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}
}
