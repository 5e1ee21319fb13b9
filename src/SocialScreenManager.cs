/// <summary>
/// Social sharing set-up shared by the score screens: Twitter is initialised with the game's
/// consumer key once, before the first share.
/// </summary>
public static class SocialScreenManager
{
	private static bool m_TwitterInitialised = false;

	public static void InitialiseTwitter()
	{
		if (!m_TwitterInitialised)
		{
			m_TwitterInitialised = true;
			TwitterAndroid.init(Constants.TWITTER_CONSUMER_KEY, Constants.TWITTER_CONSUMER_SECRET);
		}
	}
}
