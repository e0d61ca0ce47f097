using UnityEngine;

/// <summary>
/// A walking son: goes from point to point inside rect (x to width across, y to height up).
/// </summary>
public class Man : MonoBehaviour
{
	public enum OwnerType { Level, Game }
	public enum STATUS { 正常出来 }

	public OwnerType ownerType;
	public float speed = 30;

	Rect rect;
	Vector3 to;
	UISprite sprite;

	public void Init(Vector3 pos, Rect rect, STATUS status)
	{
		this.rect = rect;
		sprite = GetComponent<UISprite>();
		transform.localPosition = pos;
		NextTarget();
	}

	void Update()
	{
		Vector3 pos = transform.localPosition;
		float step = speed * Time.deltaTime;
		float d = Vector3.Distance(pos, to);
		if (d <= step)
		{
			transform.localPosition = to;
			NextTarget();
		}
		else
		{
			transform.localPosition = pos + (to - pos) * (step / d);
		}
		// Lower on screen draws in front.
		sprite.depth = -(int)transform.localPosition.y;
	}

	void NextTarget()
	{
		to = new Vector3(Random.Range(rect.x, rect.width), Random.Range(rect.y, rect.height), 0);
	}
}
