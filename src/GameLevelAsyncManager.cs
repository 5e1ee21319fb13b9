/*
 * Runs the asynchronous multiplayer board (scAsync2Player/3Player/4Player): creates a new game, keeps the current
 * one in m_AsyncGameData across the defence levels, drives the board through its phases (view the last round,
 * defend your provinces, choose actions, end the turn), resolves a round from the stored actions, decides the end
 * of the game, and saves hotseat games in the prefs as Base64 of AsyncGameData.SaveToBytes().
 *
 * The round rules are written nowhere else; the ones below are inferred from the callers, the constants, the
 * field names and the replay code in MultiplayerZone:
 * - Round R = m_GameTurn / seats. Each turn the player replays round R-1, defends every province owned at the start
 *   of the turn (one defence level each), then gives one action per owned province (the centre has none).
 * - At the end of R: Pre(R) is the board after the defences; Mine adds m_GoldToGainOnMine x (mine level + 1) gold
 *   to the province; Train adds m_KnightsToGainOnTrain knights up to the barracks cap; a Build counts down one turn
 *   and is applied at 0 (catapult and dirigible go to the player, buildings and upgrades to the province);
 *   an attack takes its knights and catapults from the player; against lizards it is fought at once (more knights
 *   than lizards take the province, survivors come back, catapults are not used), against a player the knights
 *   and catapults join that player's next defence of the province, and if its sheep run out the attacker with the
 *   most knights takes it; the centre's owner gets the centre bonus in every province he owns; lizards double
 *   every m_GainLizardsNumRounds rounds up to the cap; a sheep farm adds a sheep every (4 - level) rounds;
 *   a dirigible stays for the round after the one it was sent in. Post(R) keeps the actions; unfinished builds
 *   carry on into R+1.
 * - Scores: every defence (score screen), finished buildings, holding the centre, and knights and catapults sent
 *   against players (SCORE_ASYNC_* constants). A player with no province is defeated. The game ends after
 *   m_NumRounds rounds or when one player is left; the last player standing, else the highest score, wins.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameLevelAsyncManager : MonoBehaviour
{
	private const int NUM_POST_PROCESSED_HISTORY = 3;
	private const int NUM_PRE_PROCESSED_HISTORY = 3;
	private const string TUTORIAL_USER_ID = "TUTORIAL";
	private const string PLAYER_PREFS_HOTSEAT_GAME_IDS = Constants.PLAYER_PREFS_HOTSEAT_MULTIPLAYER_GAME_SAVE + "IDs";
	private const string PLAYER_PREFS_ATTACK_TARGET_POPUP_SHOWN = "AsyncAttackTargetPopupShown";

	// Current game and the choices for the next new one (they survive scene loads).
	public static AsyncGameData m_AsyncGameData;
	public static GKTurnBasedMatch m_CurrentGCMatch;
	public static GameData m_CurrentJALVIBEXGame;
	public static int m_NumRoundsForGame;
	public static bool m_IsRankedGame;
	public static bool m_HasSetRankedGame;
	public static bool m_DoHotseatGame;
	public static int m_HotseatGameID = -1;
	public static int m_HotseatNumPlayers;

	public static event Action<int> OnSelectedAttackActionForZone;
	public static event Action<int> OnSelectedBuildActionForZone;
	public static event Action<int, AsyncActionData> OnActionSelectedForZone;
	public static event Action<int, int> OnIncreasedNumKnightsCount;
	public static event Action<int, int> OnDecreasedNumKnightsCount;
	public static event Action<int, int> OnIncreasedNumCatapultsCount;
	public static event Action<int, int> OnDecreasedNumCatapultsCount;

	public MultiplayerZone[] m_AllZones;
	public MultiplayerPhase m_CurrentPhase = MultiplayerPhase.ReadyToViewActions;

	public Transform m_CameraTransform;
	public float m_CameraMoveSpeed = 3.0f;
	private Vector3 m_CameraOriginalPosition;
	private Vector3 m_CameraTargetPosition;

	public Texture m_DefaultTowerRingTexture;
	public Texture m_AttackTowerRingTexture;
	public Texture m_BarracksTowerRingTexture;
	public Texture m_CatapultTowerRingTexture;
	public Texture m_DirigibleTowerRingTexture;
	public Texture m_GoldMineTowerRingTexture;
	public Texture m_FarmTowerRingTexture;
	public Texture m_MineTowerRingTexture;
	public Texture m_TrainTowerRingTexture;

	public int m_CenterGoldBonusPerZone = 50;
	public int m_CenterSheepBonusPerZone = 1;
	public int m_GoldToGainOnMine = 100;
	public int m_KnightsToGainOnTrain = 1;

	public int m_NumTurnsToBuildBarracks = 2;
	public int m_NumTurnsToBuildCatapult = 1;
	public int m_NumTurnsToBuildEyeInSky = 1;
	public int m_NumTurnsToBuildGoldMine = 2;
	public int m_NumTurnsToBuildSheepFarm = 2;
	public int m_NumTurnsToUpgradeBarracksCapacityLevel2 = 2;
	public int m_NumTurnsToUpgradeBarracksCapacityLevel3 = 3;
	public int m_NumTurnsToUpgradeBarracksStrengthLevel2 = 2;
	public int m_NumTurnsToUpgradeBarracksStrengthLevel3 = 3;
	public int m_NumTurnsToUpgradeGoldMineGlobal = 3;
	public int m_NumTurnsToUpgradeGoldMineLevel2 = 2;
	public int m_NumTurnsToUpgradeGoldMineLevel3 = 3;
	public int m_NumTurnsToUpgradeSheepFarmLevel2 = 2;
	public int m_NumTurnsToUpgradeSheepFarmLevel3 = 3;

	public bool m_OnlyPlayReplaySoundsForYourProvinces = true;

	public PlayerWrapper[] PlayerData
	{
		get { return AsyncReferenceHelper.m_Instance.m_PlayerData; }
	}

	public static int NumTimesShownTimeToChooseAttackTargetPopup
	{
		get { return PlayerPrefs.GetInt(PLAYER_PREFS_ATTACK_TARGET_POPUP_SHOWN, 0); }
		set { PlayerPrefs.SetInt(PLAYER_PREFS_ATTACK_TARGET_POPUP_SHOWN, value); }
	}

	#region Events
	public static void OnSelectedAttackActionForZoneEvent(int a_ZoneIndex)
	{
		if(OnSelectedAttackActionForZone != null)
		{
			OnSelectedAttackActionForZone(a_ZoneIndex);
		}
	}

	public static void OnSelectedBuildActionForZoneEvent(int a_ZoneIndex)
	{
		if(OnSelectedBuildActionForZone != null)
		{
			OnSelectedBuildActionForZone(a_ZoneIndex);
		}
	}

	public static void OnActionSelectedForZoneEvent(int a_ZoneIndex, AsyncActionData a_Action)
	{
		if(OnActionSelectedForZone != null)
		{
			OnActionSelectedForZone(a_ZoneIndex, a_Action);
		}
	}

	public static void OnIncreasedNumKnightsCountEvent(int a_ZoneIndex, int a_Count)
	{
		if(OnIncreasedNumKnightsCount != null)
		{
			OnIncreasedNumKnightsCount(a_ZoneIndex, a_Count);
		}
	}

	public static void OnDecreasedNumKnightsCountEvent(int a_ZoneIndex, int a_Count)
	{
		if(OnDecreasedNumKnightsCount != null)
		{
			OnDecreasedNumKnightsCount(a_ZoneIndex, a_Count);
		}
	}

	public static void OnIncreasedNumCatapultsCountEvent(int a_ZoneIndex, int a_Count)
	{
		if(OnIncreasedNumCatapultsCount != null)
		{
			OnIncreasedNumCatapultsCount(a_ZoneIndex, a_Count);
		}
	}

	public static void OnDecreasedNumCatapultsCountEvent(int a_ZoneIndex, int a_Count)
	{
		if(OnDecreasedNumCatapultsCount != null)
		{
			OnDecreasedNumCatapultsCount(a_ZoneIndex, a_Count);
		}
	}
	#endregion

	#region Loading into a game
	public static void LoadIntoAsyncGame(bool a_IsTutorial)
	{
		MultiplayerTutorialManager.m_ShouldShowMultiplayerTutorial = a_IsTutorial;
		m_DoHotseatGame = false;

		int numPlayers = 2;
		if(m_AsyncGameData != null && m_AsyncGameData.m_Players != null)
		{
			numPlayers = m_AsyncGameData.m_Players.Length;
		}
		else if(m_CurrentGCMatch != null)
		{
			numPlayers = m_CurrentGCMatch.participants.Count;
		}
		else if(m_CurrentJALVIBEXGame != null)
		{
			numPlayers = m_CurrentJALVIBEXGame.m_Players.Count;
		}

		if(m_CurrentGCMatch != null)
		{
			SecurePlayerPrefsiCloud.SetString(Constants.PLAYER_PREFS_ASYNC_GAME_OPENED + m_CurrentGCMatch.matchId, DateTime.Now.ToLongDateString());
		}

		LoadBoard(numPlayers);
	}

	public static void LoadIntoHotseatAsyncGame(int a_HotseatGameID, int a_NumPlayers)
	{
		m_DoHotseatGame = true;
		m_HotseatGameID = a_HotseatGameID;
		m_HotseatNumPlayers = a_NumPlayers;
		m_CurrentJALVIBEXGame = null;
		MultiplayerTutorialManager.m_ShouldShowMultiplayerTutorial = false;

		// Null starts a new game when the board loads.
		m_AsyncGameData = LoadHotseatGameData(a_HotseatGameID);

		LoadBoard(a_NumPlayers);
	}

	public static void ReturnToHotseatAsyncGame()
	{
		AddScoresForDefending();
		SaveGame();

		LoadBoard(m_AsyncGameData.m_Players.Length);
	}

	public static void LoadIntoMultiplayerTutorial()
	{
		MultiplayerTutorialManager.m_ShouldShowMultiplayerTutorial = true;

		GameData tutorialGame = new GameData();
		tutorialGame.m_GameID = TUTORIAL_USER_ID;
		GameData.GamePlayer me = new GameData.GamePlayer();
		me.m_UserID = TUTORIAL_USER_ID;
		GameData.GamePlayer opponent = new GameData.GamePlayer();
		opponent.m_UserID = "-" + I18nManager.GetTranslatedString("Player") + " 2";
		tutorialGame.m_Players.Add(me);
		tutorialGame.m_Players.Add(opponent);

		m_AsyncGameData = null;
		m_CurrentGCMatch = null;
		m_CurrentJALVIBEXGame = tutorialGame;

		LoadIntoAsyncGame(true);
	}

	private static void LoadBoard(int a_NumPlayers)
	{
		LoadingScreen.ShowGenericLoadingScreen();
		JALVIBEXApplication.LoadLevelThroughBlank("scAsync" + a_NumPlayers + "Player");
	}
	#endregion

	#region Hotseat games in the prefs
	private static string HotseatMatchID(int a_HotseatGameID)
	{
		return "HOTSEAT" + a_HotseatGameID;
	}

	public static List<int> GetAllPossibleHotseatGames()
	{
		List<int> ids = new List<int>();
		foreach(string idString in PlayerPrefs.GetString(PLAYER_PREFS_HOTSEAT_GAME_IDS, string.Empty).Split(','))
		{
			int id;
			if(int.TryParse(idString, out id) && !ids.Contains(id))
			{
				ids.Add(id);
			}
		}
		return ids;
	}

	private static void SetAllPossibleHotseatGames(List<int> a_IDs)
	{
		List<string> idStrings = new List<string>();
		foreach(int id in a_IDs)
		{
			idStrings.Add(id.ToString());
		}
		PlayerPrefs.SetString(PLAYER_PREFS_HOTSEAT_GAME_IDS, string.Join(",", idStrings.ToArray()));
	}

	private static AsyncGameData LoadHotseatGameData(int a_HotseatGameID)
	{
		string saved = PlayerPrefs.GetString(Constants.PLAYER_PREFS_HOTSEAT_MULTIPLAYER_GAME_SAVE + a_HotseatGameID, string.Empty);
		if(string.IsNullOrEmpty(saved))
		{
			return null;
		}

		// The names are only in the bytes of hotseat games, so the flag must be set before decoding.
		AsyncGameData gameData = new AsyncGameData();
		gameData.m_GameIsHotseat = true;
		gameData.LoadFromBytes(Convert.FromBase64String(saved), false);

		return gameData.m_LoadedSuccessfully ? gameData : null;
	}

	public static GKTurnBasedMatch GetHotseatGameMatchData(int a_HotseatGameID)
	{
		AsyncGameData gameData = LoadHotseatGameData(a_HotseatGameID);
		if(gameData == null)
		{
			return null;
		}

		bool gameOver = IsGameOver(gameData);
		int winner = gameOver ? GetWinner(gameData) : -1;

		GKTurnBasedMatch match = new GKTurnBasedMatch();
		match.matchId = HotseatMatchID(a_HotseatGameID);
		match.participants = new List<GKTurnBasedParticipant>();
		for(int i = 0; i < gameData.m_Players.Length; i++)
		{
			GKTurnBasedParticipant participant = new GKTurnBasedParticipant();
			string name = gameData.m_Players[i].m_HotSeatPlayerName;
			if(string.IsNullOrEmpty(name))
			{
				name = I18nManager.GetTranslatedString("Player") + " " + (i + 1);
			}
			participant.playerId = name + "-" + (i + 1);
			if(gameOver)
			{
				participant.matchOutcome = (i == winner) ? GKTurnBasedMatchOutcome.First : GKTurnBasedMatchOutcome.Lost;
			}
			else
			{
				participant.matchOutcome = gameData.GetPlayerHasBeenDefeated(i) ? GKTurnBasedMatchOutcome.Lost : GKTurnBasedMatchOutcome.None;
			}
			participant.lastTurnDate = DateTime.MinValue;
			match.participants.Add(participant);
		}
		match.currentParticipant = match.participants[Mathf.Clamp(gameData.m_CurrentPlayerIndex, 0, match.participants.Count - 1)];
		if(gameOver)
		{
			match.status = GKTurnBasedMatchStatus.Ended;
		}
		match.message = "Round " + (gameData.GameRound + 1) + ".";
		match.creationDate = DateTime.MinValue;

		return match;
	}

	public static void DeleteHotseatGame(int a_HotseatGameID)
	{
		PlayerPrefs.DeleteKey(Constants.PLAYER_PREFS_HOTSEAT_MULTIPLAYER_GAME_SAVE + a_HotseatGameID);

		List<int> ids = GetAllPossibleHotseatGames();
		ids.Remove(a_HotseatGameID);
		SetAllPossibleHotseatGames(ids);
		PlayerPrefs.Save();
	}

	public static bool GetIsRankedMatch(string a_MatchID)
	{
		return PlayerPrefs.GetInt(Constants.PLAYER_PREFS_ASYNC_IS_RANKED_GAME + a_MatchID, 0) == 1;
	}

	public static void SetIsRankedMatch(string a_MatchID)
	{
		PlayerPrefs.SetInt(Constants.PLAYER_PREFS_ASYNC_IS_RANKED_GAME + a_MatchID, 1);
	}

	public static int GetNumRoundsForGame(string a_MatchID)
	{
		return PlayerPrefs.GetInt(Constants.PLAYER_PREFS_ASYNC_NUM_ROUNDS_SAVED + a_MatchID, 0);
	}

	public static void SetNumRoundsForGame(string a_MatchID, int a_NumRounds)
	{
		PlayerPrefs.SetInt(Constants.PLAYER_PREFS_ASYNC_NUM_ROUNDS_SAVED + a_MatchID, a_NumRounds);
	}

	private static void SaveGame()
	{
		byte[] bytes = m_AsyncGameData.SaveToBytes();

		if(m_AsyncGameData.m_GameIsHotseat)
		{
			PlayerPrefs.SetString(Constants.PLAYER_PREFS_HOTSEAT_MULTIPLAYER_GAME_SAVE + m_HotseatGameID, Convert.ToBase64String(bytes));
			List<int> ids = GetAllPossibleHotseatGames();
			if(!ids.Contains(m_HotseatGameID))
			{
				ids.Add(m_HotseatGameID);
				SetAllPossibleHotseatGames(ids);
			}
			PlayerPrefs.Save();
		}
		else if(m_CurrentGCMatch != null)
		{
			GameCenterAsyncGameManager.SaveMatchDataLocally(m_CurrentGCMatch, bytes);
		}
		else if(m_CurrentJALVIBEXGame != null && m_CurrentJALVIBEXGame.m_GameID != TUTORIAL_USER_ID)
		{
			m_CurrentJALVIBEXGame.m_Action = IsGameOver(m_AsyncGameData) ? GameData.Action.Finish : GameData.Action.Update;
			m_CurrentJALVIBEXGame.m_GameData = Convert.ToBase64String(bytes);
			JALVIBEXServerCommunication.GameSubmitAsync(m_CurrentJALVIBEXGame);
		}
	}
	#endregion

	#region Scores and game over
	public static int GetScoreForZoneDefense(int a_Wave, int a_GoldGained, int a_Kills, int a_TowersBuilt, int a_Upgrades, int a_Lives, int a_GoldLeft)
	{
		float score = a_Kills * Constants.SCORE_ASYNC_ENEMIES_KILLED_MULTIPLIER
			+ a_TowersBuilt * Constants.SCORE_ASYNC_TOWERS_BUILT_MULTIPLIER
			+ a_Lives * Constants.SCORE_ASYNC_LIVES_REMAINING_MULTIPLIER
			+ a_GoldLeft * Constants.SCORE_ASYNC_GOLD_REMAINING_MULTIPLIER
			+ a_Upgrades * Constants.SCORE_ASYNC_TOWERS_UPGRADED_MULTIPLIER;

		return (int)(score * (1.0f / (a_Wave + 1)));
	}

	private static void AddScoresForDefending()
	{
		AsyncPlayerData playerData = m_AsyncGameData.GetPlayerData(m_AsyncGameData.m_CurrentPlayerIndex);
		foreach(int score in m_AsyncGameData.m_AllScoresForDefending)
		{
			playerData.m_Score += score;
		}
		m_AsyncGameData.m_AllScoresForDefending.Clear();
	}

	private static int GetNumPlayersLeft(AsyncGameData a_GameData)
	{
		int numLeft = 0;
		for(int i = 0; i < a_GameData.m_Players.Length; i++)
		{
			if(!a_GameData.GetPlayerHasBeenDefeated(i))
			{
				numLeft++;
			}
		}
		return numLeft;
	}

	private static bool IsGameOver(AsyncGameData a_GameData)
	{
		return a_GameData.GameRound >= a_GameData.m_NumRounds || GetNumPlayersLeft(a_GameData) <= 1;
	}

	private static int GetWinner(AsyncGameData a_GameData)
	{
		int winner = -1;
		bool oneLeft = GetNumPlayersLeft(a_GameData) == 1;
		for(int i = 0; i < a_GameData.m_Players.Length; i++)
		{
			if(oneLeft && a_GameData.GetPlayerHasBeenDefeated(i))
			{
				continue;
			}
			if(winner < 0 || a_GameData.m_Players[i].m_Score > a_GameData.m_Players[winner].m_Score)
			{
				winner = i;
			}
		}
		return winner;
	}
	#endregion

	#region Board set up
	void Awake()
	{
		for(int i = 0; i < m_AllZones.Length; i++)
		{
			m_AllZones[i].m_ZoneIndex = i;
		}

		if(m_CameraTransform != null)
		{
			m_CameraOriginalPosition = m_CameraTransform.position;
			m_CameraTargetPosition = m_CameraOriginalPosition;
		}

		if(m_AsyncGameData == null)
		{
			StartNewGame();
		}
	}

	private void StartNewGame()
	{
		AsyncGameData gameData = new AsyncGameData();
		gameData.m_GameIsHotseat = m_DoHotseatGame;

		int numPlayers = 2;
		if(m_DoHotseatGame)
		{
			numPlayers = m_HotseatNumPlayers;
			gameData.m_GameID = HotseatMatchID(m_HotseatGameID);
		}
		else if(m_CurrentGCMatch != null)
		{
			numPlayers = m_CurrentGCMatch.participants.Count;
			gameData.m_GameID = m_CurrentGCMatch.matchId;
		}
		else if(m_CurrentJALVIBEXGame != null)
		{
			numPlayers = m_CurrentJALVIBEXGame.m_Players.Count;
			gameData.m_GameID = m_CurrentJALVIBEXGame.m_GameID;
		}
		if(gameData.m_GameID == null)
		{
			gameData.m_GameID = string.Empty;
		}

		gameData.m_NumRounds = m_NumRoundsForGame > 0 ? m_NumRoundsForGame : 10;
		if(m_HasSetRankedGame)
		{
			gameData.GameIsRanked = m_IsRankedGame;
			m_HasSetRankedGame = false;
			m_IsRankedGame = false;
		}
		SetNumRoundsForGame(gameData.m_GameID, gameData.m_NumRounds);

		gameData.m_Players = new AsyncPlayerData[numPlayers];
		for(int i = 0; i < numPlayers; i++)
		{
			gameData.m_Players[i] = new AsyncPlayerData();
			gameData.m_Players[i].m_Knights = AsyncGameData.STARTING_KNIGHTS;
			gameData.m_Players[i].m_DefeatedInRound = -1;
		}

		// One level index per random level group, never the first level of the group.
		for(int group = 0; group < 7; group++)
		{
			int numLevels = 0;
			foreach(MultiplayerZone zone in m_AllZones)
			{
				if(zone.m_RandomLevelGroupID == group && zone.m_PossibleLevelsToLoad != null)
				{
					numLevels = Mathf.Max(numLevels, zone.m_PossibleLevelsToLoad.Length);
				}
			}
			gameData.SetRandomValueInt(group, numLevels > 1 ? UnityEngine.Random.Range(1, numLevels) : 0);
		}

		m_AsyncGameData = gameData;

		gameData.m_ZoneData = new AsyncZoneData[m_AllZones.Length];
		for(int i = 0; i < m_AllZones.Length; i++)
		{
			MultiplayerZone zone = m_AllZones[i];
			AsyncZoneData zoneData = new AsyncZoneData();
			zoneData.m_ZoneIndex = i;
			zoneData.m_NumGold = 0;
			zoneData.m_OwnerID = GetStartZoneOwner(zone);
			if(zoneData.m_OwnerID >= numPlayers)
			{
				zoneData.m_OwnerID = -1;
			}
			zoneData.m_NumSheep = zoneData.m_OwnerID >= 0 ? zone.StartingSheepCount : zone.m_StartingLizardCount;
			gameData.m_ZoneData[i] = zoneData;
		}

		gameData.m_EyeInTheSkyData = new List<AsyncEyeInTheSkyData>();
		gameData.m_PostProcessedHistoryData = new AsyncHistoryData[NUM_POST_PROCESSED_HISTORY];
		gameData.m_PreProcessedHistoryData = new AsyncHistoryData[NUM_PRE_PROCESSED_HISTORY];
		// Round -1: the board as it starts, so the first round has a "previous round".
		gameData.AddPreProcessedHistoryData();
		gameData.AddPostProcessedHistoryData();
	}

	private static int GetStartZoneOwner(MultiplayerZone a_Zone)
	{
		if(a_Zone.m_IsPlayer1StartZone)
		{
			return 0;
		}
		if(a_Zone.m_IsPlayer2StartZone)
		{
			return 1;
		}
		if(a_Zone.m_IsPlayer3StartZone)
		{
			return 2;
		}
		if(a_Zone.m_IsPlayer4StartZone)
		{
			return 3;
		}
		return -1;
	}

	void Start()
	{
		UpdatePlayerDisplays();

		for(int i = 0; i < m_AllZones.Length; i++)
		{
			if(m_AsyncGameData.EyeInTheSkyIsInRegion(GetCurrentDevicePlayerIndex(), i))
			{
				m_AllZones[i].ShowDirigible();
			}
		}

		if(m_AsyncGameData.m_StartedDefense)
		{
			// Back from a defence level (or a view): carry on with this turn.
			if(!m_AsyncGameData.m_IsViewingEyeInTheSky)
			{
				UpdateZoneDefended();
			}
			m_AsyncGameData.m_IsViewingEyeInTheSky = false;
			m_AsyncGameData.m_CurrentZoneBeingPlayed = -1;
			StartDefendingZones();
		}
		else if(IsGameOver(m_AsyncGameData))
		{
			ShowGameOver();
		}
		else if(!IsCurrentPlayersTurn())
		{
			SetPhase(MultiplayerPhase.OtherPlayersTurn);
			foreach(MultiplayerZone zone in m_AllZones)
			{
				zone.DisplayPublicZoneData(zone.StartOfRoundPostProcessedZoneData, true);
			}
		}
		else
		{
			m_AsyncGameData.ResetGameDataForNextTurn();
			m_AsyncGameData.m_FinishedShowingDefense = false;
			m_AsyncGameData.m_StartedShowingActions = false;
			m_AsyncGameData.m_FinishedShowingActions = false;
			SetPhase(MultiplayerPhase.ReadyToViewActions);
			if(HasLostStartZone())
			{
				AsyncPopupMessageManager.ShowPlayerLostBasePopupParent(ShowViewActionsPopup);
			}
			else
			{
				ShowViewActionsPopup();
			}
		}
	}

	private bool HasLostStartZone()
	{
		foreach(MultiplayerZone zone in m_AllZones)
		{
			if(GetStartZoneOwner(zone) == m_AsyncGameData.m_CurrentPlayerIndex && zone.LiveRoundZoneData.m_OwnerID != m_AsyncGameData.m_CurrentPlayerIndex)
			{
				return true;
			}
		}
		return false;
	}

	private void ShowViewActionsPopup()
	{
		AsyncPopupMessageManager.ShowViewActionsPopupParent(I18nManager.GetTranslatedString("Popup.MultiplayerYourTurn"), OnViewActionsPressed);
	}

	void Update()
	{
		if(m_CameraTransform != null && scrTimeKeeper.Instance != null)
		{
			m_CameraTransform.position = Vector3.Lerp(m_CameraTransform.position, m_CameraTargetPosition, Mathf.Clamp01(m_CameraMoveSpeed * scrTimeKeeper.Instance.f_realDeltaTime));
		}
	}

	private void SetPhase(MultiplayerPhase a_Phase)
	{
		m_CurrentPhase = a_Phase;

		AsyncReferenceHelper helper = AsyncReferenceHelper.m_Instance;
		SetActive(helper.m_ViewActionsButtonParent, a_Phase == MultiplayerPhase.ReadyToViewActions);
		SetActive(helper.m_SpeedUpActionsButtonParent, a_Phase == MultiplayerPhase.ShowingDefense || a_Phase == MultiplayerPhase.ShowingActions);
		SetActive(helper.m_StartZoneDefenseButtonParent, a_Phase == MultiplayerPhase.ReadyToDefendZones);
		SetActive(helper.m_EndTurnButtonParent, a_Phase == MultiplayerPhase.ChoosingActions);
		SetActive(helper.m_RankedGameParent, m_AsyncGameData.GameIsRanked);

		if(helper.m_CurrentPhaseLabel != null)
		{
			helper.m_CurrentPhaseLabel.text = I18nManager.GetTranslatedString("Async.Phase." + a_Phase);
		}
		if(helper.m_CurrentRoundLabel != null)
		{
			helper.m_CurrentRoundLabel.text = (Mathf.Min(m_AsyncGameData.GameRound, m_AsyncGameData.m_NumRounds - 1) + 1) + " / " + m_AsyncGameData.m_NumRounds;
		}
		if(helper.m_CurrentPlayersTurnLabel != null && m_AsyncGameData.m_CurrentPlayerIndex < PlayerData.Length)
		{
			helper.m_CurrentPlayersTurnLabel.text = PlayerData[m_AsyncGameData.m_CurrentPlayerIndex].Alias + "'s " + I18nManager.GetTranslatedString("Turn");
		}
	}

	private static void SetActive(GameObject a_GameObject, bool a_Active)
	{
		if(a_GameObject != null)
		{
			a_GameObject.SetActive(a_Active);
		}
	}

	private void UpdatePlayerDisplays()
	{
		for(int i = 0; i < PlayerData.Length; i++)
		{
			PlayerWrapper wrapper = PlayerData[i];
			wrapper.PlayerIndex = i;
			wrapper.m_AsyncPlayerData = m_AsyncGameData.GetPlayerData(i);
			if(wrapper.m_AsyncPlayerData == null)
			{
				continue;
			}

			if(!m_AsyncGameData.m_GameIsHotseat)
			{
				if(m_CurrentGCMatch != null && i < m_CurrentGCMatch.participants.Count)
				{
					wrapper.m_GameCenterParticipant = m_CurrentGCMatch.participants[i];
					wrapper.m_GameCenterPlayer = GameCenterAsyncGameManager.GetGameCenterPlayerFromID(wrapper.m_GameCenterParticipant.playerId);
				}
				else if(m_CurrentJALVIBEXGame != null && i < m_CurrentJALVIBEXGame.m_Players.Count)
				{
					wrapper.m_JALVIBEXGamePlayer = m_CurrentJALVIBEXGame.m_Players[i];
				}
			}

			int rank = 1;
			foreach(AsyncPlayerData other in m_AsyncGameData.m_Players)
			{
				if(other.m_Score > wrapper.m_AsyncPlayerData.m_Score)
				{
					rank++;
				}
			}

			wrapper.UpdatePlayerNameDisplay();
			wrapper.UpdatePlayerStatsDisplay(wrapper.m_AsyncPlayerData, m_AsyncGameData.GetMaxKnightsCapForPlayer(i), rank);
			wrapper.UpdateCurrentTurnDisplay(i == m_AsyncGameData.m_CurrentPlayerIndex && !IsGameOver(m_AsyncGameData));
		}
	}

	public int GetCurrentDevicePlayerIndex()
	{
		if(m_AsyncGameData.m_GameIsHotseat)
		{
			return m_AsyncGameData.m_CurrentPlayerIndex;
		}
		if(m_CurrentGCMatch != null)
		{
			string localPlayerID = GameCenterBinding.playerIdentifier();
			for(int i = 0; i < m_CurrentGCMatch.participants.Count; i++)
			{
				if(m_CurrentGCMatch.participants[i].playerId == localPlayerID)
				{
					return i;
				}
			}
		}
		else if(m_CurrentJALVIBEXGame != null)
		{
			string localUserID = JALVIBEXServerAsyncGameManager.CurrentUser != null ? JALVIBEXServerAsyncGameManager.CurrentUser.m_UserID : TUTORIAL_USER_ID;
			for(int i = 0; i < m_CurrentJALVIBEXGame.m_Players.Count; i++)
			{
				if(m_CurrentJALVIBEXGame.m_Players[i].m_UserID == localUserID)
				{
					return i;
				}
			}
		}
		return -1;
	}

	public bool IsCurrentPlayersTurn()
	{
		return GetCurrentDevicePlayerIndex() == m_AsyncGameData.m_CurrentPlayerIndex && !IsGameOver(m_AsyncGameData);
	}
	#endregion

	#region Replaying the last round
	private void OnViewActionsPressed()
	{
		if(m_CurrentPhase != MultiplayerPhase.ReadyToViewActions)
		{
			return;
		}
		AsyncPopupMessageManager.HideViewActionsPopupParent();
		StartCoroutine(ShowLastRound());
	}

	private void OnSpeedUpActionsPressed()
	{
		Time.timeScale = 4.0f;
	}

	private IEnumerator ShowLastRound()
	{
		SetPhase(MultiplayerPhase.ShowingDefense);
		foreach(MultiplayerZone zone in m_AllZones)
		{
			zone.PrepareToShowLastRoundAction();
		}

		int remaining = m_AllZones.Length;
		foreach(MultiplayerZone zone in m_AllZones)
		{
			zone.ShowLastRoundDefense(() => remaining--, 0.0f);
		}
		while(remaining > 0)
		{
			yield return null;
		}
		m_AsyncGameData.m_FinishedShowingDefense = true;

		SetPhase(MultiplayerPhase.ShowingActions);
		m_AsyncGameData.m_StartedShowingActions = true;
		remaining = m_AllZones.Length;
		foreach(MultiplayerZone zone in m_AllZones)
		{
			zone.ShowLastRoundAction(() => remaining--, 0.0f);
		}
		while(remaining > 0)
		{
			yield return null;
		}
		m_AsyncGameData.m_FinishedShowingActions = true;
		foreach(MultiplayerZone zone in m_AllZones)
		{
			zone.FireOffGoldAndKnightDisplay();
		}
		Time.timeScale = 1.0f;

		if(m_AsyncGameData.GameRound > 0)
		{
			string[] summary = new string[m_AsyncGameData.m_Players.Length];
			for(int i = 0; i < summary.Length; i++)
			{
				AsyncPlayerData playerData = m_AsyncGameData.m_Players[i];
				summary[i] = PlayerData[i].Alias + "\n" + I18nManager.GetTranslatedString("Score") + " " + playerData.m_Score
					+ "\n" + I18nManager.GetTranslatedString("Knights") + " " + playerData.m_Knights
					+ "\n" + I18nManager.GetTranslatedString("Catapults") + " " + playerData.m_NumCatapults;
			}
			AsyncPopupMessageManager.ShowRoundSummaryPopupParent(summary, ReadyToDefendZones);
		}
		else
		{
			ReadyToDefendZones();
		}
	}

	private void ReadyToDefendZones()
	{
		SetPhase(MultiplayerPhase.ReadyToDefendZones);
		AsyncPopupMessageManager.ShowTimeToDefendPopupParent(OnStartZoneDefensePressed);
	}
	#endregion

	#region Defending
	private void OnStartZoneDefensePressed()
	{
		if(m_CurrentPhase != MultiplayerPhase.ReadyToDefendZones)
		{
			return;
		}
		m_AsyncGameData.m_StartedDefense = true;
		StartDefendingZones();
	}

	private void StartDefendingZones()
	{
		SetPhase(MultiplayerPhase.DefendingZones);
		foreach(MultiplayerZone zone in m_AllZones)
		{
			if(zone.LiveRoundZoneData.m_HasBeenDefended)
			{
				zone.UpdateHasBeenDefended();
				zone.ShowHasBeenDefended();
			}
			else
			{
				zone.UpdateRequiresDefending();
			}
		}
		UpdateProvincesDefendedLabel();

		int player = m_AsyncGameData.m_CurrentPlayerIndex;
		if(m_AsyncGameData.GetAllZoneDataOwnedByPlayer(player).Count == 0)
		{
			EndTurn();
		}
		else if(m_AsyncGameData.AllZoneDataDefendedForPlayer(player))
		{
			StartChoosingActions();
		}
	}

	private void UpdateProvincesDefendedLabel()
	{
		I18nUILabelPrefixSuffix label = AsyncReferenceHelper.m_Instance.m_ProvincesDefendedLabel;
		if(label != null)
		{
			int player = m_AsyncGameData.m_CurrentPlayerIndex;
			label.Text = m_AsyncGameData.GetZoneDataDefendedForPlayer(player).Count + " / " + m_AsyncGameData.GetAllZoneDataOwnedByPlayer(player).Count;
		}
	}

	// The score screen has stored the result of the defence in the live data.
	private void UpdateZoneDefended()
	{
		AsyncZoneData zoneData = m_AsyncGameData.GetLiveZoneData(m_AsyncGameData.m_CurrentZoneBeingPlayed);
		m_AsyncGameData.m_CurrentZoneBeingPlayed = -1;
		if(zoneData == null || !zoneData.m_HasBeenDefended || zoneData.m_OwnerID != m_AsyncGameData.m_CurrentPlayerIndex)
		{
			return;
		}

		bool zoneLost = zoneData.m_NumSheep <= 0;
		foreach(KeyValuePair<int, int> attacker in m_AsyncGameData.m_ExtraKnightsAttacking)
		{
			int catapults = 0;
			m_AsyncGameData.m_ExtraCatapultsAttacking.TryGetValue(attacker.Key, out catapults);
			AsyncPlayerData attackerData = m_AsyncGameData.GetPlayerData(attacker.Key);
			if(attackerData != null)
			{
				attackerData.m_Score += (int)(zoneLost
					? attacker.Value * Constants.SCORE_ASYNC_BEAT_PLAYER_KNIGHTS_MULTIPLIER + catapults * Constants.SCORE_ASYNC_BEAT_PLAYER_CATAPULTS_MULTIPLIER
					: attacker.Value * Constants.SCORE_ASYNC_NOT_BEAT_PLAYER_KNIGHTS_MULTIPLIER + catapults * Constants.SCORE_ASYNC_NOT_BEAT_PLAYER_CATAPULTS_MULTIPLIER);
			}
		}

		if(zoneLost)
		{
			MultiplayerZone zone = m_AllZones[zoneData.m_ZoneIndex];
			zoneData.m_OwnerID = m_AsyncGameData.m_ZoneControllerIfLost;
			zoneData.m_NumSheep = zoneData.m_OwnerID >= 0 ? zone.StartingSheepCount : zone.m_StartingLizardCount;
			zoneData.m_ChosenAction = new AsyncActionData();
			zone.ShowWasNotDefended();
		}
		UpdatePlayerDisplays();
	}

	public void ZoneChosenToDefend(MultiplayerZone a_Zone)
	{
		AsyncZoneData zoneData = a_Zone.LiveRoundZoneData;

		m_AsyncGameData.m_CurrentZoneBeingPlayed = a_Zone.m_ZoneIndex;
		m_AsyncGameData.m_ZoneNameBeingPlayed = a_Zone.ZoneName;
		m_AsyncGameData.m_CurrentZoneBeingPlayedStartingLives = zoneData.m_NumSheep;

		// Last round's attacks on this province come into its level.
		m_AsyncGameData.m_ExtraKnightsAttacking.Clear();
		m_AsyncGameData.m_ExtraCatapultsAttacking.Clear();
		m_AsyncGameData.m_ZoneControllerIfLost = -1;
		AsyncZoneData[] lastRound = m_AsyncGameData.GetPrevPostProcessedZoneDataArray();
		if(lastRound != null)
		{
			foreach(AsyncZoneData attacker in lastRound)
			{
				if(attacker.m_ChosenAction.m_Action == MultiplayerAction.Attack && attacker.m_ChosenAction.m_RegionTarget == a_Zone.m_ZoneIndex
				   && attacker.m_OwnerID >= 0 && attacker.m_OwnerID != zoneData.m_OwnerID)
				{
					int knights, catapults;
					m_AsyncGameData.m_ExtraKnightsAttacking.TryGetValue(attacker.m_OwnerID, out knights);
					m_AsyncGameData.m_ExtraCatapultsAttacking.TryGetValue(attacker.m_OwnerID, out catapults);
					m_AsyncGameData.m_ExtraKnightsAttacking[attacker.m_OwnerID] = knights + attacker.m_ChosenAction.NumKnights;
					m_AsyncGameData.m_ExtraCatapultsAttacking[attacker.m_OwnerID] = catapults + attacker.m_ChosenAction.NumCatapults;
				}
			}
		}
		int mostKnights = 0;
		foreach(KeyValuePair<int, int> attacker in m_AsyncGameData.m_ExtraKnightsAttacking)
		{
			if(attacker.Value > mostKnights)
			{
				mostKnights = attacker.Value;
				m_AsyncGameData.m_ZoneControllerIfLost = attacker.Key;
			}
		}

		if(!zoneData.HaveTowersBeenSelected())
		{
			AsyncReferenceHelper.m_Instance.m_AsyncTowerSelectManager.gameObject.SetActive(true);
		}
		else
		{
			AsyncReferenceHelper.m_Instance.m_AsyncTowerSelectManager.PopulateSelectedTowersFromAsyncData(zoneData.GetAllSelectedTowerTypes());
			LoadZoneLevel(a_Zone);
		}
	}

	public void TowersChosenForZone()
	{
		MultiplayerZone zone = m_AllZones[m_AsyncGameData.m_CurrentZoneBeingPlayed];
		zone.LiveRoundZoneData.SetSelectedTowerTypes(AsyncTowerSelectScreenManager.Towers);
		AsyncReferenceHelper.m_Instance.m_AsyncTowerSelectManager.gameObject.SetActive(false);
		LoadZoneLevel(zone);
	}

	public void CancelChoosingTowersForZone()
	{
		m_AsyncGameData.m_CurrentZoneBeingPlayed = -1;
		AsyncReferenceHelper.m_Instance.m_AsyncTowerSelectManager.gameObject.SetActive(false);
	}

	public void ZoneChosenToView(MultiplayerZone a_Zone)
	{
		m_AsyncGameData.m_IsViewingEyeInTheSky = true;
		m_AsyncGameData.m_CurrentZoneBeingPlayed = a_Zone.m_ZoneIndex;
		m_AsyncGameData.m_ZoneNameBeingPlayed = a_Zone.ZoneName;
		m_AsyncGameData.m_CurrentZoneBeingPlayedStartingLives = a_Zone.LiveRoundZoneData.m_NumSheep;
		AsyncReferenceHelper.m_Instance.m_AsyncTowerSelectManager.PopulateSelectedTowersFromAsyncData(a_Zone.LiveRoundZoneData.GetAllSelectedTowerTypes());
		JALVIBEXApplication.LoadLevelThroughBlank(a_Zone.ActualLevelToLoad);
	}

	private void LoadZoneLevel(MultiplayerZone a_Zone)
	{
		AsyncZoneData zoneData = a_Zone.LiveRoundZoneData;
		zoneData.m_CurrentSpawnWave = Mathf.Max(0, zoneData.m_CurrentSpawnWave + 1);
		m_AsyncGameData.m_StartedDefense = true;
		JALVIBEXApplication.LoadLevelThroughBlank(a_Zone.ActualLevelToLoad);
	}
	#endregion

	#region Choosing actions
	private void StartChoosingActions()
	{
		SetPhase(MultiplayerPhase.ChoosingActions);
		foreach(MultiplayerZone zone in m_AllZones)
		{
			zone.DisplayPublicZoneData(zone.LiveRoundZoneData, true, false, false, true);
		}
		AsyncPopupMessageManager.ShowTimeToChooseActionsPopupParent(null);
		UpdateNumCommandsChosen();
	}

	public void ZoneSelected(MultiplayerZone a_Zone)
	{
		if(m_CurrentPhase == MultiplayerPhase.ShowingDefense || m_CurrentPhase == MultiplayerPhase.ShowingActions)
		{
			return;
		}
		AsyncReferenceHelper.m_Instance.m_ZoneStats.ZoneSelected(a_Zone);
	}

	public void ActionSelectedForZone(MultiplayerZone a_Zone, MultiplayerAction a_Action)
	{
		ActionSelectedForZone(a_Zone, a_Action, null, 0, 0);
	}

	public void ActionSelectedForZone(MultiplayerZone a_Zone, MultiplayerAction a_Action, MultiplayerZone a_Target, int a_NumKnights, int a_NumCatapults)
	{
		AsyncActionData action = new AsyncActionData();
		action.m_Action = a_Action;
		if(a_Target != null)
		{
			action.m_RegionTarget = a_Target.m_ZoneIndex;
			action.NumKnights = a_NumKnights;
			action.NumCatapults = a_NumCatapults;
		}
		ActionSelectedForZone(a_Zone, action);

		AsyncZoneData targetData = a_Target != null ? a_Target.LiveRoundZoneData : null;
		if(targetData != null && targetData.m_OwnerID < 0 && a_NumKnights <= targetData.m_NumSheep)
		{
			AsyncPopupMessageManager.ShowAttackWithMoreKnightsPopupParent(null, () => ActionSelectedForZone(a_Zone, new AsyncActionData()));
		}
	}

	public void ActionSelectedForZone(MultiplayerZone a_Zone, AsyncActionData a_Action)
	{
		a_Zone.SetActionOnZone(a_Action, true);
		OnActionSelectedForZoneEvent(a_Zone.m_ZoneIndex, a_Action);
		UpdateNumCommandsChosen();
		UpdatePlayerDisplays();
	}

	public void UpdateNumCommandsChosen()
	{
		int player = GetCurrentDevicePlayerIndex();
		int numOwned = 0;
		int numChosen = 0;
		foreach(MultiplayerZone zone in m_AllZones)
		{
			AsyncZoneData zoneData = zone.LiveRoundZoneData;
			if(!zone.m_IsCenterZone && zoneData.m_OwnerID == player)
			{
				numOwned++;
				if(zoneData.m_ChosenAction.m_Action != MultiplayerAction.None)
				{
					numChosen++;
				}
			}
		}

		I18nUILabelPrefixSuffix label = AsyncReferenceHelper.m_Instance.m_CommandsGivenLabel;
		if(label != null)
		{
			label.Text = numChosen + " / " + numOwned;
		}
		AsyncReferenceHelper.FadeEndTurnButton(numChosen < numOwned);
	}

	public void ShowActionsPanel()
	{
		SetActive(AsyncReferenceHelper.m_Instance.m_ActionsGroupParent, true);
		AsyncReferenceHelper.MoveBottomRightImagesUp();
	}

	public void HideActionsPanel()
	{
		SetActive(AsyncReferenceHelper.m_Instance.m_ActionsGroupParent, false);
		AsyncReferenceHelper.MoveBottomRightImagesDown();
		SetAllZonesSelected(false);
	}

	public void SetAllZonesSelected(bool a_Selected)
	{
		foreach(MultiplayerZone zone in m_AllZones)
		{
			zone.SetZoneIsSelected(a_Selected);
		}
	}

	public void SetCameraTargetPosition(Transform a_Target)
	{
		if(a_Target != null)
		{
			m_CameraTargetPosition = a_Target.position;
		}
	}

	public void ResetCameraToOriginalPosition()
	{
		m_CameraTargetPosition = m_CameraOriginalPosition;
	}
	#endregion

	#region Ending the turn and the round
	private void OnEndTurnPressed()
	{
		if(m_CurrentPhase != MultiplayerPhase.ChoosingActions || !IsCurrentPlayersTurn())
		{
			return;
		}

		int player = GetCurrentDevicePlayerIndex();
		foreach(MultiplayerZone zone in m_AllZones)
		{
			if(!zone.m_IsCenterZone && zone.LiveRoundZoneData.m_OwnerID == player && zone.LiveRoundZoneData.m_ChosenAction.m_Action == MultiplayerAction.None)
			{
				AsyncPopupMessageManager.ShowActionsRemainingPopupParent(EndTurn);
				return;
			}
		}
		EndTurn();
	}

	private void EndTurn()
	{
		m_AsyncGameData.m_StartedDefense = false;
		AdvanceTurn();

		if(m_AsyncGameData.m_GameIsHotseat)
		{
			ReturnToHotseatAsyncGame();
			return;
		}

		SaveGame();
		UpdatePlayerDisplays();
		if(IsGameOver(m_AsyncGameData))
		{
			ShowGameOver();
		}
		else
		{
			SetPhase(MultiplayerPhase.OtherPlayersTurn);
		}
	}

	private void AdvanceTurn()
	{
		int numPlayers = m_AsyncGameData.m_Players.Length;
		do
		{
			m_AsyncGameData.m_GameTurn++;
			m_AsyncGameData.m_CurrentPlayerIndex = m_AsyncGameData.m_GameTurn % numPlayers;
			if(m_AsyncGameData.m_CurrentPlayerIndex == 0)
			{
				EndRound();
			}
		}
		while(!IsGameOver(m_AsyncGameData) && m_AsyncGameData.GetPlayerHasBeenDefeated(m_AsyncGameData.m_CurrentPlayerIndex));
	}

	private void EndRound()
	{
		int round = m_AsyncGameData.GameRound - 1;

		m_AsyncGameData.AddPreProcessedHistoryData();
		ResolveRound(round);
		m_AsyncGameData.ResetGameDataForNextRound();

		// Builds that are not finished carry on into the next round.
		AsyncZoneData[] postProcessed = m_AsyncGameData.GetPostProcessedZoneDataArrayForRound(round);
		for(int i = 0; i < postProcessed.Length; i++)
		{
			AsyncActionData action = postProcessed[i].m_ChosenAction;
			if(action.m_Action == MultiplayerAction.Build && action.BuildTimeRemaining > 0)
			{
				m_AsyncGameData.m_ZoneData[i].m_ChosenAction = new AsyncActionData(action);
			}
		}

		for(int i = 0; i < m_AsyncGameData.m_Players.Length; i++)
		{
			if(!m_AsyncGameData.GetPlayerHasBeenDefeated(i) && m_AsyncGameData.GetAllZoneDataOwnedByPlayer(i).Count == 0)
			{
				m_AsyncGameData.m_Players[i].m_DefeatedInRound = round;
			}
		}
	}

	private void ResolveRound(int a_Round)
	{
		AsyncZoneData[] zones = m_AsyncGameData.m_ZoneData;
		for(int i = 0; i < zones.Length; i++)
		{
			AsyncZoneData zoneData = zones[i];
			AsyncActionData action = zoneData.m_ChosenAction;
			AsyncPlayerData playerData = m_AsyncGameData.GetPlayerData(zoneData.m_OwnerID);
			if(playerData == null)
			{
				continue;
			}

			switch(action.m_Action)
			{
			case MultiplayerAction.Mine:
				zoneData.m_NumGold += m_GoldToGainOnMine * (zoneData.GoldMineUpgradeInt + 1);
				break;
			case MultiplayerAction.Train:
				playerData.m_Knights = Mathf.Max(playerData.m_Knights, Mathf.Min(playerData.m_Knights + m_KnightsToGainOnTrain, m_AsyncGameData.GetMaxKnightsCapForPlayer(zoneData.m_OwnerID)));
				break;
			case MultiplayerAction.Build:
				action.BuildTimeRemaining = Mathf.Max(0, action.BuildTimeRemaining - 1);
				if(action.BuildTimeRemaining == 0)
				{
					CompleteBuild(zoneData, playerData, action.BuildOption, a_Round);
				}
				break;
			case MultiplayerAction.Attack:
				ResolveAttack(zoneData, playerData, action);
				break;
			}
		}

		foreach(MultiplayerZone zone in m_AllZones)
		{
			AsyncZoneData centerData = zone.LiveRoundZoneData;
			AsyncPlayerData centerOwner = m_AsyncGameData.GetPlayerData(centerData.m_OwnerID);
			if(zone.m_IsCenterZone && centerOwner != null)
			{
				centerOwner.m_Score += Constants.SCORE_ASYNC_CONTROLLING_CENTER_ZONE;
				foreach(AsyncZoneData ownedZone in m_AsyncGameData.GetAllZoneDataOwnedByPlayer(centerData.m_OwnerID))
				{
					ownedZone.m_NumSheep = ClampCount(ownedZone.m_NumSheep + m_CenterSheepBonusPerZone);
					ownedZone.m_NumGold += m_CenterGoldBonusPerZone;
				}
			}
		}

		foreach(MultiplayerZone zone in m_AllZones)
		{
			AsyncZoneData zoneData = zone.LiveRoundZoneData;
			if(zoneData.m_OwnerID < 0)
			{
				if(zone.m_GainLizardsNumRounds > 0 && (a_Round + 1) % zone.m_GainLizardsNumRounds == 0)
				{
					zoneData.m_NumSheep = Mathf.Min(Mathf.Max(zoneData.m_NumSheep, 1) * 2, zone.m_LizardsCap);
				}
			}
			else if(zoneData.HasSheepFarm && a_Round - zoneData.SheepFarmLastTickRoundInt >= 4 - zoneData.SheepFarmUpgradeInt)
			{
				zoneData.m_NumSheep = ClampCount(zoneData.m_NumSheep + 1);
				zoneData.SheepFarmLastTickRoundInt = a_Round;
			}
		}

		m_AsyncGameData.m_EyeInTheSkyData.RemoveAll(eye => a_Round - eye.m_StartingRound >= 1);
	}

	private void ResolveAttack(AsyncZoneData a_Attacker, AsyncPlayerData a_PlayerData, AsyncActionData a_Action)
	{
		AsyncZoneData target = m_AsyncGameData.GetLiveZoneData(a_Action.m_RegionTarget);
		if(target == null)
		{
			return;
		}
		int knights = Mathf.Min(a_Action.NumKnights, a_PlayerData.m_Knights);
		a_PlayerData.m_Knights -= knights;

		if(target.m_OwnerID >= 0)
		{
			// Fought next round, in the defender's level.
			a_PlayerData.m_NumCatapults = Mathf.Max(0, a_PlayerData.m_NumCatapults - a_Action.NumCatapults);
			return;
		}

		int lizards = Mathf.Max(0, target.m_NumSheep);
		if(knights > lizards)
		{
			a_PlayerData.m_Knights += knights - lizards;
			a_PlayerData.m_Score += (int)(lizards * Constants.SCORE_ASYNC_BEAT_LIZARD_KNIGHTS_MULTIPLIER);
			target.m_OwnerID = a_Attacker.m_OwnerID;
			target.m_NumSheep = m_AllZones[target.m_ZoneIndex].StartingSheepCount;
			target.m_ChosenAction = new AsyncActionData();
		}
		else
		{
			target.m_NumSheep = lizards - knights;
		}
	}

	private void CompleteBuild(AsyncZoneData a_ZoneData, AsyncPlayerData a_PlayerData, MultiplayerBuildOption a_Option, int a_Round)
	{
		int score = Constants.SCORE_ASYNC_BUILDING_COMPLETE;
		switch(a_Option)
		{
		case MultiplayerBuildOption.Catapult:                 a_PlayerData.m_NumCatapults++; break;
		case MultiplayerBuildOption.EyeInTheSky:              a_PlayerData.m_NumEyeInTheSky++; break;
		case MultiplayerBuildOption.GoldMine:                 a_ZoneData.GoldMineUpgradeInt = 1; break;
		case MultiplayerBuildOption.GoldMineUpgrade2:         a_ZoneData.GoldMineUpgradeInt = 2; score = Constants.SCORE_ASYNC_BUILDING_UPGRADE_LEVEL_2_COMPLETE; break;
		case MultiplayerBuildOption.GoldMineUpgrade3:         a_ZoneData.GoldMineUpgradeInt = 3; score = Constants.SCORE_ASYNC_BUILDING_UPGRADE_LEVEL_3_COMPLETE; break;
		case MultiplayerBuildOption.GoldMineGlobalUpgrade:    a_ZoneData.GoldMineGlobalUpgradeInt = 1; score = Constants.SCORE_ASYNC_BUILDING_GOLD_MINE_GLOBAL_COMPLETE; break;
		case MultiplayerBuildOption.Barracks:                 a_ZoneData.BarracksStrengthUpgradeInt = 1; a_ZoneData.BarracksCapacityUpgradeInt = 1; break;
		case MultiplayerBuildOption.BarracksCapacityUpgrade2: a_ZoneData.BarracksCapacityUpgradeInt = 2; score = Constants.SCORE_ASYNC_BUILDING_UPGRADE_LEVEL_2_COMPLETE; break;
		case MultiplayerBuildOption.BarracksCapacityUpgrade3: a_ZoneData.BarracksCapacityUpgradeInt = 3; score = Constants.SCORE_ASYNC_BUILDING_UPGRADE_LEVEL_3_COMPLETE; break;
		case MultiplayerBuildOption.BarracksStrengthUpgrade2: a_ZoneData.BarracksStrengthUpgradeInt = 2; score = Constants.SCORE_ASYNC_BUILDING_UPGRADE_LEVEL_2_COMPLETE; break;
		case MultiplayerBuildOption.BarracksStrengthUpgrade3: a_ZoneData.BarracksStrengthUpgradeInt = 3; score = Constants.SCORE_ASYNC_BUILDING_UPGRADE_LEVEL_3_COMPLETE; break;
		case MultiplayerBuildOption.SheepFarm:                a_ZoneData.SheepFarmUpgradeInt = 1; a_ZoneData.SheepFarmLastTickRoundInt = a_Round; break;
		case MultiplayerBuildOption.SheepFarmUpgrade2:        a_ZoneData.SheepFarmUpgradeInt = 2; score = Constants.SCORE_ASYNC_BUILDING_UPGRADE_LEVEL_2_COMPLETE; break;
		case MultiplayerBuildOption.SheepFarmUpgrade3:        a_ZoneData.SheepFarmUpgradeInt = 3; score = Constants.SCORE_ASYNC_BUILDING_UPGRADE_LEVEL_3_COMPLETE; break;
		}
		a_PlayerData.m_Score += score;
	}

	// Counts are stored in one byte, and 255 reads back as -1.
	private static int ClampCount(int a_Count)
	{
		return Mathf.Min(a_Count, 254);
	}

	private void ShowGameOver()
	{
		m_AsyncGameData.m_HasShownGameOverActions = true;
		SetPhase(MultiplayerPhase.GameIsOver);
		foreach(MultiplayerZone zone in m_AllZones)
		{
			zone.DisplayPublicZoneData(zone.LiveRoundZoneData, false);
		}

		int winner = GetWinner(m_AsyncGameData);
		string winnerName = winner >= 0 && winner < PlayerData.Length ? PlayerData[winner].Alias : string.Empty;
		AsyncReferenceHelper.m_Instance.m_GameOverPanel.ShowGameOver(winner == GetCurrentDevicePlayerIndex(), winnerName);
	}
	#endregion
}
