using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The sons shown on the game screen, oldest first.
/// </summary>
public class PersonPool
{
	private static Queue<GameObject> list = new Queue<GameObject>();

	public static int Count
	{
		get
		{
			return list.Count;
		}
	}

	public static void Push(GameObject go)
	{
		list.Enqueue(go);
	}

	public static GameObject Pop()
	{
		return list.Dequeue();
	}
}
