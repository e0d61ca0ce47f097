using UnityEngine;

public class Util
{
	/// <summary>
	/// UI width in UI units: the screen is 960 units high, e.g. 640 for a 640x960 screen.
	/// </summary>
	public static int Width
	{
		get
		{
			return (int)(Screen.width * 960f / Screen.height);
		}
	}

	/// <summary>
	/// Below 10000 the number itself (one decimal at most), else as changeNumber.
	/// </summary>
	public static string StrNumber(double v)
	{
		if (v < 10000)
			return v.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
		return changeNumber((long)v);
	}

	/// <summary>
	/// Big counts in 萬/億 units, truncated, e.g. 25000 gives 2萬 and 300000000 gives 3億.
	/// </summary>
	public static string changeNumber(long c)
	{
		if (c >= 100000000)
			return changeNumber(c / 100000000) + TxtReader.LocalString("numberTostring");
		if (c >= 10000000)
			return string.Format(TxtReader.LocalString("numberTostring2"), c / 10000000);
		if (c >= 1000000)
			return string.Format(TxtReader.LocalString("numberTostring3"), c / 1000000);
		if (c >= 10000)
			return string.Format(TxtReader.LocalString("numberTostring4"), c / 10000);
		return c.ToString();
	}

	/// <summary>
	/// Instantiates under parent, keeping the prefab's local position and scale.
	/// </summary>
	public static GameObject InstantiateLayer(GameObject prefab, Transform parent)
	{
		GameObject go = Object.Instantiate(prefab, parent) as GameObject;
		go.transform.localPosition = prefab.transform.localPosition;
		go.transform.localScale = prefab.transform.localScale;
		return go;
	}
}
