/// <summary>
/// 移山技能的种类
/// </summary>
public enum SKILL_TYPE
{
	神之左手,
	挖掘精修,
	金伙金伙,
	绝对零度,
	幸运之吻,
	智商压制
}
