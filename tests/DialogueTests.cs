using UnityEngine;
using Xunit;

public class DialogueTests : System.IDisposable
{
	public DialogueTests()
	{
		EngineHost.Reset();
		EngineHost.Quiet = true;
		AdventureFrameworkHelper.m_IsShowingDialogue = false;
		// Reset drops the objects without OnDestroy: forget their language listeners.
		typeof(I18nManager).GetField("ReloadStrings", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		I18nManager.Instance.SetLanguage(new I18nLanguage("English", "en"));
		DialogueScenes.Register();
		GameplayScenes.Register();
	}

	// Leave no dialogue lock, open vote or other language to the tests that follow.
	public void Dispose()
	{
		AdventureFrameworkHelper.m_IsShowingDialogue = false;
		VoteTaker.m_Done = true;
		I18nManager.Instance.SetLanguage(new I18nLanguage("English", "en"));
	}

	static GameObject Find(string a_Path)
	{
		GameObject go = EngineHost.Find(a_Path);
		Assert.NotNull(go);
		return go;
	}

	static string Label(string a_Path)
	{
		return Find(a_Path).GetComponent<UILabel>().text;
	}

	static adv_DialogueSpeech Speech(adv_DialogueTree a_Tree, string a_Text, int a_Next)
	{
		adv_DialogueSpeech.TextAndAudio line = new adv_DialogueSpeech.TextAndAudio();
		line.m_TextI18nTag = a_Text;
		adv_DialogueSpeech speech = new adv_DialogueSpeech();
		speech.Initialise("#Self", new adv_DialogueSpeech.TextAndAudio[] { line }, a_Tree);
		speech.SetNext(a_Next);
		a_Tree.AddNode(speech);
		return speech;
	}

	static adv_DialogueTree Tree(string a_CharacterID)
	{
		GameObject go = new GameObject(a_CharacterID);
		go.AddComponent<adv_NonPlayerCharacter>().m_CharacterID = a_CharacterID;
		return go.AddComponent<adv_DialogueTree>();
	}

	[Fact]
	public void D1_TalkToACharacter()
	{
		DialogueScenes.AddManagers();
		EngineHost.LoadScene(Constants.SCENE_PROTOTYPE);
		EngineHost.Step();
		adv_DialogueManager manager = adv_DialogueManager.m_DialogueManager;

		EngineHost.Click(Find("TalkButton"));
		Assert.True(manager.m_InDialogue && AdventureFrameworkHelper.m_IsShowingDialogue);
		Assert.True(Find("SpeechBox").activeSelf);
		Assert.Equal("Halt! Who goes there?", Label("SpeechBox/Text"));
		Assert.Equal("Knight", Label("SpeechBox/Name"));
		Assert.Equal("GuardPortrait", Find("SpeechBox/Portrait").GetComponent<UITexture>().mainTexture.name);
		Assert.Equal("guard_halt", manager.m_VoiceSource.clip.name);
		Assert.Equal("Continue", Label("ContinueButton/Label"));

		EngineHost.Click(Find("ContinueButton"));
		Assert.Equal("The road to the castle is closed.", Label("SpeechBox/Text"));
		Assert.Equal("guard_closed", manager.m_VoiceSource.clip.name);
		EngineHost.Click(Find("ContinueButton"));
		Assert.Equal("A friend.", Label("SpeechBox/Text"));
		Assert.Equal("Player", Label("SpeechBox/Name"));
		EngineHost.Click(Find("ContinueButton"));
		Assert.Equal("Close", Label("ContinueButton/Label"));

		EngineHost.Click(Find("ContinueButton"));
		Assert.False(manager.m_InDialogue || AdventureFrameworkHelper.m_IsShowingDialogue);
		Assert.False(Find("SpeechBox").activeSelf);
		Assert.Equal(1, manager.GetCharSpeakCount("Guard"));

		// The second talk takes the data check's other branch.
		EngineHost.Click(Find("TalkButton"));
		EngineHost.Click(Find("TalkButton"));
		EngineHost.Click(Find("TalkButton"));
		Assert.Equal("Me again.", Label("SpeechBox/Text"));
	}

	[Fact]
	public void D2_BranchActCallAndRandomPick()
	{
		DialogueScenes.AddManagers();
		EngineHost.LoadScene(Constants.SCENE_PROTOTYPE);
		EngineHost.Step();
		adv_DialogueManager manager = adv_DialogueManager.m_DialogueManager;
		int objectives = 0;
		adv_DialogueCallbackManager.m_DlgCallbackManager.AddWatch("GuardGate", (a_Count, a_Flag) => objectives += a_Count);

		EngineHost.Click(Find("TalkButton"));
		for (int i = 0; i < 3; i++)
			EngineHost.Click(Find("ContinueButton"));
		Assert.Equal(1, objectives);
		Assert.Contains(manager.m_CurrentText, new string[] { "Before you pass: who should march on the castle next?", "Tell the king whom you would rather face next." });
		Assert.False(Find("VotePanel").activeSelf);
		EngineHost.Click(Find("ContinueButton"));
		Assert.False(manager.m_InDialogue);
		Assert.True(Find("VotePanel").activeSelf);
		Assert.False(VoteTaker.m_Done);
	}

	[Fact]
	public void D3_DialogueExport()
	{
		DialogueScenes.AddManagers();
		string xml = DialogueScenes.BuildGuard().m_DialogueTree.ToXML();
		Assert.StartsWith("<dialogue name = \"Guard\">\n\t<node type = \"speech\">\n\t\t<actor>#Self</actor>\n\t\t<speeches count = \"2\">", xml);
		Assert.Contains("\t\t<operator>GREATER_THAN</operator>\n\t\t<valuetype>INT</valuetype>\n\t\t<value>0</value>\n\t\t<truechild>2</truechild>\n\t\t<falsechild>3</falsechild>", xml);
		Assert.Contains("<node type = \"action\">\n\t\t<interface>DIALOGUE</interface>\n\t\t<function>Send Objective</function>\n\t\t<actions count = \"1\">\n\t\t\t<action>GuardGate</action>\n\t\t</actions>\n\t\t<next>5</next>", xml);
		Assert.EndsWith("</dialogue>\n", xml);
	}

	[Fact]
	public void D4_DialogueLocksPauseAndMenu_VotePanel()
	{
		DialogueScenes.AddManagers();
		EngineHost.LoadScene(Constants.SCENE_PROTOTYPE);
		EngineHost.RunFrames(2);
		UInGUI gui = (UInGUI)Object.FindObjectOfType(typeof(UInGUI));
		EngineHost.Click(Find("SpawnButton"));
		EngineHost.Step();

		EngineHost.Click(Find("TalkButton"));
		EngineHost.Click(Find("HUD/PauseButton"));
		EngineHost.Click(Find("HUD/InGameMenuButton"));
		EngineHost.SendApplicationPause(true);
		Assert.False(gui.IsGamePaused || gui.IsMenuOpen);

		// The talk ends on the vote over the paused game; voting hides it and unpauses.
		while (adv_DialogueManager.m_DialogueManager.m_InDialogue)
			EngineHost.Click(Find("ContinueButton"));
		Assert.True(gui.IsGamePaused);
		EngineHost.Step();
		bool completed = false;
		VoteTaker.OnVoteComplete += () => completed = true;
		EngineHost.Click(Find("VoteVikings"));
		Assert.True(completed && VoteTaker.m_Done && !gui.IsGamePaused);
		Assert.False(Find("VotePanel").activeSelf);
		Assert.Contains(EngineHost.Log, l => l.Contains("Voted_Vikings"));
	}

	[Fact]
	public void D5_DialogueBoxVoiceDatabaseAndCallbacks()
	{
		adv_DialogueManager manager = DialogueScenes.AddManagers();
		UIDialogueBoxOptimised box = Find("SpeechBox").GetComponent<UIDialogueBoxOptimised>();
		box.UpdateDialogueBoxLayout();
		Assert.Equal(new Vector3(-300, 0, 0), box.m_LeftBorder.transform.localPosition);
		Assert.Equal(new Vector3(112, 16, 1), box.m_LeftBorder.transform.localScale);
		Assert.Equal(new Vector3(308, -88, 0), box.m_BottomRightCorner.transform.localPosition);
		Assert.Equal(new Vector3(600, 160, 1), box.m_BoxBackground.transform.localScale);

		adv_NonPlayerCharacter guard = DialogueScenes.BuildGuard();
		adv_DialogueAudioDatabase shared = new GameObject("Narrator").AddComponent<adv_DialogueAudioDatabase>();
		shared.m_SoundLibrary = new AudioInfo[0];
		shared.m_SharedAudio = true;
		shared.m_SharedAudioDB = guard.GetComponent<adv_DialogueAudioDatabase>();
		EngineHost.Step();
		Assert.Equal("guard_closed", shared.GetSound("guard_closed").name);
		Assert.Null(shared.GetSound("guard_unknown"));

		int delivered = 0;
		adv_DialogueCallbackManager.m_DlgCallbackManager.AddWatch("GuardGate", (a_Count, a_Flag) => delivered += a_Count);
		guard.Talk();
		while (manager.m_InDialogue)
			guard.Talk();
		Assert.Equal(1, delivered);
		bool interacted = false;
		adv_InteractCallbackManager.m_InteractManager.AddWatch("Lever", (a_Count, a_Flag) => interacted = !a_Flag);
		adv_InteractCallbackManager.m_InteractManager.Interacted("Lever");
		Assert.True(interacted);
	}

	[Fact]
	public void D6_TranslateText()
	{
		EngineHost.LoadScene(Constants.SCENE_PROTOTYPE);
		EngineHost.Step();
		I18nUILabelPrefixSuffix level = Find("LevelLabel").GetComponent<I18nUILabelPrefixSuffix>();
		level.IntValue = 3;
		Assert.Equal("Level 3", Label("LevelLabel"));
		Assert.Equal("Graphics quality can be changed in the options.", Label("TipLabel"));

		I18nManager.Instance.SetLanguage(new I18nLanguage("Korean", "ko"));
		I18nManager.ReloadStringsEvent();
		Assert.Equal("레벨 3", Label("LevelLabel"));
		Assert.Equal("그래픽 품질은 옵션에서 바꿀 수 있습니다.", Label("TipLabel"));
		Assert.Equal(1, Find("TipLabel").GetComponent<UILabel>().characterSpacing);
		Assert.Equal("예", I18nManager.GetTranslatedString("Yes"));

		// A key the code builds from a name: the hotseat board's phase.
		SceneBuilders.RegisterAll();
		GameLevelAsyncManager.LoadIntoHotseatAsyncGame(1, 2);
		Assert.True(EngineHost.RunUntil(() => EngineHost.Find("CurrentPhase") != null, 900));
		EngineHost.RunFrames(5);
		Assert.Equal("행동 보기 준비", Label("CurrentPhase"));
	}

	[Fact]
	public void D7_ChangeLanguage()
	{
		bool dismissed = false;
		LanguageSelectionPopupFirstRun.OnLanguagePopupDismissed += () => dismissed = true;
		SceneBuilders.RegisterAll();
		EngineHost.LoadScene(Constants.SCENE_PRE_MAIN_MENU);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == Constants.SCENE_MAIN_MENU, 100));
		Assert.True(Find("LanguagePopupRoot").activeSelf);
		Assert.Equal(1.0f, Find("LanguagePopupRoot/FlagEnglish").GetComponent<UISprite>().alpha);

		EngineHost.Click(Find("LanguagePopupRoot/FlagJapanese"));
		Assert.Equal("ja", I18nManager.StaticLanguage.m_Locale);
		Assert.Equal("ja", PlayerPrefs.GetString("I18nLocale"));
		Assert.Equal(0.25f, Find("LanguagePopupRoot/FlagEnglish").GetComponent<UISprite>().alpha);
		Assert.Equal("JapaneseFont", Find("MainFont").GetComponent<UIFont>().replacement.name);
		Assert.Equal("レベル", Label("LevelLabel"));
		Assert.True(dismissed);
		Assert.False(Find("LanguagePopupRoot").activeSelf);

		// After the first run the popup stays hidden and the settings screen holds the flags.
		EngineHost.LoadScene(Constants.SCENE_MAIN_MENU);
		EngineHost.Step();
		Assert.False(Find("LanguagePopupRoot").activeSelf);
		Assert.Equal("JapaneseFont", Find("MainFont").GetComponent<UIFont>().replacement.name);
		EngineHost.Click(Find("SettingsButton"));
		Assert.Equal(1.0f, Find("SettingsPanel/FlagJapanese").GetComponent<UISprite>().alpha);
		EngineHost.Click(Find("SettingsPanel/FlagKorean"));
		Assert.Equal("ko", PlayerPrefs.GetString("I18nLocale"));
		Assert.Equal(1.0f, Find("SettingsPanel/FlagKorean").GetComponent<UISprite>().alpha);
		Assert.Equal(0.25f, Find("SettingsPanel/FlagJapanese").GetComponent<UISprite>().alpha);
		Assert.Equal("KoreanFont", Find("MainFont").GetComponent<UIFont>().replacement.name);
		Assert.Equal("레벨", Label("LevelLabel"));
	}

	// The data check compares the interface's answer (the speak count, 5) with its value by its operator.
	[Theory]
	[InlineData("EQUAL", "INT", "5", true)]
	[InlineData("NOT_EQUAL", "INT", "5", false)]
	[InlineData("GREATER_THAN", "INT", "4", true)]
	[InlineData("GREATER_EQUAL", "INT", "6", false)]
	[InlineData("LESS_THAN", "INT", "6", true)]
	[InlineData("LESS_EQUAL", "INT", "4", false)]
	[InlineData("NO_SUCH_OPERATOR", "INT", "5", true)]
	[InlineData("EQUAL", "BOOL", "false", true)]
	public void DataCheckOperators(string a_Operator, string a_Type, string a_Value, bool a_Expected)
	{
		adv_DialogueManager manager = DialogueScenes.AddManagers();
		adv_DialogueTree tree = Tree("Sage");
		adv_DialogueDataCheck check = new adv_DialogueDataCheck();
		check.Initialise("DIALOGUE", false, "Get Speak Count", "Sage", a_Operator, a_Type, a_Value, 1, 2, tree);
		tree.AddNode(check);
		Speech(tree, "True", -1);
		Speech(tree, "False", -1);
		manager.SetSpeakCount("Sage,5");
		manager.StartDialogue(tree);
		Assert.Equal(a_Expected ? "True" : "False", manager.m_CurrentText);
	}

	[Fact]
	public void SwitchDialogueStartsTheNamedTreeOrGoesOn()
	{
		adv_DialogueManager manager = DialogueScenes.AddManagers();
		adv_DialogueTree tree = Tree("Sage");
		adv_DialogueAction toMissing = new adv_DialogueAction();
		toMissing.Initialise("DIALOGUE", "Switch Dialogue", new string[] { "NoSuchTree" }, tree);
		toMissing.SetNext(1);
		tree.AddNode(toMissing);
		adv_DialogueAction toOther = new adv_DialogueAction();
		toOther.Initialise("DIALOGUE", "Switch Dialogue", new string[] { "Hermit" }, tree);
		tree.AddNode(toOther);
		Speech(Tree("Hermit"), "Go away.", -1);

		manager.StartDialogue(tree);
		Assert.Equal("Go away.", manager.m_CurrentText);
		manager.Continue();
		Assert.False(manager.m_InDialogue || AdventureFrameworkHelper.m_IsShowingDialogue);
		Assert.Equal(1, manager.GetCharSpeakCount("Hermit"));
	}

	[Fact]
	public void TranslationFallsBackToEnglishThenToTheKey()
	{
		I18nManager.Instance.SetLanguage(new I18nLanguage("Japanese", "ja"));
		Assert.Equal("はい", I18nManager.GetTranslatedString("Yes"));
		Assert.Equal("", I18nManager.GetTranslatedString("Time.MinutesAgoPrefix"));
		Assert.Equal("Halt!", I18nManager.GetTranslatedString("Halt!"));
		Assert.Equal("", I18nManager.GetTranslatedString((string)null));
		Assert.Equal("", I18nManager.GetTranslatedString(I18nManager.GetI18nTag(null)));

		I18nManager.Instance.SetLanguage(new I18nLanguage("French", "fr"));
		Assert.Equal("Yes", I18nManager.GetTranslatedString("Yes"));
		Assert.Equal("MAX", I18nManager.GetTranslatedString("Max", TextCase.UpperCase));
		Assert.Equal("turns", I18nManager.GetTranslatedString("Turns", TextCase.LowerCase));
		Assert.Equal("Barracks Capacity", I18nManager.GetTranslatedString("Multiplayer.BarracksCapacity", TextCase.CamelCase));
	}

	[Fact]
	public void SavedLanguageIsTakenAtStartElseTheDeviceLanguage()
	{
		System.Reflection.FieldInfo instance = typeof(I18nManager).GetField("m_Instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		I18nManager.Instance.SetLanguage(new I18nLanguage("Korean", "ko"));
		instance.SetValue(null, null);
		Assert.Equal("Korean (ko)", I18nManager.StaticLanguage.ToString());

		PlayerPrefs.DeleteAll();
		instance.SetValue(null, null);
		Assert.Equal("English (en)", I18nManager.StaticLanguage.ToString());
	}
}
