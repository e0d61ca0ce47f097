using UnityEngine;

/// <summary>
/// Pop-ups of a gain or a loss: "+N" or "-N" rises from a place, fades and is gone.
/// </summary>
public class HpCtr : MonoBehaviour
{
	static HpCtr instance;

	public GameObject prefab;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Shows amount at t's place, beside t under t's parent.
	/// </summary>
	public static void Play(Transform t, long amount)
	{
		if (instance == null)
			return;
		GameObject go = Util.InstantiateLayer(instance.prefab, t.parent);
		go.transform.localPosition = t.localPosition;
		go.GetComponent<UILabel>().text = amount > 0 ? "+" + Util.changeNumber(amount) : "-" + Util.changeNumber(-amount);
		go.SetActive(true);
		TweenAlpha.Begin(go, 1f, 0);
		TweenPosition tp = TweenPosition.Begin(go, 1f, t.localPosition + new Vector3(0, 100, 0));
		tp.onFinished.Add(new EventDelegate(() => Destroy(go)));
	}
}
