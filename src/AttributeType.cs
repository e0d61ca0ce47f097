/// <summary>
/// Attributes whose change Factory reports to its listeners.
/// </summary>
public enum AttributeType
{
	Coin
}
