using UnityEngine;

/// <summary>
/// Cycles the sprite on its object through frames, one each interval, while enabled.
/// </summary>
public class FrameSprite : MonoBehaviour
{
	public string[] frames = new string[0];
	public float interval = 0.1f;

	int index = 0;
	float last = 0;

	void Update()
	{
		if (frames.Length == 0 || Time.time - last < interval)
			return;
		last = Time.time;
		index = (index + 1) % frames.Length;
		GetComponent<UISprite>().spriteName = frames[index];
	}
}
