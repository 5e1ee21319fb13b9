// Replacement for the tower-defence toolkit's ResourceManager: the player's resources (0 gold, 1 mana shards).
public static class ResourceManager
{
	private static int[] s_Resources = new int[2];

	public static void Init(int[] startValues)
	{
		s_Resources = new int[2];
		for (int i = 0; startValues != null && i < startValues.Length && i < s_Resources.Length; i++)
			s_Resources[i] = startValues[i];
	}

	public static int GetResourceVal(int id = 0)
	{
		return id >= 0 && id < s_Resources.Length ? s_Resources[id] : 0;
	}

	public static int[] GetAllResourceVal()
	{
		return (int[])s_Resources.Clone();
	}

	public static bool HasSufficientResource(int[] cost)
	{
		for (int i = 0; cost != null && i < cost.Length && i < s_Resources.Length; i++)
		{
			if (s_Resources[i] < cost[i])
				return false;
		}
		return true;
	}

	public static void Add(int id, int amount)
	{
		if (id >= 0 && id < s_Resources.Length)
			s_Resources[id] += amount;
	}
}
