public static class CurrencyType
{
	public const int GOLD = 0;
}
