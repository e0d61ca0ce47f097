/// <summary>
/// The two currencies: sons and coins. 可用经验 and 金币 are other names for the same two.
/// </summary>
public enum CostType
{
	Son,
	Coin,
	可用经验 = Son,
	金币 = Coin
}
