// Stands in for NGUI's UICamera: the touch being handled and the UI camera, both set by the host on a tap.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static Camera mainCamera;
}
