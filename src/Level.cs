using UnityEngine;

/// <summary>
/// Stores a building's owned amount in PlayerPrefs under level_{index}_amount, reads its name and
/// description from the CSV building row at index - 1, and registers itself in Factory.levels in
/// Awake.
/// </summary>
public class Level : MonoBehaviour {
	public int amount;
	public int index = 1;
	public double cost;
	public string itemName = string.Empty;
	public string background;
	public string itemSprite = string.Empty;
	public float speed = 0.1f;
	public string desc = string.Empty;

	public double Speed{
		get{
			if(!Factory.levelAdds.ContainsKey(index)){
				Debug.LogWarning("不存在level:" + index);
				return 0;
			}
			// Returns 0 with a warning when Factory has no multiplier for this index.
			return amount * speed * Factory.levelAdds[index] * Factory.GlobalAdd;
		}
	}

	public long Cost{
		get{
			// The price grows 15% per owned unit: with cost 100 and amount 2, the result is 1.15²
			// × 100, about 132.
			return (long)(Mathf.Pow(1.15f, amount) * (long)cost);
		}
	}

	void Awake(){
		Restore();
		Factory.levels[index] = this;
	}

	public void Save(){
		PlayerPrefs.SetInt(Key + "_amount", amount);
	}

	public void Restore(){
		amount = PlayerPrefs.GetInt(Key + "_amount", 0);

		itemName = CSVLoad.instance.building[index - 1]["item_name"];
		desc = CSVLoad.instance.building[index - 1]["desc"];
	}

	string Key{
		get{
			return string.Format("level_{0}", index);
		}
	}
}
