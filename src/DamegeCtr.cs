/*
 * Tweens this object up to a random one of four MountainCtr.hpUp points, then down to the matching
 * hpDown point, then destroys it.
 */
using UnityEngine;

public class DamegeCtr : MonoBehaviour {

	int slot = -1;
	public static int randomSlot{
		get{
			return Random.Range(0,4);
		}
	}
	public void Begin ()
	{
		
	
		// The index is kept in slot so Finished moves to the hpDown entry with the same index;
		// Random.Range(0,4) yields 0 to 3.
		slot = randomSlot;
		gameObject.GetComponent<TweenPosition> ().onFinished.Clear ();
		gameObject.GetComponent<TweenPosition> ().onFinished.Add (new EventDelegate (Finished));
		TweenPosition.Begin (gameObject, 0.4f, MountainCtr.instance.hpUp[slot]);
		gameObject.GetComponent<TweenPosition> ().enabled = true;
	}

	public void Finished()
	{
		gameObject.GetComponent<TweenPosition> ().onFinished.Clear ();
		gameObject.GetComponent<TweenPosition> ().onFinished.Add (new EventDelegate (Hide));
		TweenPosition.Begin (gameObject, 0.4f, MountainCtr.instance.hpDown[slot]);
		gameObject.GetComponent<TweenPosition> ().enabled = true;
	}

	public void Hide ()
	{
		Destroy (gameObject);
	
	}
}
