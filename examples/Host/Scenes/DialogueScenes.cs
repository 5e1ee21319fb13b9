// The dialogue and localisation parts: the persistent dialogue managers with their speech box, a
// level with a character whose dialogue tree is built in code (scene "Prototype 2"), and the language choice.
using UnityEngine;
using static SceneParts;

public static class DialogueScenes
{
	public static void Register()
	{
		EngineHost.RegisterScene(Constants.SCENE_PROTOTYPE, BuildPrototype);
	}

	static Texture2D Art(string a_Name)
	{
		Texture2D texture = new Texture2D(64, 64);
		texture.name = a_Name;
		return texture;
	}

	// A level with a character to talk to, the vote panel his talk ends on, and the language choice.
	// The dialogue managers come from the pre-main-menu scene (AddManagers).
	public static void BuildPrototype()
	{
		GameplayScenes.BuildLevel();
		adv_NonPlayerCharacter guard = BuildGuard();
		GameObject root = Obj("UI Root", null);
		Button("TalkButton", root, guard.gameObject, "Talk");
		AddVotePanel(root);
		AddLanguageSelection(root);
	}

	// The main menu's way to the prototype scene: the game's own level-loading button.
	public static void AddPrototypeButton(GameObject a_Parent)
	{
		Obj("PrototypeButton", a_Parent).AddComponent<UIButtonLoadLevel>().m_LevelToLoad = Constants.SCENE_PROTOTYPE;
	}

	// The character, dialogue and callback managers with the speech box, made once and kept across
	// loads, as the pre-main-menu scene holds them.
	public static adv_DialogueManager AddManagers()
	{
		if (adv_DialogueManager.m_DialogueManager != null)
			return adv_DialogueManager.m_DialogueManager;
		GameObject root = Obj("DialogueManagers", null);
		root.SetActive(false);
		adv_CharacterManager characters = root.AddComponent<adv_CharacterManager>();
		characters.m_PlayerData = new adv_CharacterData("Player", "Player", "PlayerPortrait", true);
		characters.m_Characters = new adv_CharacterData[] { new adv_CharacterData("Guard", "Knight", "GuardPortrait", true) };
		characters.m_Portraits = new Texture[] { Art("GuardPortrait"), Art("PlayerPortrait") };
		root.AddComponent<adv_DialogueCallbackManager>();
		root.AddComponent<adv_InteractCallbackManager>();
		adv_DialogueManager manager = root.AddComponent<adv_DialogueManager>();
		manager.m_VoiceSource = root.AddComponent<AudioSource>();

		GameObject box = Obj("SpeechBox", root);
		UIDialogueBoxOptimised frame = box.AddComponent<UIDialogueBoxOptimised>();
		frame.m_LeftBorder = Add<UITiledSprite>("LeftBorder", box);
		frame.m_RightBorder = Add<UITiledSprite>("RightBorder", box);
		frame.m_TopBorder = Add<UITiledSprite>("TopBorder", box);
		frame.m_BottomBorder = Add<UITiledSprite>("BottomBorder", box);
		frame.m_BottomBorder.mainTexture = Art("DialogueBorder");
		frame.m_BottomBorder.outerUV = new Rect(0f, 0f, 0.5f, 0.25f);
		frame.m_TopLeftCorner = Add<UISprite>("TopLeftCorner", box);
		frame.m_TopRightCorner = Add<UISprite>("TopRightCorner", box);
		frame.m_BottomRightCorner = Add<UISprite>("BottomRightCorner", box);
		frame.m_BottomLeftCorner = Add<UISprite>("BottomLeftCorner", box);
		frame.m_BoxBackground = Add<UISprite>("Background", box);
		frame.m_DialogueBoxScale = new Vector2(600, 160);
		frame.m_CornerOffset = 8;
		manager.m_SpeechRoot = box;
		manager.m_NameLabel = Add<UILabel>("Name", box);
		manager.m_TextLabel = Add<UILabel>("Text", box);
		manager.m_Portrait = Add<UITexture>("Portrait", box);
		manager.m_ButtonLabel = Add<UILabel>("Label", Button("ContinueButton", box, root, "Continue"));
		root.SetActive(true);
		return manager;
	}

	static adv_DialogueSpeech.TextAndAudio Line(string a_Text, string a_Audio)
	{
		adv_DialogueSpeech.TextAndAudio line = new adv_DialogueSpeech.TextAndAudio();
		line.m_TextI18nTag = a_Text;
		line.m_AudioText = a_Audio;
		return line;
	}

	static adv_DialogueSpeech Speech(adv_DialogueTree a_Tree, string a_Speaker, int a_Next, params adv_DialogueSpeech.TextAndAudio[] a_Lines)
	{
		adv_DialogueSpeech speech = new adv_DialogueSpeech();
		speech.Initialise(a_Speaker, a_Lines, a_Tree);
		speech.SetNext(a_Next);
		a_Tree.AddNode(speech);
		return speech;
	}

	// A gate guard. His lines are tags the string table does not hold, so they show as written.
	// 0 speech -> 1 data check "met before?" -> 2 or 3 the player's reply -> 4 objective action
	// -> 5 random choice of 6 or 7, the guard's last word -> 8 local call: the vote panel's ShowVote -> end.
	public static adv_NonPlayerCharacter BuildGuard()
	{
		GameObject go = Obj("Guard", null);
		adv_NonPlayerCharacter guard = go.AddComponent<adv_NonPlayerCharacter>();
		guard.m_CharacterID = "Guard";
		adv_DialogueTree tree = go.AddComponent<adv_DialogueTree>();
		guard.m_DialogueTree = tree;
		tree.m_Owner = guard;
		adv_DialogueAudioDatabase voices = go.AddComponent<adv_DialogueAudioDatabase>();
		voices.m_CharTag = "Guard";
		voices.m_SoundLibrary = new AudioInfo[]
		{
			new AudioInfo { m_CharTag = "Guard", m_Filename = "guard_halt" },
			new AudioInfo { m_CharTag = "Guard", m_Filename = "guard_closed" },
		};

		Speech(tree, "#Self", 1, Line("Halt! Who goes there?", "guard_halt"), Line("The road to the castle is closed.", "guard_closed"));
		adv_DialogueDataCheck metBefore = new adv_DialogueDataCheck();
		metBefore.Initialise("DIALOGUE", false, "Get Speak Count", "", "GREATER_THAN", "INT", "0", 2, 3, tree);
		tree.AddNode(metBefore);
		Speech(tree, "#Player", 4, Line("Me again.", null));
		Speech(tree, "#Player", 4, Line("A friend.", null));
		adv_DialogueAction objective = new adv_DialogueAction();
		objective.Initialise("DIALOGUE", "Send Objective", new string[] { "GuardGate" }, tree);
		objective.SetNext(5);
		tree.AddNode(objective);
		adv_DialogueRandomChoice lastWord = new adv_DialogueRandomChoice();
		lastWord.Initialise(6, 7, tree);
		tree.AddNode(lastWord);
		Speech(tree, "#Self", 8, Line("Before you pass: who should march on the castle next?", null));
		Speech(tree, "#Self", 8, Line("Tell the king whom you would rather face next.", null));
		adv_DialogueLocalCall vote = new adv_DialogueLocalCall();
		vote.Initialise("VoteTaker", false, "ShowVote", "", tree);
		vote.SetNext(-1);
		tree.AddNode(vote);
		return guard;
	}

	static ChangeLanguageButton Flag(string a_Name, GameObject a_Parent, LanguageSelectionPopupFirstRun a_Popup, string a_Language, string a_Locale)
	{
		GameObject go = Button(a_Name, a_Parent, null, null);
		go.SetActive(false);
		ChangeLanguageButton flag = go.AddComponent<ChangeLanguageButton>();
		flag.m_Language = new I18nLanguage(a_Language, a_Locale);
		flag.m_FlagSprite = go.AddComponent<UISprite>();
		flag.m_LanguagePopupFirstRun = a_Popup;
		go.SetActive(true);
		return flag;
	}

	// A flag for each language of the string table: in the first-run popup, and in the settings screen (no popup).
	public static void AddFlags(GameObject a_Parent, LanguageSelectionPopupFirstRun a_Popup)
	{
		Flag("FlagEnglish", a_Parent, a_Popup, "English", "en");
		Flag("FlagKorean", a_Parent, a_Popup, "Korean", "ko");
		Flag("FlagJapanese", a_Parent, a_Popup, "Japanese", "ja");
	}

	static UIFontCombination FontFor(string a_Language, string a_Locale)
	{
		UIFontCombination combination = new UIFontCombination();
		combination.m_Language = new I18nLanguage(a_Language, a_Locale);
		combination.m_LanguageFont = Add<UIFont>(a_Language + "Font", null);
		return combination;
	}

	// The first-run language popup with a flag for each language of the string table, the font
	// swapper, a rotating tip and a label with a translated prefix.
	public static void AddLanguageSelection(GameObject a_Parent)
	{
		UIFontLanguageGroup fonts = new UIFontLanguageGroup();
		fonts.m_BaseFont = Add<UIFont>("MainFont", null);
		fonts.m_PossibleCombinations = new UIFontCombination[] { FontFor("English", "en"), FontFor("Korean", "ko"), FontFor("Japanese", "ja") };
		GameObject swapper = Obj("FontSwapper", a_Parent);
		swapper.SetActive(false);
		swapper.AddComponent<I18nAssetSwapperNGUI>().m_FontLanguageGroups = new UIFontLanguageGroup[] { fonts };
		swapper.SetActive(true);

		GameObject popup = Obj("LanguagePopup", a_Parent);
		popup.SetActive(false);
		LanguageSelectionPopupFirstRun firstRun = popup.AddComponent<LanguageSelectionPopupFirstRun>();
		firstRun.m_PopupRoot = Obj("LanguagePopupRoot", popup);
		popup.SetActive(true);
		AddFlags(firstRun.m_PopupRoot, firstRun);

		GameObject tip = Obj("TipLabel", a_Parent);
		tip.SetActive(false);
		scrInformationRotator rotator = tip.AddComponent<scrInformationRotator>();
		rotator.label = tip.AddComponent<UILabel>();
		rotator.infoStringTags = new string[] { "Popup.GraphicsCanBeChanged" };
		tip.SetActive(true);

		GameObject level = Obj("LevelLabel", a_Parent);
		level.SetActive(false);
		I18nUILabelPrefixSuffix levelLabel = level.AddComponent<I18nUILabelPrefixSuffix>();
		levelLabel.m_Label = level.AddComponent<UILabel>();
		levelLabel.m_PrefixTag = "Level";
		level.SetActive(true);
	}

	// The vote panel a level shows over a paused game: two votes and a close button, hidden until shown.
	public static VoteTaker AddVotePanel(GameObject a_Parent)
	{
		GameObject go = Obj("VoteTaker", a_Parent);
		VoteTaker vote = go.AddComponent<VoteTaker>();
		vote.m_Panel = Obj("VotePanel", go);
		Button("VoteSamurai", vote.m_Panel, go, "VoteSamurai");
		Button("VoteVikings", vote.m_Panel, go, "VoteVikings");
		Button("CloseVote", vote.m_Panel, go, "OnClosePressed");
		vote.m_Panel.SetActive(false);
		return vote;
	}
}
