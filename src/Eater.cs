/*
 * Drives a sprite that turns up now and then, wanders, and drains people from Factory's total
 * until it is clicked away. Product polls every deltaTime seconds; when production is running and
 * the random roll passes, it picks a type from the number of open buildings and starts Appear,
 * which fades in, walks and then starts Eat. Eat runs up to ten rounds, each adding a type-scaled
 * cut of Factory.Total to Factory.EatCost, unless Toy.count removes the sprite on its own. A click
 * or a toy goes AutoFuck, Play, Disappear, StopEat. Restart cancels every coroutine on this
 * component and relaunches Product, and the static eating and visiual flags are shared with other
 * code.
 */
using UnityEngine;
using System.Collections;

public class Eater : MonoBehaviour {

    /// <summary>
    /// Each type owns two adjacent names: index 2*(type-1) is the first frame and 2*(type-1)+1 the
    /// second, so types 1 to 5 use indices 0 to 9; the other two arrays follow the same layout.
    /// </summary>
    string[] moveSprites = new string[]{
        "30010_1", "30010_2",
        "30020_1", "30020_2",
        "30030_1", "30030_2",
        "30040_1", "30040_2",
        "30050_1", "30050_2"
    };
    string[] killSprites = new string[]{
        "30011_2", "30011_3",
        "30021_1", "30021_2",
        "30031_1", "30031_2",
        "30041_1", "30041_2",
        "30051_1", "30051_2",
    };
    string[] fuckSprites = new string[]{
        "30012_1", "30012_2",
        "30022_1", "30022_2",
        "30032_1", "30032_2",
        "30042_1", "30042_2",
        "30052_1", "30052_2"
    };
    public string[] sayContent;

    UISprite sprite;
    enum DIR { 左, 右}
    DIR dir = DIR.左;
    int type = 1;

    /// <summary>
    /// Per-type drain in thousandths of Factory.Total for each Eat round; type 3 takes 25/1000, so
    /// a total of 40000 loses 1000.
    /// </summary>
    static int[] costs = new int[] { 12, 18, 25, 30, 35 };

    public int minY = -260;
    public int maxY = -30;
    public float speed = 80;
    /// <summary>
    /// Set from appearance until Play, AutoFuck or StopEat clears it; Product does not spawn while
    /// it is true, and the click handler ignores clicks while it is false.
    /// </summary>
    public static bool eating = true;
    /// <summary>
    /// Whether the sprite should be visible; Update applies it only while Operate.State is 游戏.
    /// </summary>
    public static bool visiual = false;
    /// <summary>
    /// Product waits this many seconds between checks; ratio is the percent chance a check spawns,
    /// since Random.Range(0,100) yields 0 to 99.
    /// </summary>
    public float deltaTime = 20f;
    public int ratio = 40;
    public UILabel say;

    void Awake()
    {
        sprite = GetComponent<UISprite>();
        // StopEat already calls Restart; the second Restart still leaves one Product loop because
        // Restart stops all coroutines before starting it.
        StopEat();
        Restart();

		// Every slot of sayContent is overwritten from the loaded rows by index, so those rows
		// must cover each index below sayContent.Length.
		for( int i = 0; i < sayContent.Length; i++ ) {
			sayContent[i] = CSVLoad.instance.zhisouSay[i]["zhisou_say"];
		}

        GetComponent<Button>().eClick += delegate(GameObject target) {
            // Only a visible sprite that is still eating can be clicked away; manual clicks are
            // counted separately from toy removals.
            if (!Eater.eating || !sprite.enabled) return;
            Stat.manulFuck++;
            AutoFuck();
        };
    }

	void Start()
	{
		// Leaving CLICK_FUCK on start sends the guide back to its waiting step until Product
		// spawns the sprite again.
		if( NewBie.step == NewBieStep.CLICK_FUCK ) {
			NewBie.step = NewBieStep.EMPTY1;
		}
	}

    /// <summary>
    /// Shared by clicks and toy removal: clears the eat flag, lets Restart cancel the walking and
    /// eating coroutines, then runs Play.
    /// </summary>
    void AutoFuck()
    {
        Operate.EatFlag(false);
        Eater.eating = false;
        Restart();
        StartCoroutine(Play());
        // The guide step reaches EMPTY2 only once Stat.manulFuck is at least 3; since toy removals
        // do not add to it, only clicks count.
        if (NewBie.step == NewBieStep.CLICK_FUCK) {
            if (Stat.manulFuck >= 3) {
                NewBie.step = NewBieStep.EMPTY2;
            }
            else {
                NewBie.step = NewBieStep.EMPTY1;
            }
        }
    }

    /// <summary>
    /// Ends a visit by hiding the sprite and clearing both flags, restarts the spawn loop, and then
    /// re-evaluates achievements.
    /// </summary>
    void StopEat()
    {
        Eater.eating = false;
        sprite.enabled = false;
        Eater.visiual = false;
        Restart();
        Factory.CheckAchievement();
    }

    void Restart()
    {
        say.transform.parent.gameObject.SetActive(false);
        GetComponent<TweenPosition>().enabled = false;
        StopAllCoroutines();
        StartCoroutine(Product());
    }

    /// <summary>
    /// Outside the 游戏 state the sprite and its speech bubble are forced hidden every frame; inside
    /// it the sprite follows visiual.
    /// </summary>
    void Update()
    {
        if (Operate.State != Operate.STATE.游戏)
        {
            say.transform.parent.gameObject.SetActive(false);
            sprite.enabled = false;
        }
        else
        {
            sprite.enabled = visiual;
        }
    }

    void LateUpdate()
    {
        if (!sprite.enabled)
            return;
        // Depth grows as y falls, so sprites lower on screen draw above higher ones; y -200 with
        // height 80 gives depth 280.
        sprite.depth = -(int)transform.localPosition.y + sprite.height;
        say.transform.parent.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 100, transform.localPosition.z);
    }

    IEnumerator Product()
    {
        while (true)
        {
            yield return new WaitForSeconds(deltaTime);

            // No spawn without production or with fewer than 2 people in total.
            if (Factory.CurrSpeed == 0 || Factory.Total < 2) continue;

            if (Random.Range(0, 100) >= ratio) continue;

            if (sprite.enabled || eating) continue;

			// Open buildings cap the type: up to 2 open gives 1, up to 4 gives 2, up to 6 gives 3,
			// up to 8 gives 4, more gives 5; with 5 open, Random.Range(1, 4) picks type 1 to 3.
			int total = Factory.TotalOpen;
			int max = 1;
			if( total <= 2 ) { max = 1; }
			else if( total <= 4 ) { max = 2; }
			else if( total <= 6 ) { max = 3; }
			else if( total <= 8 ) { max = 4; }
			else { max = 5; }

			type = Random.Range(1, max + 1);

			Debug.Log("开始出现智叟");
			LastFuck.New(type);
			SoundPlay.Eat();
			// visiual makes Update keep the sprite shown, while the line below hides it right away
			// outside the 游戏 state.
			visiual = true;
			sprite.enabled = Operate.State == Operate.STATE.游戏;
			Eater.eating = true;
			StartCoroutine("Appear");

			if(NewBie.step == NewBieStep.EMPTY1 ) {
				NewBie.step = NewBieStep.CLICK_FUCK;
			}
        }
    }

	/// <summary>
	/// A positive c is a drive-away reward that is shown and added to Factory.HistoryCount, while
	/// Eat passes 0 when it runs out of rounds; the fade is TweenAlpha played in reverse, and
	/// StopEat waits until the tween disables itself.
	/// </summary>
	IEnumerator Disappear(long c = 0) {
        if (c > 0)
        {
            HpCtr.Play(transform, c);
            Factory.HistoryCount += (ulong)c;
        }

        if (NewBie.step == NewBieStep.CLICK_FUCK)
        {
            NewBie.step = NewBieStep.EMPTY1;
        }

		Operate.EatFlag( false );
		TweenAlpha ta = GetComponent<TweenAlpha>();
		ta.PlayReverse();
		while( ta.enabled ) { yield return null; }
		StopEat();
	}

	IEnumerator Appear() {
	    Stat.eatTimes++;
		sprite.spriteName = moveSprites[2*(type - 1)];
		sprite.MakePixelPerfect();
		// Integer Random.Range excludes its upper bound, so y runs from minY to maxY-1 and x stays
		// 20 units inside each half of Util.Width.
		int y = Random.Range(minY, maxY);
		int x = Random.Range( 20-Util.Width/2, Util.Width/2-20);
		transform.localPosition = new Vector3( x, y, 0 );
		TweenAlpha ta = GetComponent<TweenAlpha>();
		ta.ResetToBeginning();
		ta.PlayForward();
		while( ta.enabled ) { yield return null; }
		yield return new WaitForSeconds(Random.Range(1f, 2f));
		
		// 随机走动
		int x1 = x + Random.Range(-100, 100);
		// The target is up to about 100 away on each axis and then clamped to the same area; with
		// Util.Width 640, x 280 moved by +90 is clamped to 300.
		x1 = System.Math.Max(-Util.Width/2+20, x1);
		x1 = System.Math.Min(Util.Width/2-20, x1);
		int y1 = y + Random.Range(-100, 100);
		y1 = System.Math.Max(minY, y1);
		y1 = System.Math.Min(maxY, y1);
		TweenPosition tp = GetComponent<TweenPosition>();
		Vector3 now = transform.localPosition;
		Vector3 to = new Vector3(x1, y1, 0);
		tp.from = now;
		tp.to = to;
		// Duration is distance over speed, so walking pace stays constant: 160 units at speed 80
		// takes 2 s.
		tp.duration = Vector3.Distance(now, to) / speed;
		tp.ResetToBeginning();
		tp.PlayForward();
		SetDir(tp.to);
		// Move flips between the two frames until the tween disables itself, and is then stopped
		// so the first frame can be set again.
		StartCoroutine("Move");
		while( tp.enabled ) { yield return null; }
		StopCoroutine("Move");
		sprite.spriteName = this.moveSprites[2*(type - 1)];
		sprite.MakePixelPerfect();
		
		// 开始吃
		if( Eater.eating ) {
			StartCoroutine("Eat");
		}
	}

	IEnumerator Move() {
		while(true) {
			sprite.spriteName = this.moveSprites[2*(type - 1) + 1];
			sprite.MakePixelPerfect();
			yield return new WaitForSeconds(0.1f);
	
			sprite.spriteName = this.moveSprites[2*(type - 1)];
			sprite.MakePixelPerfect();
			yield return new WaitForSeconds(0.1f);
		}
	}

	IEnumerator Eat() {
		Operate.EatFlag( true );
		int i = 0;
		while(i < 10) {
			yield return new WaitForSeconds(Random.Range(1f, 2f));

			// A toy is checked at the start of every round: one is used up, the visit ends through
			// AutoFuck, and yield break leaves the loop at once.
			if (Toy.count > 0)
            {
				Debug.Log("开始自动驱赶");
				Stat.autoFuck ++;
                Toy.count --;
                LastFuck.AutoFuck();
                AutoFuck();
                yield break;
            }

            sprite.spriteName = killSprites[2 * (type - 1)];
			sprite.MakePixelPerfect ();
			yield return new WaitForSeconds(0.5f);
			sprite.spriteName = killSprites[2 * (type - 1) + 1];
			sprite.MakePixelPerfect ();
			yield return new WaitForSeconds(0.5f);

			// 吃，在这里工作
			ulong c = (Factory.Total * (ulong)costs[type - 1])/1000;
			Factory.EatCost += c;
            LastFuck.AddKill((long)c);
            Stat.eats[type - 1] += (long)c;
			HpCtr.Play( transform, (-(long)c));

			yield return new WaitForSeconds(0.5f);
			if (Random.Range(0, 3) == 1)
			{
				StartCoroutine(Say());
			}

			sprite.spriteName = moveSprites[2 * (type - 1)];
			sprite.MakePixelPerfect ();
			yield return new WaitForSeconds(1f);

			TweenPosition tp = GetComponent<TweenPosition>();
			Vector3 now = this.transform.localPosition;
            int x1 = (int)now.x + Random.Range(-100, 100);
            x1 = System.Math.Max(-Util.Width / 2 + 20, x1);
            x1 = System.Math.Min(Util.Width / 2 - 20, x1);
            int y1 = (int)now.y + Random.Range(-100, 100);
			y1 = System.Math.Max(minY, y1);
            y1 = System.Math.Min(maxY, y1);

            // With fewer than 20 pooled people the random walk target is replaced by a point near
            // x = 0.
            if (PersonPool.Count < 20)
            {
                x1 = Random.Range(-30, 30);
                y1 = Random.Range(-75, -110);
            }
			Vector3 to = new Vector3(x1, y1, 0);
			tp.from = now;
			tp.to = to;
			tp.duration = Vector3.Distance(now, to) / speed;
			tp.ResetToBeginning();
			tp.PlayForward();
			SetDir(tp.to);
			StartCoroutine("Move");
			while( tp.enabled ) { yield return null; }
			StopCoroutine("Move");

			sprite.spriteName = this.moveSprites[2*(type - 1)];
			sprite.MakePixelPerfect();

			i ++;
		}
		// After ten rounds with no removal, the sprite fades out without any reward.
		StartCoroutine(Disappear(0));
	}

	/// <summary>
	/// Plays five cycles of the two frames at 0.2 s each; on the fifth, Disappear starts with five
	/// seconds of current production as the reward, so CurrSpeed 12.5 gives 62.
	/// </summary>
	IEnumerator Play() {
		SoundPlay.Fuck();
		Debug.Log("Start Play:" + sprite.enabled);
        Eater.eating = false;
		int i = 0;
		while(i < 5) {
			sprite.spriteName = fuckSprites[2 * (type - 1)];
			sprite.MakePixelPerfect ();
            yield return new WaitForSeconds(0.2f);

            if (i == 4)
            {
                StartCoroutine(Disappear((long)(Factory.CurrSpeed * 5)));
            }

			sprite.spriteName = fuckSprites[2 * (type - 1) + 1];
			sprite.MakePixelPerfect ();
            yield return new WaitForSeconds(0.2f);
			i ++;
		}
	}

	IEnumerator Say() {
		say.text = sayContent[Random.Range(0, sayContent.Length)];
		say.transform.parent.gameObject.SetActive(true);
		yield return new WaitForSeconds(2f);

		say.transform.parent.gameObject.SetActive(false);
	}



	/// <summary>
	/// Facing comes from the sign of the x scale: a target to the right keeps 1, and anything else,
	/// including the same x, mirrors to -1.
	/// </summary>
	void SetDir(Vector3 to) {
		Vector3 n = transform.localPosition;
		if( to.x > n.x ) {
			dir = DIR.右;
			transform.localScale = new Vector3(1, 1, 1);
		}
		else {
			dir = DIR.左;
			transform.localScale = new Vector3(-1, 1, 1);
		}
	}
}
