// Stands in for NGUI's UIProgressBar, UIInput, UIScrollView, UIDragScrollView and UIGrid: the values the game reads and sets.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public float value = 1;
}

public class UIInput : MonoBehaviour
{
	public string value = "";
}

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();
	public OnDragNotification onDragFinished;
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIGrid : MonoBehaviour
{
}
