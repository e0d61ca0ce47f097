/// <summary>
/// Counters of the player's actions for the achievements and the tutorial.
/// </summary>
public class Stat
{
	public static int clickTimes = 0;
	public static int manulFuck = 0;
	public static int autoFuck = 0;
	public static int eatTimes = 0;
	/// <summary>
	/// Sons eaten, one entry per pest type (1 to 5).
	/// </summary>
	public static long[] eats = new long[5];
	public static long maxPeople = 0;

	/// <summary>
	/// Pests driven off, by hand and by toy.
	/// </summary>
	public static int GetFuckCount()
	{
		return manulFuck + autoFuck;
	}
}
