/*
 * Turns click and double-click messages on this collider-bearing UI object into C# events that
 * other scripts subscribe to, passing the clicked GameObject.
 */
using UnityEngine;

public delegate void ClickCallback(GameObject target);

/// <summary>
/// The box collider is what lets the UI system hit this object and send it click messages.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class Button : MonoBehaviour {
    public Button() {
		
    }
    public event ClickCallback eClick;
    public event ClickCallback eDClick;
    /// <summary>
    /// The click sound plays after the handlers run, and only when at least one handler is
    /// subscribed.
    /// </summary>
    private void OnClick() {
        if(eClick != null) {
            eClick(gameObject);
            SoundPlay.Click();
        }
    }

    private void OnDoubleClick() {
        if(eDClick != null) {
            eDClick(gameObject);
        }
    }
}
