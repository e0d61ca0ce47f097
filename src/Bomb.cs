/*
 * Drives one moving bomb sprite from launch to death. Init picks a random BombType, loads its hit
 * points and idle sprite, and fades the sprite in. It then starts ShootOut, which moves the bomb
 * toward its target over a time based on distance and speed. ShootOut also runs Move to cycle the
 * move frames. Attacked takes away hit points. Blast stops the frame cycle and runs Die, which
 * shows the death sprite, halts the movement, waits briefly and fades the bomb out. Init must run
 * first, since it sets the sprite and type that every other method reads.
 */
using System.Collections;
using UnityEngine;

public class Bomb : MonoBehaviour {
    private UISprite sprite;
    public BombType type;
    private Vector3 pos;
    public Rect rect;
    private bool blasted;
    private float hp;
    /// <summary>
    /// Seconds each move frame is shown; Move halves it when a type has more than two frames.
    /// </summary>
    public float time = 0.2f;

    private void Start () {
    }
	
    private void Update () {
    }
    
    /// <summary>
    /// Frames can differ in size, so this is called after every sprite change to resize the widget
    /// to the new sprite's native pixels.
    /// </summary>
    private void Scale() {
        sprite.MakePixelPerfect();
    }
	
    public void Init(Vector3 pos, Vector3 to, Rect rect) {
        type = BombType.New();
        this.blasted = false;
        this.pos = pos;
        this.rect = rect;
        hp = type.HP();
        sprite = GetComponent<UISprite>();
        sprite.spriteName = type.IdleSprite();
        Scale();
        
        transform.localPosition = pos;
        // Alpha is zeroed, then the alpha tween is restarted from its beginning, so a reused bomb
        // fades in again instead of keeping an old alpha.
        GetComponent<UISprite>().alpha = 0;
        GetComponent<TweenAlpha>().ResetToBeginning();
        GetComponent<TweenAlpha>().PlayForward();
        
        // The travel time is distance divided by speed; for example, a distance of 300 at speed
        // 150 gives 2 seconds.
        StartCoroutine(ShootOut(to, Vector3.Distance(pos, to) / type.Speed()));
    }
	
    private IEnumerator ShootOut(Vector3 to, float duration) {
        TweenPosition tp = GetComponent<TweenPosition>();
        tp.from = this.pos;
        tp.to = to;
        tp.duration = duration;
        tp.ResetToBeginning();
        tp.PlayForward();
        
        // Move is started by name so that Blast can stop it with StopCoroutine("Move"); Unity only
        // stops coroutines by name if they were started by name.
        StartCoroutine("Move");
        
        // Waits until the position tween disables itself on finishing, or until Die disables it.
        while(tp.enabled) {
            yield return null;
        }
    }
	
    private IEnumerator Move() {
        while(true) {
            string[] sprites = type.MoveSprites();
            foreach(string s in sprites) {
                sprite.spriteName = s;
                Scale();
                // For example, with time 0.2, a three-frame type shows each frame for 0.1 s; every
                // current type has one frame, so each frame shows for 0.2 s.
                yield return new WaitForSeconds(sprites.Length > 2 ? time/2 : time);
            }
        }
    }
	
    /// <summary>
    /// Returns true once hp reaches zero, so a hit exactly equal to the remaining hp kills; e.g. hp 1
    /// hit by 1 dies at 0.
    /// </summary>
    public bool Attacked(float attHp) {
        hp -= attHp;
        if(hp <= 0) {
            return true;
        } else {
            return false;
        }
    }
	
    public void Blast() {
        blasted = true;
        StopCoroutine("Move");
        // Unity cannot start a coroutine on an inactive object, so Die only runs when the bomb is
        // active in the hierarchy.
        if(gameObject.activeInHierarchy) {
            StartCoroutine("Die");
        }
    }

	
    private IEnumerator Die() {
        sprite.spriteName = type.DieSprite();
        // Disabling the position tween freezes the bomb where it was hit, and it also ends
        // ShootOut's wait loop.
        GetComponent<TweenPosition>().enabled = false;
        Scale();
        yield return new WaitForSeconds(.3f);
        
        TweenAlpha ta = GetComponent<TweenAlpha>();
        // Reversing the alpha tween fades the bomb out, and the loop waits for the fade to finish;
        // the object itself is left active.
        ta.PlayReverse();
        while(ta.enabled) {
            yield return null;
        }
    }
}
