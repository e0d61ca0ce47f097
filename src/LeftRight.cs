/*
 * Pins l and r to the left and right screen edges, inset by sep, and also does this in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LeftRight : MonoBehaviour {
	public Transform l;
	public Transform r;
	public int sep = 20;

	void Awake(){
		SetPos();
	}

	public void SetPos(){
		if(l != null)
			l.localPosition = new Vector3(-Util.Width / 2 + sep, l.localPosition.y, l.localPosition.z);
		if(r != null)
			r.localPosition = new Vector3(Util.Width / 2 - sep, r.localPosition.y, r.localPosition.z);
	}
}
