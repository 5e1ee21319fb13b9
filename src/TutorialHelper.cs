public static class TutorialHelper
{
	const string SP_STAGE_KEY = "TutorialSPStage_";
	const string SP_VIEWED_KEY = "TutorialSPViewed";
	const string SP_SKIP_KEY = "TutorialSPSkip";
	const string MP_STAGE_KEY = "TutorialMPStage_";
	const string MP_VIEWED_KEY = "TutorialMPViewed";
	const string MP_SKIP_KEY = "TutorialMPSkip";

	static bool GetFlag(string a_Key)
	{
		return SecurePlayerPrefsiCloud.GetInt(a_Key, 0, false) == 1;
	}

	static void SetFlag(string a_Key, bool a_Value)
	{
		SecurePlayerPrefsiCloud.SetInt(a_Key, a_Value ? 1 : 0);
	}

	public static void SetSinglePlayerTutorialViewedStage(int a_Stage, bool a_Viewed)
	{
		SetFlag(SP_STAGE_KEY + a_Stage, a_Viewed);
	}

	public static bool SinglePlayerTutorialHasBeenViewed
	{
		get { return GetFlag(SP_VIEWED_KEY); }
		set { SetFlag(SP_VIEWED_KEY, value); }
	}

	public static bool SkipSinglePlayerTutorial
	{
		get { return GetFlag(SP_SKIP_KEY); }
		set { SetFlag(SP_SKIP_KEY, value); }
	}

	public static bool GetMultiPlayerTutorialViewedStage(int a_Stage)
	{
		return GetFlag(MP_STAGE_KEY + a_Stage);
	}

	public static void SetMultiPlayerTutorialViewedStage(int a_Stage, bool a_Viewed)
	{
		SetFlag(MP_STAGE_KEY + a_Stage, a_Viewed);
	}

	public static bool MultiPlayerTutorialHasBeenViewed
	{
		get { return GetFlag(MP_VIEWED_KEY); }
		set { SetFlag(MP_VIEWED_KEY, value); }
	}

	public static bool SkipMultiPlayerTutorial
	{
		get { return GetFlag(MP_SKIP_KEY); }
		set { SetFlag(MP_SKIP_KEY, value); }
	}
}
