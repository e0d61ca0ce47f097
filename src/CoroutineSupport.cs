/*
 * Lets code that has no MonoBehaviour of its own run coroutines on the single instance recorded in
 * Awake.
 */
using UnityEngine;
using System.Collections;

public class CoroutineSupport : MonoBehaviour {

	static CoroutineSupport instance;

	// Use this for initialization
	void Awake () {
		instance = this;
	}

	void StartOne(IEnumerator e)
	{
		StartCoroutine (e);
	}

	public static void Start(IEnumerator e)
	{
		instance.StartOne(e);
	}
}
