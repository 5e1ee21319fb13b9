/*
 * Drives a Unity UI panel that shows one map zone's details in a turn-based multiplayer game, and
 * runs the flow for picking an attack target. ZoneSelected is the entry point for clicks on zones.
 * In normal mode it opens or closes the popup through ShowPopup and HidePopup. While
 * SelectingAttackTarget is set, it checks that the clicked zone is a valid adjacent enemy, and
 * FinishSelectingNumKnightsAndCatapultsForAttack later submits the attack to the manager.
 * GetZoneDataToDisplay picks which round's stored zone snapshot to show, and UpdateDetailsLabels
 * turns that snapshot into label text. SlideOpen and SlideClosed set the slide state that
 * UpdateSlideMovement animates every frame, and they raise static events so other UI can react.
 */
using UnityEngine;
using System.Linq;
using System;

public class ZoneStats : MonoBehaviour
{
	public GameLevelAsyncManager m_Manager;
	public ZoneActionButtons m_ZoneActionButtons;
	public GameObject m_RootObject;
	public UILabel m_ZoneActionsLabel;
	public UILabel m_ZoneTimeCounterLabel;
	public UISprite m_ZoneActionSprite;
	public UISprite m_ActionSeparatorSprite;
	public UISlider m_ActionProgressBar;
	public UILabel m_ZoneNameLabel;
	public UILabel m_OwnerNameLabel;
	public UILabel m_GoldCountLabel;
	public UILabel m_NumTowersCountLabel;
	public UILabel m_ZoneGoldMineUpgradeLabel;
	public UILabel m_ZoneGoldMineGlobalBonusLabel;
	public UILabel m_ZoneBarracksStrengthUpgradeLabel;
	public UILabel m_ZoneBarracksCapacityUpgradeLabel;
	public UISprite m_ZoneSheepFarmSprite;
	public UILabel m_ZoneSheepFarmUpgradeLevel;
	public UISprite m_SlideUpDownArrow;

	/// <summary>
	/// Backing field for ZoneBeingActioned, the zone whose details are shown. It is null while the
	/// popup is hidden, because HidePopup clears it. ZoneSelected, GetZoneDataToDisplay and the
	/// attack flow all read it.
	/// </summary>
	private MultiplayerZone m_ZoneBeingActioned;
	public MultiplayerZone ZoneBeingActioned
	{
		get{return m_ZoneBeingActioned;}
		set{m_ZoneBeingActioned = value;}
	}
	/// <summary>
	/// Set in Awake from the root's scene-placed local y, so that authored position counts as fully
	/// open; a y of 0 counts as closed.
	/// </summary>
	private float m_FullYPosition;
	private float m_TargetYPosition;
	private float m_StartYPosition;
	
	/// <summary>
	/// Slide length in seconds. If it is zero or less, elapsed is never below it, so a
	/// non-immediate slide leaves the panel where it is.
	/// </summary>
	public float m_SlideDuration = 1f;
	/// <summary>
	/// Any value at or above m_SlideDuration means no slide is running. SlideOpen and SlideClosed
	/// reset it to 0 to start one, or set it to the duration when snapping.
	/// </summary>
	private float m_SlideTimeElapsed;

	private bool m_IsShowingFullDetails;

	public GameObject m_OverlayToShow;

	/// <summary>
	/// Sprite names that UpdateDetailsLabels and GetBuildSpriteName assign to m_ZoneActionSprite
	/// for each action or build option; the empty-action name is also the fallback for unknown
	/// build options.
	/// </summary>
	public string m_NoActionSpriteName = "empty";
	public string m_AttackActionSpriteName = "attack";
	public string m_TrainActionSpriteName = "train";
	public string m_BuildActionSpriteName = "build";
	public string m_MineActionSpriteName = "mine";
	public string m_BuildDirigibleSpriteName = "deploy_dirigible";
	public string m_BuildSheepFarmSpriteName = "farm";
	public string m_BuildGoldMineSpriteName = "Build_Mine";
	public string m_BuildBarracksSpriteName = "build_barracks";
	public string m_BuildCatapultSpriteName = "catapult";

	public UISprite m_TitleBackground;

	/// <summary>
	/// Raised by SlideOpen and SlideClosed. HidePopup's immediate close therefore raises
	/// OnFullDetailsClosed too.
	/// </summary>
	public static event Action OnFullDetailsOpened;
	public static event Action OnFullDetailsClosed;

	/// <summary>
	/// The null check stops the invoke from throwing when nothing has subscribed.
	/// </summary>
	private static void OnFullDetailsOpenedEvent()
	{
		if(OnFullDetailsOpened != null)
		{
			OnFullDetailsOpened();
		}
	}
	private static void OnFullDetailsClosedEvent()
	{
		if(OnFullDetailsClosed != null)
		{
			OnFullDetailsClosed();
		}
	}

	/// <summary>
	/// When true, ZoneSelected treats a click as an attack-target choice instead of a popup toggle.
	/// HidePopup clears it, and so does a successful
	/// FinishSelectingNumKnightsAndCatapultsForAttack.
	/// </summary>
	private bool m_SelectingAttackTarget = false;
	public bool SelectingAttackTarget
	{
		get{return m_SelectingAttackTarget;}
		set{m_SelectingAttackTarget = value;}
	}
	private bool m_SelectingBuildUnit = false;

	public static event Action OnAttackBackPressed;
	public static event Action OnBuildBackPressed;
	public static event Action<MultiplayerZone, MultiplayerZone> OnAttackTargetChosen;

	/// <summary>
	/// These raisers are public and static, so other UI can fire the back and target-chosen events
	/// without a reference to this panel.
	/// </summary>
	public static void OnAttackBackPressedEvent()
	{
		if(OnAttackBackPressed != null)
		{
			OnAttackBackPressed();
		}
	}
	public static void OnBuildBackPressedEvent()
	{
		if(OnBuildBackPressed != null)
		{
			OnBuildBackPressed();
		}
	}
	public static void OnAttackTargetChosenEvent(MultiplayerZone a_Source, MultiplayerZone a_Target)
	{
		if(OnAttackTargetChosen != null)
		{
			OnAttackTargetChosen(a_Source, a_Target);
		}
	}

	/// <summary>
	/// The open y must be read before SetSlidePositionY(0) overwrites it. Elapsed is set to the
	/// full duration so UpdateSlideMovement stays idle until a slide is requested.
	/// </summary>
	private void Awake()
	{
		m_FullYPosition = m_RootObject.transform.localPosition.y;

		m_TargetYPosition = 0f;
		m_StartYPosition = 0f;
		m_SlideTimeElapsed = m_SlideDuration;
		m_IsShowingFullDetails = false;

		SetSlidePositionY(0f);
	}

	/// <summary>
	/// If no zone was assigned before the first frame, the panel hides itself. That also turns off
	/// the overlay and resets the camera.
	/// </summary>
	private void Start()
	{
		if(m_ZoneBeingActioned == null)
		{
			HidePopup();
		}
	}

	void Update ()
	{
		UpdateSlideMovement();
	}

	/// <summary>
	/// Flips between the open and closed states with an animated slide.
	/// </summary>
	private void ToggleSlide()
	{
		if(m_IsShowingFullDetails)
		{
			SlideClosed(false);
		}
		else
		{
			SlideOpen(false);
		}
	}

	/// <summary>
	/// The start position is read from the current transform, so a slide reversed partway through
	/// continues from where the panel is instead of jumping. The arrow's parent turns to 90 degrees
	/// here and to -90 when closed.
	/// </summary>
	private void SlideOpen(bool a_Immediately = false)
	{
		OnFullDetailsOpenedEvent();

		m_StartYPosition = m_RootObject.transform.localPosition.y;
		m_TargetYPosition = m_FullYPosition;
		m_SlideTimeElapsed = 0f;
		m_IsShowingFullDetails = true;
		
		if(m_SlideUpDownArrow != null)
		{
			m_SlideUpDownArrow.transform.parent.localEulerAngles = new Vector3(0, 0, 90);
		}

		// Snapping moves straight to the target and marks the slide finished, so no frame-by-frame
		// motion follows.
		if(a_Immediately)
		{
			SetSlidePositionY(m_TargetYPosition);
			m_SlideTimeElapsed = m_SlideDuration;
		}
	}

	private void SlideClosed(bool a_Immediately = false)
	{
		OnFullDetailsClosedEvent();

		m_StartYPosition = m_RootObject.transform.localPosition.y;
		m_TargetYPosition = 0f;
		m_SlideTimeElapsed = 0f;
		m_IsShowingFullDetails = false;
		
		if(m_SlideUpDownArrow != null)
		{
			m_SlideUpDownArrow.transform.parent.localEulerAngles = new Vector3(0, 0, -90);
		}

		if(a_Immediately)
		{
			SetSlidePositionY(m_TargetYPosition);
			m_SlideTimeElapsed = m_SlideDuration;
		}
	}

	/// <summary>
	/// The slide moves linearly using scrTimeKeeper's f_realDeltaTime. For example, with a duration
	/// of 1, a start of 0, a target of 200 and 0.25 seconds elapsed, y is 50. On the frame that
	/// reaches or passes the duration, y is set exactly to the target, so the time step cannot
	/// leave it short.
	/// </summary>
	private void UpdateSlideMovement()
	{
		if(m_SlideTimeElapsed < m_SlideDuration)
		{
			m_SlideTimeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
			if(m_SlideTimeElapsed < m_SlideDuration)
			{
				float interpVal = m_SlideTimeElapsed / m_SlideDuration;
				SetSlidePositionY(Mathf.Lerp(m_StartYPosition, m_TargetYPosition, interpVal));
			}
			else
			{
				SetSlidePositionY(m_TargetYPosition);
			}
		}
	}

	/// <summary>
	/// localPosition returns a Vector3 struct, so the changed copy has to be assigned back for the
	/// move to take effect.
	/// </summary>
	private void SetSlidePositionY(float a_YValue)
	{
		Vector3 newPos = m_RootObject.transform.localPosition;
		newPos.y = a_YValue;
		m_RootObject.transform.localPosition = newPos;
	}

	/// <summary>
	/// Handles a click on a zone, either as an attack-target choice or as a popup toggle.
	/// </summary>
	public void ZoneSelected(MultiplayerZone a_SelectedZone)
	{
		if(m_SelectingAttackTarget)
		{
			// Keeps the attacking zone highlighted while the player picks a target.
			m_ZoneBeingActioned.SetZoneIsSelected(true);
			// The target must be a different zone, and at least one of two things must hold: its
			// start-of-round owner or its live owner differs from the source's start-of-round
			// owner. A zone is refused only when both match the source's owner; that case logs the
			// "self" message.
			if(a_SelectedZone != ZoneBeingActioned
			   && (a_SelectedZone.StartOfRoundPostProcessedZoneData.m_OwnerID != ZoneBeingActioned.StartOfRoundPostProcessedZoneData.m_OwnerID 
			    || a_SelectedZone.LiveRoundZoneData.m_OwnerID != ZoneBeingActioned.StartOfRoundPostProcessedZoneData.m_OwnerID))
			{
				// The target must be listed in the source's connected zones. On the first match
				// the attack buttons are hidden and the knight and catapult count popup opens. If
				// no entry matches, the click is only logged and targeting mode stays on.
				foreach(ConnectedZoneData zone in ZoneBeingActioned.m_ConnectedZonesArray)
				{
					if(zone.m_OtherZone == a_SelectedZone)
					{
						OnAttackTargetChosenEvent(ZoneBeingActioned, a_SelectedZone);
						m_ZoneActionButtons.m_AttackActionsParent.SetActive(false);
						StartSelectingNumKnightsAndCatapultsForAttack(a_SelectedZone);
						return;
					}
				}
				Debug.Log("Selected zone " + a_SelectedZone.m_ZoneIndex + " is not connected to zone " + ZoneBeingActioned.m_ZoneIndex + "! Cannot attack this target.");
			}
			else
			{
				Debug.Log("You can't attack your self!");
			}
		}
		else
		{
			// Clicking the zone already shown closes the popup; clicking any other zone switches
			// the popup to that zone.
			if(m_ZoneBeingActioned == a_SelectedZone)
			{
				HidePopup();
			}
			else
			{
				ShowPopup(a_SelectedZone);
			}
		}
	}

	private void StartSelectingNumKnightsAndCatapultsForAttack(MultiplayerZone a_TargetZone)
	{
		m_ZoneActionButtons.ShowAttackPopup(a_TargetZone);
	}

	/// <summary>
	/// Called once the player has chosen knight and catapult counts. If either zone is missing, it
	/// closes the count popup and does nothing else.
	/// </summary>
	public void FinishSelectingNumKnightsAndCatapultsForAttack(MultiplayerZone a_TargetZone)
	{
		if(ZoneBeingActioned == null || a_TargetZone == null)
		{
			m_ZoneActionButtons.HideAttackPopup();
			return;
		}
		
		// With zero of both, it only logs, and the count popup stays open so the player can change
		// the numbers.
		if(m_ZoneActionButtons.NumKnightsSelected <= 0 && m_ZoneActionButtons.NumCatapultsSelected <= 0)
		{
			Debug.Log("Can't attack with 0 knights and 0 catapults! Must send at least something to them!");
		}
		else if(a_TargetZone.LiveRoundZoneData.m_OwnerID < 0 && m_ZoneActionButtons.NumKnightsSelected <= 0)
		{
			Debug.Log("Cant attack neutral zone with just catapults - abort!");
			PopupMessageManager.OKButtonPressed += PopupMessageManager.HidePopup;
			PopupMessageManager.ShowPopup(I18nManager.GetTranslatedString("NeedToSendKnights"), true, true, true, true);
		}
		else
		{
			Debug.Log("Going to attack zone " + a_TargetZone.m_ZoneIndex + " from zone " + ZoneBeingActioned.m_ZoneIndex + 
			          " with " + m_ZoneActionButtons.NumKnightsSelected + " knights and " + m_ZoneActionButtons.NumCatapultsSelected + " catapults!");

			// Order matters here: the action is recorded, the labels refresh from the new data,
			// targeting mode ends, and then the source zone's popup is shown again in normal mode.
			m_Manager.ActionSelectedForZone(ZoneBeingActioned, MultiplayerAction.Attack, a_TargetZone, m_ZoneActionButtons.NumKnightsSelected, m_ZoneActionButtons.NumCatapultsSelected);

			UpdateDetailsLabels();

			SelectingAttackTarget = false;
			m_ZoneActionButtons.HideAttackPopup();
			ShowPopup(m_ZoneBeingActioned);
		}
	}

	/// <summary>
	/// With a null zone it only deselects every zone and returns, leaving the popup as it was.
	/// </summary>
	public void ShowPopup(MultiplayerZone a_ZoneBeingActioned)
	{
		if(a_ZoneBeingActioned == null)
		{
			m_Manager.SetAllZonesSelected(false);
			return;
		}

		a_ZoneBeingActioned.SetZoneIsSelected(true);

		// This field has to be set before GetZoneDataToDisplay runs, because that method reads the
		// zone index from m_ZoneBeingActioned rather than from its argument.
		m_ZoneBeingActioned = a_ZoneBeingActioned;
		m_Manager.ShowActionsPanel();

		m_Manager.SetCameraTargetPosition(a_ZoneBeingActioned.m_CameraZoomPosition);

		int roundNumberToShow;
		AsyncZoneData dataToShow = GetZoneDataToDisplay(a_ZoneBeingActioned, out roundNumberToShow);
		UpdateDetailsLabels(dataToShow, roundNumberToShow, m_ZoneBeingActioned);

		m_RootObject.SetActive(true);
		m_OverlayToShow.SetActive(true);
		SetActionInformationActive(true);

		m_ZoneActionButtons.ShowPopup(dataToShow);
	}

	/// <summary>
	/// Picks which round's snapshot to show for the zone and whether to use pre-processed or
	/// post-processed data. It then hides a chosen action when the shown round belongs to another
	/// player's update. The zone index comes from m_ZoneBeingActioned, not from a_Zone.
	/// </summary>
	public AsyncZoneData GetZoneDataToDisplay(MultiplayerZone a_Zone, out int a_RoundNumberToShow)
	{
		AsyncZoneData dataToReturn;

		int currentRound = GameLevelAsyncManager.m_AsyncGameData.GameRound;
		int currentPlayerIndex = m_Manager.GetCurrentDevicePlayerIndex();
		int gameCurrentPlayer = GameLevelAsyncManager.m_AsyncGameData.m_CurrentPlayerIndex;

		bool isShowingEnemyZone = false;
		bool isShowingPlayerUpdatedZone = false;

		// Once the game-over actions have been shown, the current round is always displayed.
		if(GameLevelAsyncManager.m_AsyncGameData.m_HasShownGameOverActions)
		{
			a_RoundNumberToShow = currentRound;
		}
		else
		{
			if(m_Manager.IsCurrentPlayersTurn())
			{
				// When it is the device player's turn and the phase is ReadyToDefendZones, the
				// previous round is shown.
				bool isPlayerReadyToDefend = m_Manager.m_CurrentPhase == MultiplayerPhase.ReadyToDefendZones;
				if(isPlayerReadyToDefend)
				{
					a_RoundNumberToShow = currentRound - 1;
				}
				else
				{
					AsyncZoneData previousZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(m_ZoneBeingActioned.m_ZoneIndex, currentRound - 1);
					
					// If the zone has no data for the previous round, or the device player owned
					// it then, the current round is shown. Otherwise the previous round is shown
					// and flagged as another player's data.
					if(previousZoneData == null || previousZoneData.m_OwnerID == currentPlayerIndex)
					{
						a_RoundNumberToShow = currentRound;
					}
					else
					{
						a_RoundNumberToShow = currentRound - 1;
						isShowingPlayerUpdatedZone = true;
					}
				}
			}
			else
			{
				// A device player index below the game's current player index gets the same
				// previous-round ownership test as the device player's own turn.
				if(currentPlayerIndex < gameCurrentPlayer)
				{
					AsyncZoneData previousZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(m_ZoneBeingActioned.m_ZoneIndex, currentRound - 1);
					
					if(previousZoneData == null || previousZoneData.m_OwnerID == currentPlayerIndex)
					{
						a_RoundNumberToShow = currentRound;
					}
					else
					{
						a_RoundNumberToShow = currentRound - 1;
						isShowingPlayerUpdatedZone = true;
					}
				}
				else
				{
					// Otherwise the two-rounds-back post-processed data is compared with the last
					// round's pre-processed data. For example, in round 5 it reads round 3
					// post-processed and round 4 pre-processed data. An owner change between them
					// switches to pre-processed data.
					AsyncZoneData previousTwoZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(m_ZoneBeingActioned.m_ZoneIndex, currentRound - 2);
					AsyncZoneData previousPreprocessedZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPreProcessedZoneDataForRound(m_ZoneBeingActioned.m_ZoneIndex, currentRound - 1);
					
					if(previousPreprocessedZoneData == null || previousTwoZoneData == null || previousPreprocessedZoneData.m_OwnerID == previousTwoZoneData.m_OwnerID)
					{
						isShowingEnemyZone = false;
					}
					else
					{
						isShowingEnemyZone = true;
					}
					
					// Round 3 of that example is shown, and flagged, only when another player
					// owned the zone in it. If the zone had no data or the device player owned it,
					// round 4 is shown instead.
					if(previousTwoZoneData == null || previousTwoZoneData.m_OwnerID == currentPlayerIndex)
					{
						a_RoundNumberToShow = currentRound - 1;
					}
					else
					{
						a_RoundNumberToShow = currentRound - 2;
						isShowingPlayerUpdatedZone = true;
					}
				}
			}
		}
		if(isShowingEnemyZone)
		{
			dataToReturn = GameLevelAsyncManager.m_AsyncGameData.GetPreProcessedZoneDataForRound(m_ZoneBeingActioned.m_ZoneIndex, a_RoundNumberToShow);
		}
		else
		{
			dataToReturn = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(m_ZoneBeingActioned.m_ZoneIndex, a_RoundNumberToShow);
		}

		// For flagged data, a new AsyncZoneData is built from the looked-up one before its action
		// is edited. A build stays visible only while turns remain on it. An attack stays visible
		// only if its target was owned, by a different owner, one round before the shown round.
		// Every other action becomes None.
		if(isShowingPlayerUpdatedZone)
		{
			dataToReturn = new AsyncZoneData(dataToReturn);
			if(dataToReturn.m_ChosenAction.m_Action == MultiplayerAction.Build)
			{
				if (dataToReturn.m_ChosenAction.BuildTimeRemaining <= 0)
				{
					dataToReturn.m_ChosenAction.m_Action = MultiplayerAction.None;
				}
			}
			else if(dataToReturn.m_ChosenAction.m_Action == MultiplayerAction.Attack)
			{
				AsyncZoneData postProcesssedTargetData = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(dataToReturn.m_ChosenAction.m_RegionTarget, a_RoundNumberToShow - 1);
				if(postProcesssedTargetData.m_OwnerID < 0 || postProcesssedTargetData.m_OwnerID == dataToReturn.m_OwnerID)
				{
					dataToReturn.m_ChosenAction.m_Action = MultiplayerAction.None;
				}
			}
			else
			{
				dataToReturn.m_ChosenAction.m_Action = MultiplayerAction.None;
			}
		}

		return dataToReturn;
	}

	/// <summary>
	/// Recomputes the displayed snapshot for the current zone and refreshes every label from it.
	/// </summary>
	public void UpdateDetailsLabels()
	{
		int roundNumberToShow;
		AsyncZoneData dataToShow = GetZoneDataToDisplay(m_ZoneBeingActioned, out roundNumberToShow);
		UpdateDetailsLabels(dataToShow, roundNumberToShow, m_ZoneBeingActioned);
	}

	/// <summary>
	/// Fills the panel from a snapshot. Null data means first-turn placeholders; a null current
	/// zone logs an error and writes "NULL" into three labels.
	/// </summary>
	public void UpdateDetailsLabels(AsyncZoneData a_ZoneDataToShow, int a_RoundNumberToShow, MultiplayerZone a_MultiplayerZone)
	{
		if(m_ZoneBeingActioned != null)
		{
			m_ZoneNameLabel.text = m_ZoneBeingActioned.ZoneName;
			
			// This early return skips the owner section at the end, so the owner label and title
			// colour keep their previous values.
			if(a_ZoneDataToShow == null)
			{
				Debug.Log("First turn - showing empty data!");
				m_GoldCountLabel.text = "0";
				m_NumTowersCountLabel.text = "0";
				m_ZoneGoldMineUpgradeLabel.text = I18nManager.GetTranslatedString("Async.Stats.NoGoldMine");
				m_ZoneGoldMineGlobalBonusLabel.text = string.Empty;
				m_ZoneBarracksStrengthUpgradeLabel.text = I18nManager.GetTranslatedString("Async.Stats.NoBarracks");
				m_ZoneBarracksCapacityUpgradeLabel.text = string.Empty;

				AsyncZoneData liveRoundZoneData = m_ZoneBeingActioned.LiveRoundZoneData;
				// With no snapshot, the live owner decides the action text: a negative owner shows
				// the lizard-controlled message.
				if(liveRoundZoneData.m_OwnerID < 0)
				{
					m_ZoneActionsLabel.text = I18nManager.GetTranslatedString("Async.Stats.LizardControlled");
				}
				else
				{
					m_ZoneActionsLabel.text = I18nManager.GetTranslatedString("Async.Stats.NoActionSelected");
				}
				m_ZoneSheepFarmUpgradeLevel.text = string.Empty;
				if(m_ZoneSheepFarmSprite != null)
				{
					m_ZoneSheepFarmSprite.gameObject.SetActive(false);
				}
				return;
			}
			
			m_GoldCountLabel.text = "" + a_ZoneDataToShow.m_NumGold;
			m_NumTowersCountLabel.text = "" + a_ZoneDataToShow.m_NumTowers;

			string zoneActionText = string.Empty;
			string timeCounterText = string.Empty;
			string actionSpriteName = m_NoActionSpriteName;
			bool isShowingActionProgress = false;
			int remainingBuildTurns = 0;
			int totalBuildTurns = 0;

			switch(a_ZoneDataToShow.m_ChosenAction.m_Action)
			{
			case MultiplayerAction.Attack:
				{
					actionSpriteName = m_AttackActionSpriteName;

					string targetZoneName = string.Empty;
					// The target index is range-checked against m_AllZones, and an out-of-range
					// index shows "Unknown".
					if(a_ZoneDataToShow.m_ChosenAction.m_RegionTarget >= 0 && a_ZoneDataToShow.m_ChosenAction.m_RegionTarget < m_Manager.m_AllZones.Length)
					{
						targetZoneName = m_Manager.m_AllZones[a_ZoneDataToShow.m_ChosenAction.m_RegionTarget].ZoneName;
					}
					else
					{
						targetZoneName = "Unknown";
					}

					// The text starts as "attacking". It becomes "attacked" or "conquered" only
					// when the target had an owner one round before the shown round and its live
					// data marks it as defended. "Attacked" is used when the live owner is
					// unchanged, "conquered" when it differs.
					string zoneMessagePart = I18nManager.GetTranslatedString("Async.Attacking");
					AsyncZoneData postProcessedZone = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(a_ZoneDataToShow.m_ChosenAction.m_RegionTarget, a_RoundNumberToShow - 1);
					if(postProcessedZone.m_OwnerID >= 0)
					{
						AsyncZoneData targetZoneLiveRoundData = GameLevelAsyncManager.m_AsyncGameData.GetLiveZoneData(a_ZoneDataToShow.m_ChosenAction.m_RegionTarget);
						if(targetZoneLiveRoundData.m_HasBeenDefended)
						{
							if(targetZoneLiveRoundData.m_OwnerID == postProcessedZone.m_OwnerID)
							{
								zoneMessagePart = I18nManager.GetTranslatedString("Async.Stats.Attacked");
							}
							else
							{
								zoneMessagePart = I18nManager.GetTranslatedString("Async.Action.Conquered");
							}
						}
					}
					zoneActionText = zoneMessagePart + " " + targetZoneName + "\n";
					
					// Knights and catapults each appear only when their count is above 0, with
					// singular or plural words, and a space between them when both appear.
					if(a_ZoneDataToShow.m_ChosenAction.NumKnights > 0)
					{
						zoneActionText += a_ZoneDataToShow.m_ChosenAction.NumKnights + " " 
							+ (a_ZoneDataToShow.m_ChosenAction.NumKnights == 1 ? I18nManager.GetTranslatedString("Knight") : I18nManager.GetTranslatedString("Knights"));
					}
					if(a_ZoneDataToShow.m_ChosenAction.NumCatapults > 0)
					{
						if(a_ZoneDataToShow.m_ChosenAction.NumKnights > 0)
						{
							zoneActionText += " ";
						}
						zoneActionText += a_ZoneDataToShow.m_ChosenAction.NumCatapults + " " 
							+ (a_ZoneDataToShow.m_ChosenAction.NumCatapults == 1 ? I18nManager.GetTranslatedString("Catapult") : I18nManager.GetTranslatedString("Catapults"));
					}
				}
				break;
			case MultiplayerAction.Train:
				actionSpriteName = m_TrainActionSpriteName;
				// Training always shows the manager's fixed m_KnightsToGainOnTrain, not anything
				// stored on the zone.
				zoneActionText = I18nManager.GetTranslatedString("Training") + " " + m_Manager.m_KnightsToGainOnTrain + " " 
					+ (m_Manager.m_KnightsToGainOnTrain == 1 ? I18nManager.GetTranslatedString("Knight") : I18nManager.GetTranslatedString("Knights"));
				break;
			case MultiplayerAction.None:
				zoneActionText = I18nManager.GetTranslatedString("Async.Stats.NoActionSelected");
				break;
			case MultiplayerAction.Mine:
				{ 
					actionSpriteName = m_MineActionSpriteName;
					// A gold mine multiplies the base gain by its level plus one. For example, a
					// base of 10 and upgrade level 2 give 10 * 3 = 30.
					int goldMined = m_Manager.m_GoldToGainOnMine;
					if(a_ZoneDataToShow.HasGoldMine)
					{
						goldMined = m_Manager.m_GoldToGainOnMine * (a_ZoneDataToShow.GoldMineUpgradeInt + 1);
					}
					zoneActionText = I18nManager.GetTranslatedString("Mining") + " " + goldMined + " "  + I18nManager.GetTranslatedString("Gold");
				}
				break;
			case MultiplayerAction.Build:
				{
					actionSpriteName = GetBuildSpriteName(a_ZoneDataToShow.m_ChosenAction.BuildOption);

					zoneActionText = a_ZoneDataToShow.m_ChosenAction.BuildTypePrettyString + " " + a_ZoneDataToShow.m_ChosenAction.BuildOptionPrettyString;
					isShowingActionProgress = true;
					// A remaining time of 0 shows "Complete" with a full 1/1 bar. Otherwise the
					// turns done are total minus remaining: a total of 3 with 1 remaining shows
					// "2/3" and a bar at about 0.67. remainingBuildTurns holds the turns done.
					if(a_ZoneDataToShow.m_ChosenAction.BuildTimeRemaining == 0)
					{
						timeCounterText = I18nManager.GetTranslatedString("Complete");
						remainingBuildTurns = 1;
						totalBuildTurns = 1;
					}
					else
					{
						int totalNumTurnsForBuilding = GetTotalNumTurnsForBuilding(a_ZoneDataToShow.m_ChosenAction.BuildOption);
						int remainingNumTurnsForBuilding = a_ZoneDataToShow.m_ChosenAction.BuildTimeRemaining;
						int progressTurns = totalNumTurnsForBuilding - remainingNumTurnsForBuilding;
						timeCounterText = progressTurns + "/" + totalNumTurnsForBuilding + " " + I18nManager.GetTranslatedString("Turns", TextCase.LowerCase);
						remainingBuildTurns = progressTurns;
						totalBuildTurns = totalNumTurnsForBuilding;
					}
				}
				break;
			default:
				// Any other action value is shown with the chosen action's own text in brackets.
				zoneActionText = "Unknown (" + a_ZoneDataToShow.m_ChosenAction + ")";
				break;
			}

			// An unowned zone always shows the lizard-controlled text, whatever action its data
			// holds.
			if(a_ZoneDataToShow.m_OwnerID < 0)
			{
				zoneActionText = I18nManager.GetTranslatedString("Async.Stats.LizardControlled");
			}

			m_ZoneActionsLabel.text = zoneActionText;
			m_ZoneTimeCounterLabel.text = timeCounterText;

			if(isShowingActionProgress)
			{
				float sliderPosition = (float)remainingBuildTurns / (float)totalBuildTurns;
				m_ActionProgressBar.sliderValue = sliderPosition;
				m_ActionProgressBar.gameObject.SetActive(true);
			}
			else
			{
				m_ActionProgressBar.gameObject.SetActive(false);
			}
			m_ZoneActionSprite.spriteName = actionSpriteName;
			// Resizes the widget to match the sprite just assigned, since the action icons can
			// differ in size.
			m_ZoneActionSprite.MakePixelPerfect();

			if(a_ZoneDataToShow.HasGoldMine)
			{
				m_ZoneGoldMineUpgradeLabel.text = "Lvl " + a_ZoneDataToShow.GoldMineUpgradeInt;
				m_ZoneGoldMineGlobalBonusLabel.text = "Bonus: " + (a_ZoneDataToShow.HasGoldMineGlobalUpgrade ? "Yes" : "No");
			}
			else
			{
				m_ZoneGoldMineUpgradeLabel.text = I18nManager.GetTranslatedString("Async.Stats.NoGoldMine");
				m_ZoneGoldMineGlobalBonusLabel.text = string.Empty;
			}
			if(a_ZoneDataToShow.HasBarracks)
			{
				m_ZoneBarracksStrengthUpgradeLabel.text = I18nManager.GetTranslatedString("StrengthShort") + " " + a_ZoneDataToShow.BarracksStrengthUpgradeInt;
				m_ZoneBarracksCapacityUpgradeLabel.text = I18nManager.GetTranslatedString("CapacityShort") + " " + a_ZoneDataToShow.BarracksCapacityUpgradeInt;
			}
			else
			{
				m_ZoneBarracksStrengthUpgradeLabel.text = I18nManager.GetTranslatedString("Async.Stats.NoBarracks");
				m_ZoneBarracksCapacityUpgradeLabel.text = string.Empty;
			}

			// The sheep farm line and sprite appear only for start zones and are cleared for all
			// others.
			if(a_MultiplayerZone.IsStartZone)
			{
				if(a_ZoneDataToShow.HasSheepFarm)
				{
					int sheepFarmLastTickRound = a_ZoneDataToShow.SheepFarmLastTickRoundInt;
					// A farm ticks every 4 minus its upgrade level turns. For example, with a last
					// tick in round 6 and upgrade 1, it ticks every 3 turns, so showing round 7
					// gives 6 + 3 - 1 - 7 = 1 turn. If the device player owns the zone and the
					// shown round is the live game round, that becomes 2.
					int numTurnsPerSheepTick = 4 - a_ZoneDataToShow.SheepFarmUpgradeInt;
					int turnsBeforeNextTick = sheepFarmLastTickRound + numTurnsPerSheepTick - 1 - a_RoundNumberToShow;
					if(a_ZoneDataToShow.m_OwnerID == m_Manager.GetCurrentDevicePlayerIndex() && a_RoundNumberToShow == GameLevelAsyncManager.m_AsyncGameData.GameRound)
					{
						turnsBeforeNextTick++;
					}
					m_ZoneSheepFarmUpgradeLevel.text = I18nManager.GetTranslatedString("Multiplayer.SheepFarm") + " " + I18nManager.GetTranslatedString("Level") + " " + 
						a_ZoneDataToShow.SheepFarmUpgradeInt + " - " + turnsBeforeNextTick + " " + (turnsBeforeNextTick == 1 ? I18nManager.GetTranslatedString("Turn") : I18nManager.GetTranslatedString("Turns"));
				}
				else
				{
					m_ZoneSheepFarmUpgradeLevel.text = I18nManager.GetTranslatedString("Async.Stats.NoSheepFarm");
				}
				if(m_ZoneSheepFarmSprite != null)
				{
					m_ZoneSheepFarmSprite.gameObject.SetActive(true);
				}
			}
			else
			{
				m_ZoneSheepFarmUpgradeLevel.text = string.Empty;
				if(m_ZoneSheepFarmSprite != null)
				{
					m_ZoneSheepFarmSprite.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			Debug.LogError("Zone being actioned is null!");
			m_OwnerNameLabel.text = "NULL";
			m_GoldCountLabel.text = "NULL";
			m_NumTowersCountLabel.text = "NULL";
			return;
		}

		// Only an owner index inside the PlayerData range gets a player colour and name. Negative
		// or out-of-range owners fall through to the lizard name and colour.
		if(a_ZoneDataToShow.m_OwnerID >= 0 && a_ZoneDataToShow.m_OwnerID < m_Manager.PlayerData.Length)
			{
			PlayerWrapper ownerWrapper = m_Manager.PlayerData[a_ZoneDataToShow.m_OwnerID];

			if(m_TitleBackground != null)
			{
				m_TitleBackground.color = AsyncPlayerColours.PlayerColours[a_ZoneDataToShow.m_OwnerID].m_RegionCircleColor;
			}

			// A zone owned by this device's player is labelled with the translated "Me" instead of
			// the player's alias.
			if(ownerWrapper.IsCurrentDevice)
			{
				m_OwnerNameLabel.text = I18nManager.GetTranslatedString("Me");
			}
			else
			{
				m_OwnerNameLabel.text = ownerWrapper.Alias;
			}
		}
		else
		{
			m_OwnerNameLabel.text = I18nManager.GetTranslatedString("Lizards");
			if(m_TitleBackground != null)
			{
				m_TitleBackground.color = AsyncPlayerColours.LizardColours.m_RegionGlowColor;
			}
		}
	}

	/// <summary>
	/// Maps a build option to the manager's configured turn count. Unknown options log a warning
	/// and return -1.
	/// </summary>
	private int GetTotalNumTurnsForBuilding(MultiplayerBuildOption a_BuildOption)
	{
		switch(a_BuildOption)
		{
		case MultiplayerBuildOption.Barracks:
			return m_Manager.m_NumTurnsToBuildBarracks;
		case MultiplayerBuildOption.BarracksCapacityUpgrade2:
			return m_Manager.m_NumTurnsToUpgradeBarracksCapacityLevel2;
		case MultiplayerBuildOption.BarracksCapacityUpgrade3:
			return m_Manager.m_NumTurnsToUpgradeBarracksCapacityLevel3;
		case MultiplayerBuildOption.BarracksStrengthUpgrade2:
			return m_Manager.m_NumTurnsToUpgradeBarracksStrengthLevel2;
		case MultiplayerBuildOption.BarracksStrengthUpgrade3:
			return m_Manager.m_NumTurnsToUpgradeBarracksStrengthLevel3;
		case MultiplayerBuildOption.Catapult:
			return m_Manager.m_NumTurnsToBuildCatapult;
		case MultiplayerBuildOption.EyeInTheSky:
			return m_Manager.m_NumTurnsToBuildEyeInSky;
		case MultiplayerBuildOption.GoldMine:
			return m_Manager.m_NumTurnsToBuildGoldMine;
		case MultiplayerBuildOption.GoldMineGlobalUpgrade:
			return m_Manager.m_NumTurnsToUpgradeGoldMineGlobal;
		case MultiplayerBuildOption.GoldMineUpgrade2:
			return m_Manager.m_NumTurnsToUpgradeGoldMineLevel2;
		case MultiplayerBuildOption.GoldMineUpgrade3:
			return m_Manager.m_NumTurnsToUpgradeGoldMineLevel3;
		case MultiplayerBuildOption.SheepFarm:
			return m_Manager.m_NumTurnsToBuildSheepFarm;
		case MultiplayerBuildOption.SheepFarmUpgrade2:
			return m_Manager.m_NumTurnsToUpgradeSheepFarmLevel2;
		case MultiplayerBuildOption.SheepFarmUpgrade3:
			return m_Manager.m_NumTurnsToUpgradeSheepFarmLevel3;
		default:
			Debug.LogWarning("Unknown build option [" + a_BuildOption + "].");
			return -1;
		}
	}

	/// <summary>
	/// Upgrades share their base building's icon, so every barracks, gold mine and sheep farm level
	/// uses one sprite each.
	/// </summary>
	private string GetBuildSpriteName(MultiplayerBuildOption a_BuildOption)
	{
		switch(a_BuildOption)
		{
		case MultiplayerBuildOption.Barracks:
		case MultiplayerBuildOption.BarracksCapacityUpgrade2:
		case MultiplayerBuildOption.BarracksCapacityUpgrade3:
		case MultiplayerBuildOption.BarracksStrengthUpgrade2:
		case MultiplayerBuildOption.BarracksStrengthUpgrade3:
			return m_BuildBarracksSpriteName;
		case MultiplayerBuildOption.Catapult:
			return m_BuildCatapultSpriteName;
		case MultiplayerBuildOption.EyeInTheSky:
			return m_BuildDirigibleSpriteName;
		case MultiplayerBuildOption.GoldMine:
		case MultiplayerBuildOption.GoldMineUpgrade2:
		case MultiplayerBuildOption.GoldMineUpgrade3:
		case MultiplayerBuildOption.GoldMineGlobalUpgrade:
			return m_BuildGoldMineSpriteName;
		case MultiplayerBuildOption.SheepFarm:
		case MultiplayerBuildOption.SheepFarmUpgrade2:
		case MultiplayerBuildOption.SheepFarmUpgrade3:
			return m_BuildSheepFarmSpriteName;
		default:
			Debug.LogWarning("Unknown build option [" + a_BuildOption + "].");
			return m_NoActionSpriteName;
		}
	}
	
	private void OnShowMoreDetailSelected()
	{
	}

	private void OnToggleDetails()
	{
		ToggleSlide();
	}

	/// <summary>
	/// Returns the panel to its idle state. It clears the zone and targeting mode, hides the
	/// panels, overlay and progress bar, and restores the camera. The final immediate close snaps
	/// to y 0 and raises OnFullDetailsClosed.
	/// </summary>
	public void HidePopup()
	{
		m_Manager.HideActionsPanel();
		m_Manager.ResetCameraToOriginalPosition();
		m_ZoneActionButtons.HidePopup();
		m_ZoneBeingActioned = null;
		m_SelectingAttackTarget = false;
		m_OverlayToShow.SetActive(false);
		m_RootObject.SetActive(false);
		SetActionInformationActive(false);
		m_ActionProgressBar.gameObject.SetActive(false);

		SlideClosed(true);
	}

	/// <summary>
	/// Each of these widgets is optional, so a missing one is skipped instead of throwing.
	/// </summary>
	private void SetActionInformationActive(bool a_Active)
	{
		if(m_ActionSeparatorSprite != null)
		{
			m_ActionSeparatorSprite.gameObject.SetActive(a_Active);
		}

		if(m_ZoneActionSprite != null)
		{
			m_ZoneActionSprite.gameObject.SetActive(a_Active);
		}

		if(m_ZoneTimeCounterLabel != null)
		{
			m_ZoneTimeCounterLabel.gameObject.SetActive(a_Active);
		}
		
		if(m_ZoneActionsLabel != null)
		{
			m_ZoneActionsLabel.gameObject.SetActive(a_Active);
		}
	}
}
