using UnityEngine;

/// <summary>
/// 每个成就类型
/// </summary>
public class AchievementInfo : MonoBehaviour
{
	/// <summary>
	/// Key for grouping in Achievement.allAch.
	/// </summary>
	public AchievementType type;
	/// <summary>
	/// 成就id
	/// </summary>
	public int id;
	/// <summary>
	/// 成就名称
	/// </summary>
	public string name;
	/// <summary>
	/// 成就描述
	/// </summary>
	public string desc;
	/// <summary>
	/// 达成值，如20，100
	/// </summary>
	public double value;
	/// <summary>
	/// 奖励的金币数量
	/// </summary>
	public int gold;
	/// <summary>
	/// 分享时的描述
	/// </summary>
	public string shareDesc;
	/// <summary>
	/// 是否已经被分享过
	/// </summary>
	public bool isShared;

	/// <summary>
	/// Overwritten from PlayerPrefs on every AchievementCtr.Redraw.
	/// </summary>
	public bool isGetReward;
}
