using UnityEngine;

/// <summary>
/// Measures the frame rate over each second; IsLow while it is under 20 frames a second.
/// </summary>
public class FrameControl : MonoBehaviour
{
	public static bool IsLow = false;

	int frames = 0;
	float start;

	void Start()
	{
		start = Time.time;
	}

	void Update()
	{
		frames++;
		if (Time.time - start < 1f)
			return;
		IsLow = frames / (Time.time - start) < 20;
		frames = 0;
		start = Time.time;
	}
}
