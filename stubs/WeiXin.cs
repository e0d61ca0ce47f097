// Stands in for the WeChat share wrapper: sharing is available, and Show acts as a share that succeeded.
using UnityEngine;

public class WeiXin
{
	public static bool IsEnableShare()
	{
		return true;
	}

	public static void Show(GameObject go, int achievementId)
	{
		Debug.Log("[WeiXin] shared achievement " + achievementId);
		PlayerPrefs.SetInt("achivmentID" + achievementId + "isShare", 1);
		Factory.ShareCount++;
	}
}
