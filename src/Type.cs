/// <summary>
/// Limit indexes of Factory.IsLimit: EMILY covers levels 9 and up.
/// </summary>
public class Type
{
	public const int EMILY = 1;
}
