/*
 * Holds the fixed per-type bomb data: sprites, speed, hit points, damage, spawn weight and
 * collision size, all in parallel arrays indexed by type 0 to 5. New picks a type at random by
 * weight. Which types can be picked grows with the passed mountains recorded in Factory.mountains.
 * Each accessor checks the type against BOMB_MAX and returns a fallback value for an out-of-range
 * type.
 */
using UnityEngine;

public class BombType {
    /// <summary>
    /// Number of rows every parallel table must hold, and the exclusive upper bound that each
    /// accessor checks.
    /// </summary>
    public const int BOMB_MAX = 6;
    private static string[] _IdleSprite = {
        "90001_1",	//攻城车
        "90002_1",  //大炮
        "90003_1",  //太阳射手
        "90004_1",	//光头弓箭手
        "90005_1",	//炸弹人
        "90006_1"	//机器人
    };
    /// <summary>
    /// Each entry lists the frames that Bomb.Move cycles through; every entry currently has a
    /// single frame.
    /// </summary>
    private static string[][] _MoveSprite = {
        new string[] { "90001_1" },
        new string[] { "90002_1" },
        new string[] { "90003_1"},	//不动
        new string[] { "90004_1"}, //不动
        new string[] { "90005_1"},
        new string[] { "90006_1"}
    };
    private static string[] _DieSprite = {
        "90001_4",	
        "90002_4",	
        "90003_5",	//光环消失
        "90004_4", 
        "90005_5",  //炸开不带烟雾
        "90006_5"
    };
    private static float[] _Speed = { 
        50f,
        120f,
        70f,
        90f,
        50f,
        150f
    };
    private static float[] _HP = {
        1f, 	
        1f, 	
        4f, 
        6f,
        16f,
        8f
    };
    
    private static float[] _Hurt = {
        1f,
        5f,
        3f,
        10f,
        25f,
        100f
    };
    
    /// <summary>
    /// Spawn weights; only the first max entries chosen in New take part in the draw.
    /// </summary>
    private static int[] _weight = { 60, 30, 20, 20, 10, 5 };
    
    private static Vector2[] _Collision = {
        new Vector2(20f, 20f),
        new Vector2(10f, 10f),
        new Vector2(20f, 20f),
        new Vector2(20f, 80f),
        new Vector2(30f, 30f),
        new Vector2(15f, 15f)
    };
    
    public int type;
    /// <summary>
    /// Starts as type 0's box, matching the default value 0 of type.
    /// </summary>
    public Vector2 collision = _Collision[0];
	
    /// <summary>
    /// The number of types that can be picked, max, starts at 3 and gains one for each of mountains
    /// 2, 3 and 4 that is present and passed, so 3 to 6 types. With max 3 the weights sum to 110,
    /// and Random.Range(0, 110) returns 0 to 109: 0 to 59 gives type 0, 60 to 89 gives type 1, and
    /// 90 to 109 gives type 2.
    /// </summary>
    public static BombType New() {
        BombType bt = new BombType();
        
        int max = 3;
        // ContainsKey is checked first so a mountain that isn't recorded is treated as not passed
        // instead of throwing.
        if(Factory.mountains.ContainsKey(2) && Factory.mountains[2].passed) {
            max++;
        }
        if(Factory.mountains.ContainsKey(3) && Factory.mountains[3].passed) {
            max++;
        }
        if(Factory.mountains.ContainsKey(4) && Factory.mountains[4].passed) {
            max++;
        }
        
        int weightTotal = 0;
        for(int i = 0; i < max && i < _weight.Length; i++) {
            weightTotal += _weight[i];
        }
        
        int randBomb = UnityEngine.Random.Range(0, weightTotal);
        // Stays 0 if no running total exceeds the roll, which cannot happen because the roll is
        // always below the full total.
        int r = 0;
        weightTotal = 0;
        // Walks the cumulative weights again and takes the first type whose running total is
        // greater than the roll.
        for(int i = 0; i < max && i < _weight.Length; i++) {
            weightTotal += _weight[i];
            if(randBomb < weightTotal) {
                r = i;
                break;
            }
        }
        bt.type = r;
        bt.collision = _Collision[r];
        return bt;
    }
	
    /// <summary>
    /// An out-of-range type gives an empty sprite name; the other accessors fall back to null
    /// frames, speed 0, and 1 for hit points and damage.
    /// </summary>
    public string IdleSprite() {
        if(type >= 0 && type < BOMB_MAX) {
            return _IdleSprite[type];
        } else {
            return string.Empty;
        }
    }
	
    public string[] MoveSprites() {
        if(type >= 0 && type < BOMB_MAX) {
            return _MoveSprite[type];
        } else {
            return null;
        }
    }
	
    public string DieSprite() {
        if(type >= 0 && type < BOMB_MAX) {
            return _DieSprite[type];
        } else {
            return string.Empty;
        }
    }
	
    public float Speed() {
        if(type >= 0 && type < BOMB_MAX) {
            return _Speed[type];
        } else {
            return 0;
        }
    }
	
    public float HP() {
        if(type >= 0 && type < BOMB_MAX) {
            return _HP[type];
        } else {
            return 1;
        }
    }

    public float Hurt() {
        if(type >= 0 && type < BOMB_MAX) {
            return _Hurt[type];
        } else {
            return 1;
        }
    }
}
