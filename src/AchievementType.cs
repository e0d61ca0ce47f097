/// <summary>
/// Achievement kinds; type T holds the ids T*100+1, T*100+2, ...
/// </summary>
public enum AchievementType
{
	Product = 1,
	Son,
	HitCount,
	Building,
	Item,
	Kill,
	MoveMoutain,
	OneFinger,
	Lucky,
	SpeedSKing,
	Excavate,
	Friend
}
