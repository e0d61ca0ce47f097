// Stands in for NGUI's UIAtlas and UISpriteData: sprite sizes by name, from a list the host fills.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteData
{
	public string name;
	public int width = 64;
	public int height = 64;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		foreach (UISpriteData sp in spriteList)
			if (sp.name == name) return sp;
		return new UISpriteData { name = name };
	}
}
