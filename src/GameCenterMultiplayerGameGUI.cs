/*
 * Drives one row of a multiplayer game list and the per-player panels used in a game.
 * GameCenterMultiplayerGameGUI holds one of three game sources: a Game Center turn-based match, a
 * JALVIBEX server GameData record decoded into AsyncGameData, or a hotseat match with a local ID.
 * UpdateLabelData turns whichever source is set into round, turn, time and knight-icon displays,
 * and runs again whenever new Game Center player data arrives. The row's buttons either load the
 * game through GameLevelAsyncManager after a short delay, or delete it through confirmation popups
 * whose handlers log analytics and abandon penalties. KnightIcons switches one player slot's
 * icons, and PlayerWrapper resolves names, leaderboard stats and ranking labels for one player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCenterMultiplayerGameGUI : MonoBehaviour
{
	/// <summary>
	/// Set from code rather than the inspector; the hotseat delete and info actions report back
	/// through it, so it must be assigned before those run.
	/// </summary>
	[HideInInspector]
	public GameCenterMultiplayerCustomGUI m_Manager;
	
	public UIDragPanelContents m_DragPanelContents;
	public UILabel m_RoundDescriptionLabel;
	
	public UILabel m_RoundNumLabel;
	public UILabel m_CurrentTurnLabel;
	public UILabel m_LastActionTimeLabel;

	public UIButton m_LoadGameButton;
	
	public GameObject m_2PlayerVS;
	public GameObject m_3PlayerVS;
	public GameObject m_4PlayerVS;

	/// <summary>
	/// One entry per player slot, indexed like the match participants; slot i counts as in the game
	/// when i is below the participant count.
	/// </summary>
	public KnightIcons[] m_KnightPlayers;
	
	public UIImageButton m_DeleteButton;
	/// <summary>
	/// Faded to zero alpha whenever the delete option is hidden, at the same moment m_DeleteButton
	/// is deactivated.
	/// </summary>
	public UIWidget[] m_DeleteWidgets;
	
	/// <summary>
	/// Three sources can feed this row: this match, m_JALVIBEXGameData, or this match flagged as
	/// hotseat. UpdateLabelData checks the match first, so a non-null match takes priority over
	/// server data.
	/// </summary>
	private GKTurnBasedMatch m_GameCenterMatch;
	
	private bool m_GameIsHotseat;
	/// <summary>
	/// Stays -1 until SetHotSeatMatch supplies the local hotseat game ID that the load and delete
	/// paths pass on.
	/// </summary>
	private int m_HotseatGameID = -1;
	
	/// <summary>
	/// Replaced only when decoding m_JALVIBEXGameData succeeds; null means the server game has no
	/// saved state, and the row is then shown as a new game.
	/// </summary>
	private AsyncGameData m_AsyncGameData;
	private GameData m_JALVIBEXGameData;

    public GKTurnBasedMatch GameCenterMatch
    {
        get { return m_GameCenterMatch; }
    }

    public GameData JALVIBEXGameData
    {
        get { return m_JALVIBEXGameData; }
    }

    public AsyncGameData AsyncGameData
    {
        get { return m_AsyncGameData; }
    }

    public bool GameIsHotseat
    {
        get { return m_GameIsHotseat; }
    }

    public int HotseatGameID
    {
        get { return m_HotseatGameID; }
    }
	
	/// <summary>
	/// Delete controls start hidden each time the row is enabled. The static event subscription is
	/// paired with the removal in OnDisable, so a disabled row stops receiving refreshes.
	/// </summary>
	private void OnEnable() 
	{
		HideDeleteButton();
		
		GameCenterAsyncGameManager.NewGameCenterPlayerDataReceived += NewPlayerDataReceived;
	}
	
	private void OnDisable() 
	{
		GameCenterAsyncGameManager.NewGameCenterPlayerDataReceived -= NewPlayerDataReceived;
	}
	
	/// <summary>
	/// Re-renders the labels when new Game Center player data arrives, so raw player IDs shown as
	/// fallbacks can be replaced by aliases.
	/// </summary>
	private void NewPlayerDataReceived()
	{
		UpdateLabelData();
	}
	
	/// <summary>
	/// Selects a Game Center match as a non-hotseat game and renders it immediately.
	/// </summary>
	public void SetTurnBasedMatch(GKTurnBasedMatch a_Match)
	{
		m_GameCenterMatch = a_Match;
		m_GameIsHotseat = false;
		
		UpdateLabelData();
	}

    /// <summary>
    /// Stores a server game and decodes its base64 payload into AsyncGameData. The match field is
    /// left unchanged, so UpdateLabelData renders this data only while m_GameCenterMatch is null.
    /// </summary>
    public void SetTurnBasedMatch(GameData a_GameData)
    {
        m_JALVIBEXGameData = a_GameData;

        // An empty payload, or the literal text null in any letter case, is treated as no saved
        // state. Invalid base64 makes Convert.FromBase64String throw a FormatException before
        // m_AsyncGameData changes.
        if (m_JALVIBEXGameData != null && !string.IsNullOrEmpty(m_JALVIBEXGameData.m_GameData) && m_JALVIBEXGameData.m_GameData.ToLower() != "null")
        {
            // Got game data - lets deserialize it now.
            byte[] bytes = Convert.FromBase64String(m_JALVIBEXGameData.m_GameData);

            AsyncGameData newAsyncGameData = new AsyncGameData();
            newAsyncGameData.m_GameIsHotseat = false;
            newAsyncGameData.LoadFromBytes(bytes, true);

            // A failed load keeps whatever m_AsyncGameData held before rather than clearing it.
            if (newAsyncGameData.m_LoadedSuccessfully)
            {
                m_AsyncGameData = newAsyncGameData;
            }
        }

        m_GameIsHotseat = false;

        UpdateLabelData();
    }
	
	public GKTurnBasedMatch GetTurnBasedMatch()
	{
		return m_GameCenterMatch;
	}

    public GameData GetJALVIBEXGameData()
    {
        return m_JALVIBEXGameData;
    }

    /// <summary>
    /// Hotseat games use the same GKTurnBasedMatch type as online ones; only the flag and the ID
    /// mark them as local.
    /// </summary>
    public void SetHotSeatMatch(GKTurnBasedMatch a_HotseatMatch, int a_HotseatGameID)
    {
        m_GameCenterMatch = a_HotseatMatch;
        m_HotseatGameID = a_HotseatGameID;
        m_GameIsHotseat = true;

        UpdateLabelData();
    }


	
	/// <summary>
	/// Updates the label data for the current game. Updates the round number, round time, and current player.
	/// </summary>
	private void UpdateLabelData()
	{
		// Game Center path: the round is parsed from the match message, with a fallback to locally
		// cached match bytes when the message is empty.
		if (m_GameCenterMatch != null)
		{
			string gameMessage = m_GameCenterMatch.message;
			if(!string.IsNullOrEmpty(gameMessage))
			{
				// Round number
				const string ROUND_STRING = "Round ";
				// Only the last occurrence of the prefix counts. The substring skips the prefix
				// and drops the final character, so a message ending in Round 3. yields 3. If the
				// prefix never appears, the round label keeps its earlier text.
				int lastRoundIndex = gameMessage.LastIndexOf(ROUND_STRING);
                
                
                if (lastRoundIndex >= 0)
				{
					int roundStartIndex = lastRoundIndex + ROUND_STRING.Length;
					string roundSubstring = gameMessage.Substring(roundStartIndex , gameMessage.Length - 1 - roundStartIndex);
					
					int roundEndIndex;
					// When the parsed text is not an integer, ended matches show a dash and all
					// other matches show 1.
					if (int.TryParse(roundSubstring, out roundEndIndex))
					{
						// Got round number!
						m_RoundNumLabel.text = roundEndIndex.ToString();
					}
					else
					{
						Debug.Log("Failed to get round number from game message [" + gameMessage + "]. Defaulting to 1");
						
						if (m_GameCenterMatch.status == GKTurnBasedMatchStatus.Ended)
						{
							m_RoundNumLabel.text = "-";
						}
						else
						{
							m_RoundNumLabel.text = "1";
						}
					}
				}
			}
			else
            {
				// If we couldnt find the round number from the Game Center game message, 
				// then try to find what round number it is from the local AsyncGameData
                Debug.Log("Game message is empty or null, trying to find it from cached game data...");

				// The cached bytes are decoded only to read GameRound, which is zero-based: a
				// stored GameRound of 2 shows round 3. Data without players leaves roundNumber at
				// -1, which leads to the same dash-or-1 fallback.
				byte[] bytes = GameCenterAsyncGameManager.LoadMatchDataLocally(m_GameCenterMatch);

				int roundNumber = -1;
				
                if (bytes != null && bytes.Length > 0)
				{
					AsyncGameData newAsyncGameData = new AsyncGameData();
					newAsyncGameData.LoadFromBytes(bytes, true);
					
					if (newAsyncGameData.m_LoadedSuccessfully && newAsyncGameData.m_Players != null && newAsyncGameData.m_Players.Length > 0)
					{
						roundNumber = newAsyncGameData.GameRound + 1;
					}
				}
				
				if (roundNumber < 0)
				{
					if (m_GameCenterMatch.status == GKTurnBasedMatchStatus.Ended)
					{
						m_RoundNumLabel.text = "-";
					}
					else
					{
						m_RoundNumLabel.text = "1";
					}
				}
				else
                {
					m_RoundNumLabel.text = roundNumber.ToString();
				}
            }
			
			// Current Player
			
			// Get the current player ID
			int playerIndex = -1;
			// The participant count decides both the VS layout and which knight slots count as in
			// the game.
			int maxPlayers = m_GameCenterMatch.participants.Count;
			
			string playerAlias = String.Empty;
			
			List<int> playersWhoWereDefeated = new List<int>();
			
			// For running matches the turn label names the current participant; for ended matches
			// it names the winner.
			if (m_GameCenterMatch.status != GKTurnBasedMatchStatus.Ended)
			{
				GKTurnBasedParticipant currentTurnParticipant = m_GameCenterMatch.currentParticipant;
				// When no current participant is reported, the first participant is assumed to be
				// on turn.
				if (currentTurnParticipant == null)
				{
					currentTurnParticipant = m_GameCenterMatch.participants[0];
				}
				
				for (int participantIndex = 0; participantIndex < m_GameCenterMatch.participants.Count; participantIndex++)
				{
					// Any outcome other than None or First marks the slot as defeated for the
					// icons. playerIndex records the first slot whose playerId matches the current
					// participant.
					if (m_GameCenterMatch.participants[participantIndex].matchOutcome != GKTurnBasedMatchOutcome.None &&
					    m_GameCenterMatch.participants[participantIndex].matchOutcome != GKTurnBasedMatchOutcome.First)
					{
						playersWhoWereDefeated.Add(participantIndex);
					}
					
					if (playerIndex < 0 && m_GameCenterMatch.participants[participantIndex].playerId == currentTurnParticipant.playerId)
					{
						playerIndex = participantIndex;
					}
				}
				
				string gameCenterID = currentTurnParticipant.playerId;
				
                // The alias comes from cached Game Center player data. Until that player is
                // cached, the raw ID is shown, and NewPlayerDataReceived triggers another pass
                // later. An empty alias falls back to a translated Player label numbered from 1.
                GameCenterPlayer currentTurnPlayer = GameCenterAsyncGameManager.GetGameCenterPlayerFromID(gameCenterID);
				if (currentTurnPlayer == null)
				{
					playerAlias = gameCenterID;
				}
                else
                {
                    playerAlias = currentTurnPlayer.alias;
                }
				
				// Couldnt find that player. Default to just "Player [playerNum]"
                if (string.IsNullOrEmpty(playerAlias))
				{
					playerAlias = I18nManager.GetTranslatedString("Player") + " " + (playerIndex + 1);
				}
				
				// Hotseat IDs carry a two-character suffix, so removing the last two characters
				// turns an ID such as abc-2 into abc. This result replaces any alias found above.
				if (m_GameIsHotseat)
				{
					// Strip of the "-1/2/3/4" from the player alias (identifier for hotseat)
					playerAlias = gameCenterID.Substring(0, gameCenterID.Length - 2);
				}
				
				m_CurrentTurnLabel.text = playerAlias + "'s " + I18nManager.GetTranslatedString("Turn");
			}
			else
			{
				// Game is completed
				for (int participantIndex = 0; participantIndex < m_GameCenterMatch.participants.Count; participantIndex++)
				{
					// The first participant whose outcome is First or Won is named as the winner.
					// If no participant has either outcome, the turn label keeps its previous text
					// and no slot is marked as on turn.
					if (m_GameCenterMatch.participants[participantIndex].matchOutcome == GKTurnBasedMatchOutcome.First ||
					    m_GameCenterMatch.participants[participantIndex].matchOutcome == GKTurnBasedMatchOutcome.Won)
					{
						playerIndex = participantIndex;
						
						string gameCenterID = m_GameCenterMatch.participants[participantIndex].playerId;
						
                        GameCenterPlayer currentTurnPlayer = GameCenterAsyncGameManager.GetGameCenterPlayerFromID(gameCenterID);
						if (currentTurnPlayer == null)
						{
							playerAlias = gameCenterID;
						}
                        else
                        {
                            playerAlias = currentTurnPlayer.alias;
                        }
						
						if (m_GameIsHotseat)
						{
							// Strip of the "-1/2/3/4" from the player alias (identifier for hotseat)
							playerAlias = gameCenterID.Substring(0, gameCenterID.Length - 2);
						}

                        m_CurrentTurnLabel.text = playerAlias + " " + I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.Won") + "!";
						break;
					}
				}
			}

			// At most one VS layout is active; participant counts outside 2 to 4 hide all three.
			m_2PlayerVS.SetActive(maxPlayers == 2);
			m_3PlayerVS.SetActive(maxPlayers == 3);
			m_4PlayerVS.SetActive(maxPlayers == 4);
			
			// Each slot is in the game when its index is below the participant count, on turn when
			// it equals playerIndex, and defeated when collected above. The defeated list stays
			// empty for ended matches.
			for (int i = 0; i < m_KnightPlayers.Length; i++)
			{
				bool isInGame = i < maxPlayers;
				bool isPlayersTurn = (i == playerIndex);
				bool isPlayerDefeated = playersWhoWereDefeated.Contains(i);
				
				m_KnightPlayers[i].UpdateIcons(isInGame, isPlayersTurn, isPlayerDefeated);
			}

			// Turn time

            DateTime lastActionTime = DateTime.MinValue;

            // Check each player.

			foreach (GKTurnBasedParticipant participant in m_GameCenterMatch.participants)
			{
                // The last action is the latest of every participant's last turn date and the
                // match creation date, starting from DateTime.MinValue.
                if (participant.lastTurnDate > lastActionTime)
                {
                    lastActionTime = participant.lastTurnDate;
                }
			}

            // Check the creation date.

            if (m_GameCenterMatch.creationDate > lastActionTime)
            {
                lastActionTime = m_GameCenterMatch.creationDate;
            }

            // Update the UI text.

            if (lastActionTime.Year < 1971 == true)
            {
                // Seems like the lastTurnDate is inited to a random epoc value - so if we get a year far far back, then we show no time
                m_LastActionTimeLabel.text = String.Empty;
            }
            else
            {
                // Elapsed time is measured against DateTime.UtcNow, so lastActionTime is treated
                // as a UTC value here.
                TimeSpan matchDateDifference = DateTime.UtcNow - lastActionTime;
                
                m_LastActionTimeLabel.text = PrettyPrintTimeSpan(matchDateDifference);
            }
		}
        else if (m_JALVIBEXGameData != null)
        {
            // Server path: with decoded state, the round is GameRound plus one, and the turn or
            // the winner comes from AsyncGameData.
            if (m_AsyncGameData != null)
            {
                m_RoundNumLabel.text = (m_AsyncGameData.GameRound + 1).ToString();
                
                // Current Player
                
                // Get the current player ID
                int playerIndex = -1;
                // Two players are assumed when the server record has no player list.
                int maxPlayers = 2;
                if (m_JALVIBEXGameData.m_Players != null)
                {
                    maxPlayers = m_JALVIBEXGameData.m_Players.Count;
                }
                
                if (m_JALVIBEXGameData.m_GameStatus == GameData.Status.Active)
                {
                    // The game is still going
                    playerIndex = m_AsyncGameData.m_CurrentPlayerIndex;

                    // Names come from the server player list, with the first character of the user
                    // ID removed. The translated Player label numbered from 1 is used when the
                    // list is missing or too short for the index.
                    string playerAlias = I18nManager.GetTranslatedString("Player") + " " + (playerIndex + 1);

                    if (m_JALVIBEXGameData.m_Players != null && m_JALVIBEXGameData.m_Players.Count > (playerIndex))
                    {
                        playerAlias = m_JALVIBEXGameData.m_Players[playerIndex].m_UserID.Substring(1);
                    }

                    m_CurrentTurnLabel.text = playerAlias + "'s " + I18nManager.GetTranslatedString("Turn");
                }
                else
                {
                    // The game is ended, find the player that won the game

                    for (int i = 0; i < m_AsyncGameData.m_Players.Length; i++)
                    {
                        // The winner is the first async player never defeated, which is marked by
                        // a negative m_DefeatedInRound.
                        if (m_AsyncGameData.m_Players[i].m_DefeatedInRound < 0)
                        {
                            playerIndex = i;
                            break;
                        }
                    }

                    string playerAlias = I18nManager.GetTranslatedString("Player") + " " + (playerIndex + 1);

                    if (m_JALVIBEXGameData.m_Players != null && m_JALVIBEXGameData.m_Players.Count > (playerIndex))
                    {
                        playerAlias = m_JALVIBEXGameData.m_Players[playerIndex].m_UserID.Substring(1);
                    }

                    m_CurrentTurnLabel.text = playerAlias + " " + I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.Won") + "!";
                }
                


                m_2PlayerVS.SetActive(maxPlayers == 2);
                m_3PlayerVS.SetActive(maxPlayers == 3);
                m_4PlayerVS.SetActive(maxPlayers == 4);
                                          
                // Unlike the Game Center path, the turn highlight follows m_CurrentPlayerIndex
                // even after the game has ended. Slots past the end of the async player array
                // never count as defeated.
                for (int i = 0; i < m_KnightPlayers.Length; i++)
                {
                    bool isInGame = i < maxPlayers;
                    bool isPlayersTurn = (i == m_AsyncGameData.m_CurrentPlayerIndex);

                    bool isPlayerDefeated = false;
                    if (m_AsyncGameData.m_Players.Length > i)
                    {
                        if (m_AsyncGameData.m_Players[i].m_DefeatedInRound >= 0)
                        {
                            isPlayerDefeated = true;
                        }
                    }

                    m_KnightPlayers[i].UpdateIcons(isInGame, isPlayersTurn, isPlayerDefeated);
                }



                // Server games show no last-action time. The ranked or friendly prefix further
                // down is added only for Game Center matches.
                m_LastActionTimeLabel.text = String.Empty;

            }
            else
            {
                // new game
                m_RoundNumLabel.text = "1";

                // Without decoded state the game is treated as brand new: round 1, with the first
                // listed player on turn.
                string playerAlias = I18nManager.GetTranslatedString("Player") + " 1";

                if (m_JALVIBEXGameData.m_Players != null && m_JALVIBEXGameData.m_Players.Count > 0)
                {
                    playerAlias = m_JALVIBEXGameData.m_Players[0].m_UserID.Substring(1);
                }

                m_CurrentTurnLabel.text = playerAlias + "'s " + I18nManager.GetTranslatedString("Turn");

                m_LastActionTimeLabel.text = String.Empty;

                int maxPlayers = 2;
                if (m_JALVIBEXGameData.m_Players != null)
                {
                    maxPlayers = m_JALVIBEXGameData.m_Players.Count;
                }

                m_2PlayerVS.SetActive(maxPlayers == 2);
                m_3PlayerVS.SetActive(maxPlayers == 3);
                m_4PlayerVS.SetActive(maxPlayers == 4);
                                          
                for (int i = 0; i < m_KnightPlayers.Length; i++)
                {
                    bool isInGame = i < maxPlayers;
                    bool isPlayersTurn = (i == 0);

                    bool isPlayerDefeated = false;

                    m_KnightPlayers[i].UpdateIcons(isInGame, isPlayersTurn, isPlayerDefeated);
                }
            }

        }
		else
		{
			// Reached only when neither source is set; both labels then show the text NULL.
			Debug.LogError("Can't get player data as game center match data is null!");
			m_RoundNumLabel.text = "NULL";
			m_CurrentTurnLabel.text = "NULL";
		}


        if (m_GameCenterMatch != null)
        {
            // Prefixes the time text, which may be empty, with an upper-case ranked or friendly
            // tag. This must run after the time label has been written.
            if (GameCenterAsyncRankingManager.MatchIsRanked(m_GameCenterMatch))
            {
                m_LastActionTimeLabel.text = I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.Ranked", TextCase.UpperCase) + " " + m_LastActionTimeLabel.text;
            }
            else
            {
                m_LastActionTimeLabel.text = I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.Friendly", TextCase.UpperCase) + " " + m_LastActionTimeLabel.text;
            }
        }
	}
	
	
	public void LoadGamePressed()
	{
        // At least one source is needed. The loading screen is shown first, and the actual load is
        // deferred.
        if (m_GameCenterMatch == null && m_JALVIBEXGameData == null)
        {
            Debug.LogError("Game center match and JALVIBEX Server match are both null!");
            return;
        }
		
		LoadingScreen.ShowGenericLoadingScreen();
		LoadingScreen.UpdateProgressBarValue(0);
		LoadingScreen.NotifyLoadingScene("scAsync2Player");
		
        // The delay coroutine is started on the persistent instance, so it belongs to that object,
        // and disabling this row does not stop it.
        PersistentScript.m_Instance.StartCoroutine(LoadGamePressedDelayed(1f));
	}

    IEnumerator LoadGamePressedDelayed(float a_Delay)
    {
        yield return PersistentScript.m_Instance.StartCoroutine(HelperFunctions.WaitForSecondsRealtime(a_Delay));

        
        // Hotseat games load with the stored hotseat ID and the participant count. Every other row
        // takes the server branch, which resets m_NumRoundsForGame to 0, clears the current Game
        // Center match and passes on m_AsyncGameData and m_JALVIBEXGameData.
        if (m_GameIsHotseat)
        {
            Debug.Log("Now loading into hotseat game...");
            GameLevelAsyncManager.m_CurrentGCMatch = m_GameCenterMatch;
            GameLevelAsyncManager.LoadIntoHotseatAsyncGame(m_HotseatGameID, m_GameCenterMatch.participants.Count);
        }
        else
        {
            Debug.LogWarning("You have the JALVIBEX server match data - loading into level now...");
            GameLevelAsyncManager.m_NumRoundsForGame = 0;
            LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingGameSetup, null, null);
            GameLevelAsyncManager.m_CurrentGCMatch = null;
            GameLevelAsyncManager.m_AsyncGameData = m_AsyncGameData;
            GameLevelAsyncManager.m_CurrentJALVIBEXGame = m_JALVIBEXGameData;
            GameLevelAsyncManager.LoadIntoAsyncGame(false);
        }
    }
	
	/// <summary>
	/// Picks the confirm handler by game kind. Hotseat games use DoDeleteHotseatGame; ended,
	/// friendly or match-less games use DoDeleteGame; running ranked matches use
	/// DoDeleteGameWithAbandonPenalty and show an extra warning text. Cancel always hides the popup
	/// and the delete controls.
	/// </summary>
	public void DeleteGamePressed()
	{
		if (m_GameIsHotseat)
		{
			// Delete hotseat game
			
			Debug.Log ("Deleting a hotseat game. No penalty.");
			PopupMessageManager.YesButtonPressed += DoDeleteHotseatGame;
			PopupMessageManager.NoButtonPressed +=	CancelDeleteGame;
			
			PopupMessageManager.ShowPopup(I18nManager.GetTranslatedString("Popup.DeleteHotseatGame"),false,true,true,true);
		}
		else
		{
			// A null match also lands here, so server rows get the plain delete prompt.
			if (m_GameCenterMatch == null || m_GameCenterMatch.status == GKTurnBasedMatchStatus.Ended ||
			    !GameCenterAsyncRankingManager.MatchIsRanked(m_GameCenterMatch))
			{
				// Game has ended. No penalty.
				
				Debug.Log ("Deleting a game that has already ended or is friendly. No penalty.");
				PopupMessageManager.YesButtonPressed += DoDeleteGame;
				PopupMessageManager.NoButtonPressed +=	CancelDeleteGame;
				
				PopupMessageManager.ShowPopup(I18nManager.GetTranslatedString("Popup.DeleteGame"),false,true,true,true);
			}
			else
			{
				Debug.Log ("Deleting a game that is in progress. Penalty of abandoning!");
				// Game is in progress. Penalty of quitting

				PopupMessageManager.YesButtonPressed += DoDeleteGameWithAbandonPenalty;
				PopupMessageManager.NoButtonPressed +=	CancelDeleteGame;
				
				PopupMessageManager.ShowPopup(I18nManager.GetTranslatedString("Popup.DeleteGame") + " " + I18nManager.GetTranslatedString("Popup.AbandonedGameRecord"), false,true,true,true);
			}
		}
	}
	
	/// <summary>
	/// Removes the local hotseat save by its ID, then tells the manager so the list can react.
	/// </summary>
	private void DoDeleteHotseatGame()
	{
		PopupMessageManager.HidePopup();
		HideDeleteButton();
		
		GameLevelAsyncManager.DeleteHotseatGame(m_HotseatGameID);
		m_Manager.HotseatGameDeleted();
	}
	
	private void DoDeleteGame()
	{
		DoDeleteGame(true);
	}
	
	/// <summary>
	/// The flag lets the abandon path skip this plain analytics entry and log its own entry with
	/// the abandon marker, so each deletion is logged once.
	/// </summary>
	private void DoDeleteGame(bool a_LogAnalytics = true)
	{
	    if (a_LogAnalytics)
		{
			LogGameRemovedToAnalytics(m_GameCenterMatch, false);
		}
		
		PopupMessageManager.HidePopup();
		HideDeleteButton();

		GameCenterAsyncGameManager.RemoveMatch(m_GameCenterMatch);
	}
	
	/// <summary>
	/// Deletes first, then records the abandonment: an analytics entry, a stored quit marker keyed
	/// by the match ID with the local date as long text, and one point on the abandoned leaderboard
	/// when the match is ranked.
	/// </summary>
	private void DoDeleteGameWithAbandonPenalty()
	{
		DoDeleteGame(false);
		LogGameRemovedToAnalytics(m_GameCenterMatch, true);

        Debug.Log("You abandoned this game - adding one game abaonded score!");

        SecurePlayerPrefsiCloud.SetString("GQuit" + m_GameCenterMatch.matchId, DateTime.Now.ToLongDateString());

        if (GameCenterAsyncRankingManager.MatchIsRanked(m_GameCenterMatch))
        {
		    GameCenterAsyncRankingManager.AddPointsToLeaderboard("grp.sctd.async.abandoned", 1);
        }
    }
	
	/// <summary>
	/// Sends a page view and an event with the same description, built from the match status and
	/// the participant count. A null match reports Unknown status and 0 players. Nothing is sent
	/// when the analytics object is null.
	/// </summary>
	private void LogGameRemovedToAnalytics(GKTurnBasedMatch a_Match, bool a_AbandonPenalty)
	{
		if (Google.analytics != null)
		{
			int numPlayers = 0;
			if (a_Match != null && a_Match.participants != null)
			{
				numPlayers = a_Match.participants.Count;
			}
			
			GKTurnBasedMatchStatus gameStatus = GKTurnBasedMatchStatus.Unknown;
			if (a_Match != null)
			{
				gameStatus = a_Match.status;
			}

			Google.analytics.logPageView("/SiegecraftTD v1.0.3 MP Game Removed " + gameStatus.ToString() + " " + (a_AbandonPenalty ? "Abandoned" : String.Empty) + " " + numPlayers + " Players");
			Google.analytics.logEvent("/SiegecraftTD v1.0.3",
				"Game",
				"Click",
				"MP Game Removed " + gameStatus.ToString() + " " + (a_AbandonPenalty ? "Abandoned" : String.Empty) + " " + numPlayers + " Players",
				numPlayers);
		}
	}

	
	private void CancelDeleteGame()
	{
		PopupMessageManager.HidePopup();
		HideDeleteButton();
	}
	
	/// <summary>
	/// Null entries in m_DeleteWidgets are skipped, but m_DeleteButton itself must be assigned.
	/// </summary>
	private void HideDeleteButton()
	{
		foreach (var item in m_DeleteWidgets)
		{
			if (item != null)
			{
				item.alpha = 0.0f;
			}
		}
		m_DeleteButton.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Hands this row to the manager so it can show the game's details.
	/// </summary>
	private void ShowGameInfoPressed()
	{
		m_Manager.ShowGameInfo(this);
	}
	
    /// <summary>
    /// Converts elapsed time into translated relative text by checking fixed thresholds from
    /// smallest to largest. For example, 90 minutes passes the minute checks and, with TotalHours
    /// of 1.5 below 2, reads as an hour ago. 80 hours gives TotalDays of 3.33, which prints 3 with
    /// the days text. Negative spans fall into the first case.
    /// </summary>
    public static string PrettyPrintTimeSpan(TimeSpan a_TimeSpan)
    {
        if (a_TimeSpan.TotalSeconds < 5)
        {
            return I18nManager.GetTranslatedString("Time.AMomentAgo");
        }
        else if (a_TimeSpan.TotalSeconds < 60)
        {
            return I18nManager.GetTranslatedString("Time.SecondsAgoPrefix") + " " + Mathf.FloorToInt((float)a_TimeSpan.TotalSeconds) + " " + I18nManager.GetTranslatedString("Time.SecondsAgo");
        }
        else if (a_TimeSpan.TotalMinutes < 2)
        {
            return I18nManager.GetTranslatedString("Time.AMinuteAgo");
        }
        else if (a_TimeSpan.TotalMinutes < 60)
        {
            return I18nManager.GetTranslatedString("Time.MinutesAgoPrefix") + " " + Mathf.FloorToInt((float)a_TimeSpan.TotalMinutes) + " " + I18nManager.GetTranslatedString("Time.MinutesAgo");
        }
        else if (a_TimeSpan.TotalHours < 2)
        {
            return I18nManager.GetTranslatedString("Time.AnHourAgo");
        }
        else if (a_TimeSpan.TotalHours < 24.5)
        {
            // Hours stay in use up to 24.5, so a span just over a day still reads in hours. From
            // there up to 1.5 days, a fixed one-day text is used.
            return I18nManager.GetTranslatedString("Time.HoursAgoPrefix") + " " + Mathf.FloorToInt((float)a_TimeSpan.TotalHours) + " " + I18nManager.GetTranslatedString("Time.HoursAgo");
        }
        else if (a_TimeSpan.TotalDays < 1.5)
        {
            return I18nManager.GetTranslatedString("Time.DayAgoPrefix") + " 1 " + I18nManager.GetTranslatedString("Time.DayAgo");
        }
        else if (a_TimeSpan.TotalDays < 31)
        {
            return I18nManager.GetTranslatedString("Time.DaysAgoPrefix") + " " + Mathf.FloorToInt((float)a_TimeSpan.TotalDays) + " " + I18nManager.GetTranslatedString("Time.DaysAgo");
        }
        else
        {
            return I18nManager.GetTranslatedString("Time.MoreThanAMonthAgo");
        } 
    }
}

/// <summary>
/// Icon set for one player slot, serializable so its objects can be assigned in the inspector.
/// </summary>
[Serializable]
public class KnightIcons
{
	public GameObject m_Parent;
	
	public GameObject m_Active;
	public GameObject m_Idle;
	public GameObject m_RIP;
	public GameObject m_Disabled;
	
	/// <summary>
	/// For every combination exactly one icon is active: Disabled when out of the game, RIP when
	/// defeated, and otherwise Active or Idle depending on whose turn it is.
	/// </summary>
	public void UpdateIcons(bool a_IsInGame, bool a_IsPlayersTurn, bool a_IsPlayerDefeated)
	{
		m_Active.SetActive(a_IsInGame && a_IsPlayersTurn && !a_IsPlayerDefeated);
		m_Idle.SetActive(a_IsInGame && !a_IsPlayersTurn && !a_IsPlayerDefeated);
		m_RIP.SetActive(a_IsInGame && a_IsPlayerDefeated);
		m_Disabled.SetActive(!a_IsInGame);
	}
}

/// <summary>
/// Display and data bundle for one player. It holds whichever of the async, Game Center and server
/// player records apply, and fills the simple and detailed view labels.
/// </summary>
[Serializable]
public class PlayerWrapper
{
	public GameObject m_SimpleViewParent;
	public GameObject m_DetailedViewParent;
	
	public UILabel m_SimplePlayerNameLabel;
	public UILabel m_SimplePlayerRankLabel;

    public UILabel m_DetailedPlayerNameLabel;
	
	public UILabel m_DetailedPlayerKnightsLabel;
	public UILabel m_DetailedPlayerCatapultsLabel;
	public UILabel m_DetailedPlayerEyeInTheSkyLabel;
	public UILabel m_DetailedPlayerScoreLabel;
	public UILabel m_DetailedPlayerRankLabel;
	public UILabel m_DetailedPlayerGCRankingLabel;

    public UISprite[] m_Flags;
	public GameObject[] m_CurrentPlayersTurnGameObjects;
	
	[HideInInspector]
	public AsyncPlayerData m_AsyncPlayerData;
	[HideInInspector]
	public GKTurnBasedParticipant m_GameCenterParticipant;
	[HideInInspector]
	public GameCenterPlayer m_GameCenterPlayer;
    [HideInInspector]
    public GameData.GamePlayer m_JALVIBEXGamePlayer;
    /// <summary>
    /// Used only for the numbered fallback name; it is -1 until assigned.
    /// </summary>
    private int m_PlayerIndex = -1;

    public int PlayerIndex
    {
        get { return m_PlayerIndex; }
        set { m_PlayerIndex = value; }
    }

    /// <summary>
    /// True for the server player matching the signed-in user, or for the TUTORIAL player when no
    /// user is signed in. A Game Center participant alone never counts.
    /// </summary>
    public bool IsCurrentDevice
    {
        get
        {
            if (m_JALVIBEXGamePlayer != null && JALVIBEXServerAsyncGameManager.CurrentUser != null &&
                m_JALVIBEXGamePlayer.m_UserID == JALVIBEXServerAsyncGameManager.CurrentUser.m_UserID)
            {
                return true;
            }
            else if (m_JALVIBEXGamePlayer != null && JALVIBEXServerAsyncGameManager.CurrentUser == null && 
                m_JALVIBEXGamePlayer.m_UserID == "TUTORIAL")
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// The participant ID takes priority over the cached player ID. The result is null when neither
    /// is set, and the leaderboard lookups below receive that value unchanged.
    /// </summary>
    public string GameCenterID
    {
		get
        {
			if (m_GameCenterParticipant != null)
            {
				return m_GameCenterParticipant.playerId;
			}
			else if (m_GameCenterPlayer != null)
			{
				return m_GameCenterPlayer.playerId;
			}
			
			return null;
		}
    }

    /// <summary>
    /// Reads the hotseat flag from the static GameLevelAsyncManager.m_AsyncGameData, so that must
    /// be set first; in hotseat mode m_AsyncPlayerData must also be non-null. Fallback order:
    /// hotseat name, then Game Center alias, then server user ID without its first character, then
    /// the numbered Player label.
    /// </summary>
    public string Alias
    {
		get 
        {
			if (GameLevelAsyncManager.m_AsyncGameData.m_GameIsHotseat)
			{
                // Hotseat
				if (!String.IsNullOrEmpty(m_AsyncPlayerData.m_HotSeatPlayerName))
				{
					return m_AsyncPlayerData.m_HotSeatPlayerName;
				}
            }
            else
            {
                // Game center
                if (m_GameCenterPlayer != null && !String.IsNullOrEmpty(m_GameCenterPlayer.alias))
				{
					return m_GameCenterPlayer.alias;
				}
                // JALVIBEX Server
                if (m_JALVIBEXGamePlayer != null)
                {
                    return m_JALVIBEXGamePlayer.m_UserID.Substring(1);
                }
            }
			
			return I18nManager.GetTranslatedString("Player") + " " + (PlayerIndex + 1);
		}
    }

    /// <summary>
    /// Same fallback order as Alias, but it uses the Game Center display name instead of the alias.
    /// </summary>
    public string DisplayName
    {
        get
        {
            if (GameLevelAsyncManager.m_AsyncGameData.m_GameIsHotseat)
            {
                // Hotseat
                if (!String.IsNullOrEmpty(m_AsyncPlayerData.m_HotSeatPlayerName))
                {
                    return m_AsyncPlayerData.m_HotSeatPlayerName;
                }
            }
            else
            {
                // Game center
                if (m_GameCenterPlayer != null && !String.IsNullOrEmpty(m_GameCenterPlayer.displayName))
                {
                    return m_GameCenterPlayer.displayName;
                }
                // JALVIBEX Server
                if (m_JALVIBEXGamePlayer != null)
                {
                    return m_JALVIBEXGamePlayer.m_UserID.Substring(1);
                }
            }

            return I18nManager.GetTranslatedString("Player") + " " + (PlayerIndex + 1);
        }
    }
	
	/// <summary>
	/// If the information is available in GameCenter, returns the number of games this player has played overall.
	/// If it is not available it returns -1
	/// </summary>
    public int TotalGamesPlayedInt
    {
        // Narrows the long score to int; the missing-value -1 stays -1.
        get { return (int)TotalGamesPlayed; }
    }

    public long TotalGamesPlayed
    {
        get
        {
            // Looks up the cached score for this player on the played leaderboard; -1 means no
            // score is cached.
            GameCenterScore score = GameCenterAsyncRankingManager.GetScoreForPlayerIDAndLeaderboardID(GameCenterID,
                                                                                                        "grp.sctd.async.competitive.played");
                                         
            if (score != null)
            {
                return score.value;
            }

            return -1;
        }
    }

    /// <summary>
	/// If the information is available in GameCenter, returns the number of games this player has won overall.
	/// If it is not available it returns -1
	/// </summary>
    public int TotalGamesWonInt
    {
        get { return (int)TotalGamesWon; }
    }

    public long TotalGamesWon
    {
        get
        {
            // Same lookup against the won leaderboard.
            GameCenterScore score = GameCenterAsyncRankingManager.GetScoreForPlayerIDAndLeaderboardID(GameCenterID,
                                                                                                        "grp.sctd.async.competitive.won");

            if (score != null)
            {
                return score.value;
            }

            return -1;
        }
    }

    /// <summary>
	/// If the information is available in GameCenter, returns the number of games this player has abandoned overall.
	/// If it is not available it returns -1
	/// </summary>
    public int TotalGamesAbandonedInt
    {
        get { return (int)TotalGamesAbandoned; }
    }

    public long TotalGamesAbandoned
    {
        get
        {
            // Same lookup against the abandoned leaderboard, which DoDeleteGameWithAbandonPenalty
            // increments.
            GameCenterScore score = GameCenterAsyncRankingManager.GetScoreForPlayerIDAndLeaderboardID(GameCenterID,
                                                                                                        "grp.sctd.async.abandoned");
            if (score != null)
            {
                return score.value;
            }

            return -1;
        }
    }

    /// <summary>
    /// Shows one of the two views and hides the other, skipping whichever parent is unassigned.
    /// </summary>
    public void ShowPlayerStatsView(bool a_ShowDetailed)
    {
        if (m_SimpleViewParent != null)
        {
            m_SimpleViewParent.SetActive(!a_ShowDetailed);
        }
        if (m_DetailedViewParent != null)
        {
            m_DetailedViewParent.SetActive(a_ShowDetailed);
        }
    }

    /// <summary>
    /// Starts from Alias and swaps in the translated Me label when the player is the local Game
    /// Center player, or passes the same server-user test as IsCurrentDevice.
    /// </summary>
    public void UpdatePlayerNameDisplay()
    {
        string playerName = Alias;
        if (GameCenterID == GameCenterBinding.playerIdentifier())
        {
            playerName = I18nManager.GetTranslatedString("Me");
        }

        if (m_JALVIBEXGamePlayer != null)
        {
            if ((JALVIBEXServerAsyncGameManager.CurrentUser == null && m_JALVIBEXGamePlayer.m_UserID == "TUTORIAL") ||
                (JALVIBEXServerAsyncGameManager.CurrentUser != null && m_JALVIBEXGamePlayer.m_UserID == JALVIBEXServerAsyncGameManager.CurrentUser.m_UserID))
            {
                playerName = I18nManager.GetTranslatedString("Me");
            }
        }

        if (m_SimplePlayerNameLabel != null)
        {
            m_SimplePlayerNameLabel.text = playerName;
        }
        if (m_DetailedPlayerNameLabel != null)
        {
            m_DetailedPlayerNameLabel.text = playerName;
        }
    }

    public void UpdateNumDirigibles(int a_NumDirigibles)
    {
        if (m_DetailedPlayerEyeInTheSkyLabel != null)
        {
            m_DetailedPlayerEyeInTheSkyLabel.text = a_NumDirigibles.ToString();
        }
    }

    /// <summary>
    /// Knights are capped for display: 12 knights with a cap of 10 show 10 / 10. Null player data
    /// only logs an error and leaves every label unchanged.
    /// </summary>
    public void UpdatePlayerStatsDisplay(AsyncPlayerData a_PlayerData, int a_KnightsCap, int a_Rank)
    {
        if (a_PlayerData != null)
        {
            if (m_DetailedPlayerKnightsLabel != null)
            {
                int playerKnights = a_PlayerData.m_Knights;
                if (playerKnights > a_KnightsCap)
                {
                    playerKnights = a_KnightsCap;
                }
                m_DetailedPlayerKnightsLabel.text = playerKnights + " / " + a_KnightsCap;
            }
            if (m_DetailedPlayerCatapultsLabel != null)
            {
                m_DetailedPlayerCatapultsLabel.text = a_PlayerData.m_NumCatapults.ToString();
            }
            UpdateNumDirigibles(a_PlayerData.m_NumEyeInTheSky);
            if (m_DetailedPlayerScoreLabel != null)
            {
                m_DetailedPlayerScoreLabel.text = a_PlayerData.m_Score.ToString();
            }
            
            // rank
            string playerRank = a_Rank.ToString();

            if (m_SimplePlayerRankLabel != null)
            {
                m_SimplePlayerRankLabel.text = playerRank;
            }
            if (m_DetailedPlayerRankLabel != null)
            {
                m_DetailedPlayerRankLabel.text = playerRank;
            }
            
            UpdatePlayerGCRanking();
        }
        else
        {
            Debug.LogError("Player data is null - cant update!");
        }
    }

    /// <summary>
    /// Prefers the global rating stored in m_AsyncPlayerData when it is zero or more. Otherwise it
    /// uses the cached competitive leaderboard score, or an ellipsis while none is cached. This
    /// reads the field m_AsyncPlayerData, not the data passed to UpdatePlayerStatsDisplay.
    /// </summary>
    public void UpdatePlayerGCRanking()
    {
        if (m_DetailedPlayerGCRankingLabel != null)
        {
            // game center ranking
            if (m_AsyncPlayerData != null && m_AsyncPlayerData.m_GlobalRating >= 0)
            {
                m_DetailedPlayerGCRankingLabel.text = m_AsyncPlayerData.m_GlobalRating.ToString();
            }
            else
            {
                GameCenterScore score = GameCenterAsyncRankingManager.GetScoreForPlayerIDAndLeaderboardID(GameCenterID, "grp.sctd.async.competitive");
                if (score != null)
                {
                    m_DetailedPlayerGCRankingLabel.text = score.value.ToString();
                }
                else
                {
                    m_DetailedPlayerGCRankingLabel.text = "...";
                }
            }
        }
    }

    /// <summary>
    /// Toggles every assigned turn marker together; null entries are skipped.
    /// </summary>
    public void UpdateCurrentTurnDisplay(bool a_IsMyTurn)
    {
        if (m_CurrentPlayersTurnGameObjects != null)
        {
			foreach (var item in m_CurrentPlayersTurnGameObjects)
			{
				if (item != null)
				{
                	item.SetActive(a_IsMyTurn);
				}
			}
        }
    }
	
	public void SetFlagsToGrey()
	{
	}
}
