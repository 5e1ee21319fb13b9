/*
 * Drives the action menu for one map zone in a turn-based multiplayer game. It decides which panel
 * of buttons to show for the zone held in ZoneStats, turns button presses into actions recorded
 * through GameLevelAsyncManager, and runs the popup that picks how many knights and catapults go
 * into an attack. ShowPopup is the entry point: it picks game-over viewing, defending, the action
 * menus or dirigible scouting from the phase, the zone's ownership and the dirigible state.
 * ShowZoneState turns on one panel parent at a time, and the Show*Actions methods then toggle
 * buttons inside that panel. The zone being acted on and the attack-target flag live in ZoneStats,
 * while the attack counts live here and are reset each time the attack popup opens.
 */
using System;
using UnityEngine;

public class ZoneActionButtons : MonoBehaviour
{
    
    /// <summary>
    /// Raised at the end of ShowAttackPopup, after the counts and labels are set and the popup is
    /// active; subscribers get no arguments.
    /// </summary>
    public static event Action OnAttackPopupOpened;
    
    /// <summary>
    /// Upper bound that MaxKnights clamps to; for example, 40 knights available gives a maximum of
    /// 31.
    /// </summary>
    private const int MAX_KNIGHTS_TO_SEND = 31;
    /// <summary>
    /// Upper bound that MaxCatapults clamps to; for example, 10 catapults available gives a maximum
    /// of 7.
    /// </summary>
    private const int MAX_CATAPULTS_TO_SEND = 7;
    
    /// <summary>
    /// Answers turn, phase and player-index queries, and records the action chosen for a zone.
    /// </summary>
    public GameLevelAsyncManager m_Manager;
    /// <summary>
    /// Holds the shared zone selection and attack-target flag, and shows, hides and refreshes the
    /// zone stats popup after each choice.
    /// </summary>
    public ZoneStats m_ZoneStats;
    
    /// <summary>
    /// Panel for the single-button states picked by ShowZoneNonActionState; ShowZoneState enables
    /// it only for the NonActions state.
    /// </summary>
    public GameObject m_NonActionsParent;
    public GameObject m_DefendRegion;
    public GameObject m_CancelBuilding;
    public GameObject m_DeployDirigible;
    public GameObject m_DirigibleInTransit;
    public GameObject m_NoDirigiblesAvailable;
    public GameObject m_ViewProvince;
    public GameObject m_CancelAction;
    public GameObject m_ViewProvinceRight;
    
    /// <summary>
    /// Each of the *ActionsParent objects is one panel, and ShowZoneState keeps all but one of them
    /// inactive.
    /// </summary>
    public GameObject m_StandardActionsParent;
    public GameObject m_AttackButton;
    public GameObject m_BuildButton;
    public GameObject m_MineButton;
    public GameObject m_TrainButton;
    public GameObject m_ViewButton;
    /// <summary>
    /// Both colours are assigned in Start, grey for disabled and white for enabled.
    /// </summary>
    private Color m_AttackDisabledColor;
    private Color m_AttackEnabledColor;
    
    public GameObject m_BuildActionsParent;
    public GameObject m_BuildCatapultButton;
    public GameObject m_BuildDirigibleButton;
    public GameObject m_BuildGoldMineButton;
    public GameObject m_UpgradeGoldMineButton;
    public GameObject m_BuildBarracksButton;
    public GameObject m_UpgradeBarracksButton;
    public GameObject m_BuildBackButton;
    
    public GameObject m_BuildSheepFarmButton;
    public GameObject m_UpgradeSheepFarmButton;
    
    public GameObject m_UpgradeGoldMineActionsParent;
    public GameObject m_UpgradeGoldMineLevelButton;
    /// <summary>
    /// Shows the next gold mine level as a number, or the translated "Max" text once the mine is at
    /// level 3.
    /// </summary>
    public I18nUILabelPrefixSuffix m_UpgradeGoldMineLevel;
    public GameObject m_UpgradeGoldMineGlobalButton;
    public UILabel m_UpgradeGoldMineGlobalLabel;
    public GameObject m_UpgradeGoldMineBackButton;
    
    public GameObject m_UpgradeBarracksActionsParent;
    public GameObject m_UpgradeBarracksStrengthButton;
    /// <summary>
    /// Each barracks label shows the next level of its own upgrade track, or "Max" at level 3.
    /// </summary>
    public I18nUILabelPrefixSuffix m_UpgradeBarracksStrength;
    public GameObject m_UpgradeBarracksCapacityButton;
    public I18nUILabelPrefixSuffix m_UpgradeBarracksCapacity;
    public GameObject m_UpgradeBarracksBackButton;
    
    public GameObject m_AttackActionsParent;
    public GameObject m_AttackBackButton;
    
    /// <summary>
    /// Hidden in Start and shown by ShowAttackPopup; it is not one of the panels in ShowZoneState,
    /// so switching panels leaves it as it is.
    /// </summary>
    public GameObject m_AttackPopupParent;
    public GameObject m_DecreaseKnightsButton;
    public GameObject m_IncreaseKnightsButton;
    public UILabel m_KnightsCountLabel;
    public GameObject m_DecreaseCatapultsButton;
    public GameObject m_IncreaseCatapultsButton;
    public UILabel m_CatapultsCountLabel;
    public GameObject m_AttackCancelButton;
    public GameObject m_AttackConfirmButton;
    
    
    /// <summary>
    /// Forwards to ZoneStats so both components share one selected zone; most handlers dereference
    /// it without a null check, and only MaxKnights and MaxCatapults test it for null.
    /// </summary>
    public MultiplayerZone ZoneBeingActioned
    {
        get         { return m_ZoneStats.ZoneBeingActioned;     }
        set         { m_ZoneStats.ZoneBeingActioned = value;    }
    }
    
    /// <summary>
    /// Set to true when an attack is chosen and cleared by ShowStandardActions and
    /// OnAttackBackSelected.
    /// </summary>
    public bool SelectingAttackTarget
    {
        get         { return m_ZoneStats.SelectingAttackTarget; }
        set         { m_ZoneStats.SelectingAttackTarget = value;}
    }
    
    /// <summary>
    /// The *Enabled flags gate the matching standard-action handlers; they default to true and this
    /// class never sets them itself.
    /// </summary>
    public bool AttackEnabled
    {
        get         { return m_AttackEnabled;   }
        set         { m_AttackEnabled = value;  }
    }
    
    public bool BuildEnabled
    {
        get         { return m_BuildEnabled;    }
        set         { m_BuildEnabled = value;   }
    }
    
    public bool MineEnabled
    {
        get         { return m_MineEnabled;     }
        set         { m_MineEnabled = value;    }
    }
    
    public bool TrainEnabled
    {
        get         { return m_TrainEnabled;    }
        set         { m_TrainEnabled = value;   }
    }
    
    public bool ViewEnabled
    {
        get         { return m_ViewEnabled;     }
        set         { m_ViewEnabled = value;    }
    }
    
    /// <summary>
    /// The CanBuild* flags gate the build handlers, and each upgrade handler checks the same flag
    /// as the structure it upgrades.
    /// </summary>
    public bool CanBuildCatapult
    {
        get         { return m_CanBuildCatapult;    }
        set         { m_CanBuildCatapult = value;   }
    }
    
    public bool CanBuildEyeInTheSky
    {
        get         { return m_CanBuildEyeInTheSky;     }
        set         { m_CanBuildEyeInTheSky = value;    }
    }
    
    public bool CanBuildGoldMine
    {
        get         { return m_CanBuildGoldMine;     }
        set         { m_CanBuildGoldMine = value;    }
    }
    
    public bool CanBuildBarracks
    {
        get         { return m_CanBuildBarracks;     }
        set         { m_CanBuildBarracks = value;    }
    }
    
    public bool CanBuildSheepFarm
    {
        get         { return m_CanBuildSheepFarm;     }
        set         { m_CanBuildSheepFarm = value;    }
    }
    
    /// <summary>
    /// The null check stops a NullReferenceException when nothing has subscribed to the event.
    /// </summary>
    static void OnAttackPopupOpenedEvent()
    {
        if (OnAttackPopupOpened != null)
        {
            OnAttackPopupOpened();
        }
    }
    
    /// <summary>
    /// These flags only gate the +/- handlers; the clamps inside those handlers apply whatever the
    /// flags are.
    /// </summary>
    public bool CanIncreaseKnights
    {
        get             { return m_CanIncreaseKnights;  }
        set             { m_CanIncreaseKnights = value; }
    }
    
    public bool CanDecreaseKnights
    {
        get             { return m_CanDecreaseKnights;  }
        set             { m_CanDecreaseKnights = value; }
    }
    
    public bool CanIncreaseCatapults
    {
        get             { return m_CanIncreaseCatapults;     }
        set             { m_CanIncreaseCatapults = value;    }
    }
    
    public bool CanDecreaseCatapults
    {
        get             { return m_CanDecreaseCatapults;     }
        set             { m_CanDecreaseCatapults = value;    }
    }

    // Use this for initialization
    void Start()
    {
        // Keeps the attack popup closed until ShowAttackPopup is called.
        HideAttackPopup();
        
        m_AttackDisabledColor = Color.grey;
        m_AttackEnabledColor = Color.white;
    }
    
    /// <summary>
    /// ShowPopup also calls this directly, so in the defend phase opening one of your own
    /// undefended zones defends it at once and closes the stats popup.
    /// </summary>
    void OnDefendSelected()
    {
        // Defend the region
        m_Manager.ZoneChosenToDefend(ZoneBeingActioned);
        m_ZoneStats.HidePopup();
    }
    
    /// <summary>
    /// Swaps in a fresh AsyncActionData before the refresh, so the labels, the standard menu and
    /// the command count all see the cleared action.
    /// </summary>
    void OnCancelActionSelected()
    {
        // Cancel out of chosen action
        m_Manager.ActionSelectedForZone(ZoneBeingActioned, new AsyncActionData());
        m_ZoneStats.UpdateDetailsLabels();
        
        ShowStandardActions();
        
		// Update the count of chosen commands
		m_Manager.UpdateNumCommandsChosen();
    }
    
    /// <summary>
    /// Asks for confirmation with a message built from the translated prefix and the build's type
    /// and option strings; ConfirmCancelBuilding runs on confirm, and the second callback is null.
    /// </summary>
    void OnCancelBuildingSelected()
    {
        AsyncPopupMessageManager.ShowCancelBuildingPopupParent(I18nManager.GetTranslatedString("ConfirmCancel") + " " + 
                                                               ZoneBeingActioned.LiveRoundZoneData.m_ChosenAction.BuildTypePrettyString + " a " + 
                                                               ZoneBeingActioned.LiveRoundZoneData.m_ChosenAction.BuildOptionPrettyString + "?", 
                                                               ConfirmCancelBuilding, 
                                                               null);
    }
    
    void ConfirmCancelBuilding()
    {
        // Unlike OnCancelActionSelected, this writes the empty action straight into the zone's
        // live data and does not go through m_Manager.ActionSelectedForZone.
        ZoneBeingActioned.LiveRoundZoneData.m_ChosenAction = new AsyncActionData();    
        m_ZoneStats.UpdateDetailsLabels();
        
        ShowStandardActions();
        
		// Update the count of chosen commands
		m_Manager.UpdateNumCommandsChosen();
    }
    
    /// <summary>
    /// The buttons switch to the in-transit state only when DeployDirigible returns true; on
    /// failure the current buttons stay as they are.
    /// </summary>
    void OnDeployDirigibleSelected()
    {
        // Try to deply dirigible to the region
        if (DeployDirigible())
        {
            // Update buttons
            ShowZoneNonActionState(ZoneNonActionStateToShow.DirigibleInTransit);
        }
    }
    
    void OnViewSelected()
    {
        ViewTargetRegion();
    }
    
    void ViewTargetRegion()
    {
        // Show the target zones details
        m_Manager.ZoneChosenToView(ZoneBeingActioned);
    }
    
    /// <summary>
    /// Returns true only when it is the local player's turn, that player has no eye already in this
    /// zone, and they hold at least one; it then spends one, updates the UI count, records the eye,
    /// plays a sound and reports achievement progress. Each failed check just logs and returns
    /// false.
    /// </summary>
    bool DeployDirigible()
    {
        bool successfulDeploy = false;
        if (m_Manager.IsCurrentPlayersTurn())
        {
            // The local device's player owns the new dirigible, whatever the zone's owner is.
            int currentPlayerIndex = m_Manager.GetCurrentDevicePlayerIndex();

            // If you already have an eye in the region (unlikely will ever happen but maybe if they open up another app?), 
            // dont deploy a new one
            if(GameLevelAsyncManager.m_AsyncGameData.EyeInTheSkyIsInRegion(currentPlayerIndex, ZoneBeingActioned.m_ZoneIndex))
            {
                Debug.LogError("Somehow trying to deploy eye when an eye already exists in the region!");    
            }
            else
            {
                // Check if you have available dirigibles to deploy
                AsyncPlayerData currentPlayerData = GameLevelAsyncManager.m_AsyncGameData.GetPlayerData(currentPlayerIndex);
                // The <= 0 guard means the stock is never decremented below zero here.
                if(currentPlayerData.m_NumEyeInTheSky <= 0)
                {
                    Debug.LogError("Cannot deploy eye in the sky as you have no eyes!");    
                }
                else
                {
                    // Reduce the number of available dirigibles
                    currentPlayerData.m_NumEyeInTheSky--;
                    
                    // Update the UI to show one less dirigible
                    m_Manager.PlayerData[currentPlayerIndex].UpdateNumDirigibles(currentPlayerData.m_NumEyeInTheSky);
                    
                    // Add to live async data
                    AsyncEyeInTheSkyData eyeInTheSkyData = new AsyncEyeInTheSkyData();
                    // ShowPopup later compares this starting round with GameRound: sent in round 4
                    // and still round 4 shows in transit, and in round 5 shows the view option.
                    eyeInTheSkyData.m_StartingRound = GameLevelAsyncManager.m_AsyncGameData.GameRound;
                    eyeInTheSkyData.m_OwnerID = currentPlayerIndex;
                    eyeInTheSkyData.m_RegionID = ZoneBeingActioned.m_ZoneIndex;
                    GameLevelAsyncManager.m_AsyncGameData.m_EyeInTheSkyData.Add(eyeInTheSkyData);
                    
                    Debug.Log("Deploying dirigible now! It will arrive in one turn!");
                    NGUITools.PlaySound(AsyncReferenceHelper.m_Instance.m_AudioDirigible);
                    
                    // Passes 100.0f as the progress value for the deploy achievement.
                    HelperFunctions.UpdateGameCenterAchievement("grp.multiplayer.deploydirigible", 100.0f);
                    
                    successfulDeploy = true;
                }
            }
        }
        else
        {
            Debug.Log("Can only deploy dirigible on your turn...");
            
        }
        return successfulDeploy;
    }
    
    // ---- Show and hide zones for actions   ------------------------------
    public void ShowZoneNonActionState(ZoneNonActionStateToShow a_State)
    {
        // None does not switch panels, so ShowPopup calls ShowStandardActions right after it to
        // swap to the standard menu.
        if (a_State != ZoneNonActionStateToShow.None)
        {
            ShowZoneState(ZoneStateToShow.NonActions);
        }

        m_DefendRegion.SetActive(a_State == ZoneNonActionStateToShow.DefendRegion);
        m_DeployDirigible.SetActive(a_State == ZoneNonActionStateToShow.DeployDirigible);
        m_DirigibleInTransit.SetActive(a_State == ZoneNonActionStateToShow.DirigibleInTransit);
        m_NoDirigiblesAvailable.SetActive(a_State == ZoneNonActionStateToShow.NoDirigiblesAvailable);
        m_ViewProvince.SetActive(a_State == ZoneNonActionStateToShow.ViewRegion);
        m_CancelBuilding.SetActive(a_State == ZoneNonActionStateToShow.CancelBuilding);
        m_CancelAction.SetActive(a_State == ZoneNonActionStateToShow.CancelAction);
        
        // Show parent specifically for the View option so there is an X to close the popup when they don't want to do an action
        m_ViewProvinceRight.SetActive(a_State == ZoneNonActionStateToShow.CancelAction ||
                                      a_State == ZoneNonActionStateToShow.CancelBuilding);
        
    }
    
    /// <summary>
    /// Switches to the standard panel and shows all five action buttons, or hides all of them for
    /// the center zone; it also leaves attack-target mode.
    /// </summary>
    public void ShowStandardActions()
    {
        ShowZoneState(ZoneStateToShow.StandardActions);
        
        // The center zone cannot take any action, so its whole button row is hidden rather than
        // greyed out.
        if (ZoneBeingActioned.m_IsCenterZone)
        {
            Debug.Log("Can't choose an action for zone [" +ZoneBeingActioned.m_ZoneIndex + "] as it is the center zone - disabling buttons");    
            m_AttackButton.SetActive(false);
            
            m_MineButton.SetActive(false);
            m_BuildButton.SetActive(false);
            m_TrainButton.SetActive(false);
            m_ViewButton.SetActive(false);
        }
        else
        {
            m_AttackButton.SetActive(true);
            
            m_MineButton.SetActive(true);
            m_BuildButton.SetActive(true);
            m_TrainButton.SetActive(true);
            m_ViewButton.SetActive(true);
            
            int currentPlayerFreeKnights = GameLevelAsyncManager.m_AsyncGameData.GetNumFreeKnightsForPlayer(GameLevelAsyncManager.m_AsyncGameData.m_CurrentPlayerIndex);
            int numKnightsAlreadyChosenForTargetZone = 0;
            if(ZoneBeingActioned.LiveRoundZoneData.m_ChosenAction.m_Action == MultiplayerAction.Attack)
            {
                numKnightsAlreadyChosenForTargetZone = ZoneBeingActioned.LiveRoundZoneData.m_ChosenAction.NumKnights;
            }  
            numKnightsAlreadyChosenForTargetZone = Mathf.Max(0, numKnightsAlreadyChosenForTargetZone);
            
            int currentPlayerFreeCatapults = GameLevelAsyncManager.m_AsyncGameData.GetNumFreeCatapultsForPlayer(GameLevelAsyncManager.m_AsyncGameData.m_CurrentPlayerIndex);
            int numCatapultsAlreadyChosenForTargetZone = 0;
            if(ZoneBeingActioned.LiveRoundZoneData.m_ChosenAction.m_Action == MultiplayerAction.Attack)
            {
                numCatapultsAlreadyChosenForTargetZone = ZoneBeingActioned.LiveRoundZoneData.m_ChosenAction.NumCatapults;
            }  
            numCatapultsAlreadyChosenForTargetZone = Mathf.Max(0, numCatapultsAlreadyChosenForTargetZone);
            
            // We now show the attack button to test any attacks and let the player know they can't attack after that they are attacking them
        }
        
        
        // Clearing the flag here means that returning to the standard menu from the attack or
        // build menus always ends target selection.
        SelectingAttackTarget = false;

        UpdateAllActionButtonColors(true);
    }
    
    void UpdateAllActionButtonColors(bool a_Immediately)
    {
        
    }
    
    /// <summary>
    /// Counts the free knights and catapults plus any already assigned to this zone's existing
    /// attack order, then refuses, stops silently or enters target selection. For example, with 0
    /// free knights and an attack order from this zone carrying 3, the knight total is 3 and the
    /// attack can go ahead.
    /// </summary>
    void OnAttackSelected()
    {
        if (AttackEnabled &&
            GameLevelAsyncManager.m_AsyncGameData != null)
        {
            int currentPlayerFreeKnights = GameLevelAsyncManager.m_AsyncGameData.GetNumFreeKnightsForPlayer(GameLevelAsyncManager.m_AsyncGameData.m_CurrentPlayerIndex);
            int numKnightsAlreadyChosenForTargetZone = 0;
            if(ZoneBeingActioned.LiveRoundZoneData.m_ChosenAction.m_Action == MultiplayerAction.Attack)
            {
                numKnightsAlreadyChosenForTargetZone = ZoneBeingActioned.LiveRoundZoneData.m_ChosenAction.NumKnights;
            }  
            // Clamps to zero so a negative count on the stored action cannot lower the total.
            numKnightsAlreadyChosenForTargetZone = Mathf.Max(0, numKnightsAlreadyChosenForTargetZone);

            int currentPlayerFreeCatapults = GameLevelAsyncManager.m_AsyncGameData.GetNumFreeCatapultsForPlayer(GameLevelAsyncManager.m_AsyncGameData.m_CurrentPlayerIndex);
            int numCatapultsAlreadyChosenForTargetZone = 0;
            if(ZoneBeingActioned.LiveRoundZoneData.m_ChosenAction.m_Action == MultiplayerAction.Attack)
            {
                numCatapultsAlreadyChosenForTargetZone = ZoneBeingActioned.LiveRoundZoneData.m_ChosenAction.NumCatapults;
            }   
            numCatapultsAlreadyChosenForTargetZone = Mathf.Max(0, numCatapultsAlreadyChosenForTargetZone);
            
            // With no knights and no catapults in either pool, the player gets a message popup and
            // nothing else happens.
            if((currentPlayerFreeKnights + numKnightsAlreadyChosenForTargetZone <= 0) &&
               (currentPlayerFreeCatapults + numCatapultsAlreadyChosenForTargetZone <= 0))
            {
                Debug.LogWarning("Cannot do attack - no free knights or catapults remaining to fight!");    
                // Hooks HidePopup to the OK event so pressing OK closes this message.
                PopupMessageManager.OKButtonPressed += PopupMessageManager.HidePopup;
                PopupMessageManager.ShowPopup(I18nManager.GetTranslatedString("Popup.NoKnightsOrCatapults"), true, true, true, true);
            }
            else if((currentPlayerFreeKnights + numKnightsAlreadyChosenForTargetZone <= 0) &&
                    (ZoneBeingActioned.StartOfRoundPostProcessedZoneData.m_OwnerID < 0))
            {
                Debug.LogWarning("Cannot do attack - no free knights, just catapults but you are targeting a neutral zone! Must send knights!"); 
            }
            else
            {
                // Raises the selection event, enters target mode and shows the attack panel, which
                // holds only the back button until a target is picked.
                GameLevelAsyncManager.OnSelectedAttackActionForZoneEvent(ZoneBeingActioned.m_ZoneIndex);
                SelectingAttackTarget = true;

                ShowAttackActions();
                    
                Debug.Log("Select a zone to attack!");    
                
                if(!TutorialManager.m_IsShowingTutorial)
                {
                    // The hint popup is skipped during the tutorial, and the static counter limits
                    // it to 10 showings.
                    if(GameLevelAsyncManager.NumTimesShownTimeToChooseAttackTargetPopup < 10)
                    {
                        GameLevelAsyncManager.NumTimesShownTimeToChooseAttackTargetPopup++;
                        AsyncPopupMessageManager.ShowTimeToAttackTargetPopupParent(null);
                    }
                }
            }            
        }
    }
    
    /// <summary>
    /// Raises the build selection event before showing the build menu, which then sets its buttons
    /// from the zone's structures.
    /// </summary>
    void OnBuildSelected()
    {
        if (BuildEnabled)
        {
            GameLevelAsyncManager.OnSelectedBuildActionForZoneEvent(ZoneBeingActioned.m_ZoneIndex);
            ShowBuildActions();
        }
    }
    
    /// <summary>
    /// Mine needs no options, so it is recorded at once and the stats popup is shown again for the
    /// same zone.
    /// </summary>
    void OnMineSelected()
    {
        if (MineEnabled)
        {
            m_Manager.ActionSelectedForZone(ZoneBeingActioned, MultiplayerAction.Mine);
            
            m_ZoneStats.UpdateDetailsLabels();
            
            m_ZoneStats.ShowPopup(ZoneBeingActioned);
        }
    }
    
    /// <summary>
    /// Counts the player's other zones already set to Train and warns when knights plus that count
    /// reach the cap. For example, with a cap of 10, 8 knights and 2 other training zones, 10 &gt;=
    /// 10 shows the warning; with only 1 other zone, 9 &lt; 10 records Train at once.
    /// </summary>
    void OnTrainSelected()
    {
        if (TrainEnabled)
        {
            // The player index comes from the zone's live owner, not from the device player index
            // used elsewhere.
            int currentPlayerIndex = ZoneBeingActioned.LiveRoundZoneData.m_OwnerID;
            AsyncPlayerData currentPlayerData = GameLevelAsyncManager.m_AsyncGameData.GetPlayerData(currentPlayerIndex);
            
            // Find how many regions are being chosen to train
            int numRegionsChosenToTrain = 0;
            for(int i=0; i<m_Manager.m_AllZones.Length; i++)
            {
                MultiplayerZone currentZone = m_Manager.m_AllZones[i];
                AsyncZoneData currentZoneData = currentZone.LiveRoundZoneData;
                
                // Leaves out the zone being actioned, so choosing Train again on it does not count
                // it twice.
                if(currentZone != ZoneBeingActioned && 
                   currentZoneData.m_OwnerID == currentPlayerIndex &&
                   currentZoneData.m_ChosenAction.m_Action == MultiplayerAction.Train)
                {
                    numRegionsChosenToTrain++;    
                }    
            }
            
            int currentPlayerKnights = currentPlayerData.m_Knights;
            int maxKnightsCap = GameLevelAsyncManager.m_AsyncGameData.GetMaxKnightsCapForPlayer(currentPlayerIndex);
            Debug.Log("Chosen train action. KNights being trained = [" +numRegionsChosenToTrain + "], knights owned by player= [" +currentPlayerKnights + "], knights cap = [" +maxKnightsCap + "].");
            if(currentPlayerKnights + numRegionsChosenToTrain >= maxKnightsCap)
            {
                AsyncPopupMessageManager.ShowTrainingTooManyKnighstPopupParent(YesLockInTrainAction, null);
            }
            else
            {
                m_Manager.ActionSelectedForZone(ZoneBeingActioned, MultiplayerAction.Train);
                m_ZoneStats.UpdateDetailsLabels();
                m_ZoneStats.ShowPopup(ZoneBeingActioned);
            }
        }
    }
    
    /// <summary>
    /// The warning popup's confirm callback; it closes the message first and then records Train in
    /// the same three steps as the normal path.
    /// </summary>
    void YesLockInTrainAction()
    {
        PopupMessageManager.HidePopup();
        
         m_Manager.ActionSelectedForZone(ZoneBeingActioned, MultiplayerAction.Train);
            m_ZoneStats.UpdateDetailsLabels();
            m_ZoneStats.ShowPopup(ZoneBeingActioned);
        
    }
    
    
    /// <summary>
    /// Toggles only the collider, so the button stays visible but cannot be pressed; a null object
    /// or a missing collider leaves things as they are.
    /// </summary>
    void SetButtonActive(GameObject a_Go, bool a_Active)
    {
        if(a_Go != null && a_Go.collider != null)
        {
            a_Go.collider.enabled = a_Active;
        }
    }
    
    
    
    
    /// <summary>
    /// The counts the attack popup is showing now; they are set by ShowAttackPopup and changed by
    /// the +/- handlers.
    /// </summary>
    public int NumKnightsSelected
    {
        get { return m_CurrentKnightsCount; }
    }
    
    public int NumCatapultsSelected
    {
        get { return m_CurrentCatapultsCount; }
    }
        
    /// <summary>
    /// Free knights plus knights already in this zone's attack order, capped at
    /// MAX_KNIGHTS_TO_SEND. For example, 5 free and 3 assigned gives 8, while 30 and 4 gives 34,
    /// which is clamped to 31. It returns 0 when there is no game data, and with a null zone only
    /// the free knights count.
    /// </summary>
    public int MaxKnights
    {
        get
        {
            if(GameLevelAsyncManager.m_AsyncGameData != null)
            {
                // Get current available knights and add how many you have already chosen for the target region as you dont effect the amount
                // in the target region
                int currentPlayerFreeKnights = GameLevelAsyncManager.m_AsyncGameData.GetNumFreeKnightsForPlayer(GameLevelAsyncManager.m_AsyncGameData.m_CurrentPlayerIndex);
                int numKnightsAlreadyChosenForTargetZone = 0;
                if(ZoneBeingActioned != null)
                {
                    // There is an edge case where some region is null, we will try and use a default of 0 knights
                    numKnightsAlreadyChosenForTargetZone = 0;
                    if(ZoneBeingActioned.LiveRoundZoneData.m_ChosenAction.m_Action == MultiplayerAction.Attack)
                    {
                        numKnightsAlreadyChosenForTargetZone = ZoneBeingActioned.LiveRoundZoneData.m_ChosenAction.NumKnights;
                    }   
                    numKnightsAlreadyChosenForTargetZone = Mathf.Max(0, numKnightsAlreadyChosenForTargetZone);
                }
                
                int maxNumKnights = currentPlayerFreeKnights + numKnightsAlreadyChosenForTargetZone;
                maxNumKnights = Mathf.Min(maxNumKnights, MAX_KNIGHTS_TO_SEND);
                
                return maxNumKnights;   
            }
            Debug.LogError("Async game data is null! Cannot get num knights count!");
            return 0;
        }
    }
    
    
    
    /// <summary>
    /// Defaults of one knight and no catapults, which ShowAttackPopup restores every time it opens.
    /// </summary>
    private int m_CurrentKnightsCount = 1;
    private int m_CurrentCatapultsCount = 0;
    
    private bool m_AttackEnabled = true;
    private bool m_BuildEnabled = true;
    private bool m_MineEnabled = true;
    private bool m_TrainEnabled = true;
    private bool m_ViewEnabled = true;
    
    private bool m_CanBuildCatapult = true;
    private bool m_CanBuildEyeInTheSky = true;
    private bool m_CanBuildGoldMine = true;
    private bool m_CanBuildBarracks = true;
    private bool m_CanBuildSheepFarm = true;
    
    private bool m_CanIncreaseKnights = true;
    private bool m_CanDecreaseKnights = true;
    private bool m_CanIncreaseCatapults = true;
    private bool m_CanDecreaseCatapults = true;
    
    /// <summary>
    /// Same calculation as MaxKnights for catapults, capped at MAX_CATAPULTS_TO_SEND; for example,
    /// 6 free and 2 assigned gives 8, clamped to 7.
    /// </summary>
    public int MaxCatapults
    {
        get
        {
            if(GameLevelAsyncManager.m_AsyncGameData != null)
            {
                // Get current available catapults and add how many you have already chosen for the target region as you dont effect the amount
                // in the target region
                int currentPlayerFreeCatapults = GameLevelAsyncManager.m_AsyncGameData.GetNumFreeCatapultsForPlayer(GameLevelAsyncManager.m_AsyncGameData.m_CurrentPlayerIndex);
                int numCatapultsAlreadyChosenForTargetZone = 0;
                if(ZoneBeingActioned != null)
                {
                    // There is an edge case where the zone chosen is null, we will use 0 as a default
                    numCatapultsAlreadyChosenForTargetZone = 0;
                    if(ZoneBeingActioned.LiveRoundZoneData.m_ChosenAction.m_Action == MultiplayerAction.Attack)
                    {
                        numCatapultsAlreadyChosenForTargetZone = ZoneBeingActioned.LiveRoundZoneData.m_ChosenAction.NumCatapults;
                    }
                    numCatapultsAlreadyChosenForTargetZone = Mathf.Max(0, numCatapultsAlreadyChosenForTargetZone);
                }
                
                int maxNumCatapults = currentPlayerFreeCatapults + numCatapultsAlreadyChosenForTargetZone;
                maxNumCatapults = Mathf.Min(maxNumCatapults, MAX_CATAPULTS_TO_SEND);
                
                return maxNumCatapults;
            }
            Debug.LogError("Async game data is null! Cannot get num catapults count!");
            return 0;
        }
    }
    
    /// <summary>
    /// The target picked on the map; ZoneBeingActioned stays the attacking zone, and this value is
    /// handed to ZoneStats on confirm.
    /// </summary>
    MultiplayerZone m_AttackTargetZone;
    
    void ShowAttackActions()
    {   
        ShowZoneState(ZoneStateToShow.AttackActions);
    }
    
    /// <summary>
    /// Stores the target, then resets the counts: one knight and no catapults normally, or no
    /// knights and one catapult when MaxKnights is 0. For example, with MaxKnights 0 and
    /// MaxCatapults 2 the popup opens at 0 knights and 1 catapult.
    /// </summary>
    public void ShowAttackPopup(MultiplayerZone a_TargetZone)
    {
        m_AttackTargetZone = a_TargetZone;
        
        // Reset to a default of one knight and no catapults
        m_CurrentKnightsCount = 1;
        m_CurrentCatapultsCount = 0;
        
        // If we have no knights, we can't send any
        if(MaxKnights == 0)
        {
            m_CurrentKnightsCount = 0;
            
            // Otherwise if we have any catapults, we can add one too
            if(MaxCatapults > 0)
            {
                m_CurrentCatapultsCount = 1;
            }
            // Not really valid for an attack if no catapults or knights, they wont have been able to get in this far if they had no knights and catapults!
            else
            {
                Debug.LogError("Trying to do an attack but you have no knights and no catapults to attack with!");    
            }
        }
        
        // The labels are written before the popup is shown, so it never shows stale counts from
        // the last attack.
        UpdateCountLabel();
        
        m_AttackPopupParent.SetActive(true);
        
        OnAttackPopupOpenedEvent();
    }
    
    public void HideAttackPopup()
    {
        m_AttackPopupParent.SetActive(false);
    }
    
    void UpdateCountLabel()
    {
        m_KnightsCountLabel.text = m_CurrentKnightsCount.ToString();
        m_CatapultsCountLabel.text = m_CurrentCatapultsCount.ToString();
    }
    
    /// <summary>
    /// Increments, then clamps to MaxKnights, so at the maximum the count does not move; with a max
    /// of 3 and a count of 3, it goes to 4 and back to 3. The event still fires with the zone index
    /// of the attacking zone and the count.
    /// </summary>
    void OnIncreaseKnightsClicked()
    {
        if(CanIncreaseKnights)
        {
            m_CurrentKnightsCount++;
            if(m_CurrentKnightsCount > MaxKnights)
            {
                m_CurrentKnightsCount = MaxKnights;
            }
            GameLevelAsyncManager.OnIncreasedNumKnightsCountEvent(ZoneBeingActioned.m_ZoneIndex, m_CurrentKnightsCount);
            UpdateCountLabel();
        }
    }
    
    /// <summary>
    /// Decrements with a floor of zero; the catapult count is not checked here.
    /// </summary>
    void OnDecreaseKnightsClicked()
    {
        if(CanDecreaseKnights)
        {
            m_CurrentKnightsCount--;
            if(m_CurrentKnightsCount < 0)
            {
                m_CurrentKnightsCount = 0;
            }
            GameLevelAsyncManager.OnDecreasedNumKnightsCountEvent(ZoneBeingActioned.m_ZoneIndex, m_CurrentKnightsCount);
            UpdateCountLabel();
        }
    }
    
    /// <summary>
    /// Same increment-then-clamp pattern as the knights, bounded by MaxCatapults.
    /// </summary>
    void OnIncreaseCatapultsClicked()
    {
        if(CanIncreaseCatapults)
        {
            m_CurrentCatapultsCount++;
            if(m_CurrentCatapultsCount > MaxCatapults)
            {
                m_CurrentCatapultsCount = MaxCatapults;
            }
            GameLevelAsyncManager.OnIncreasedNumCatapultsCountEvent(ZoneBeingActioned.m_ZoneIndex, m_CurrentCatapultsCount);
            UpdateCountLabel();
        }
    }
    
    /// <summary>
    /// Decrements with a floor of zero, then reports the new count and refreshes the labels.
    /// </summary>
    void OnDecreaseCatapultsClicked()
    {
        if(CanDecreaseCatapults)
        {
            m_CurrentCatapultsCount--;
            if(m_CurrentCatapultsCount < 0)
            {
                m_CurrentCatapultsCount = 0;
            }
            GameLevelAsyncManager.OnDecreasedNumCatapultsCountEvent(ZoneBeingActioned.m_ZoneIndex, m_CurrentCatapultsCount);
            UpdateCountLabel();
        }
    }
    
    /// <summary>
    /// Closes the attack popup and shows the stats popup for the attacking zone again; the counts
    /// stay until the next ShowAttackPopup resets them.
    /// </summary>
    void OnAttackPopupCancelSelected()
    {
        HideAttackPopup();
        m_ZoneStats.ShowPopup(ZoneBeingActioned);
    }

    /// <summary>
    /// Hands the stored target to ZoneStats to finish the attack; the popup is not hidden here.
    /// </summary>
    void OnAttackPopupConfirmSelected()
    {
        m_ZoneStats.FinishSelectingNumKnightsAndCatapultsForAttack(m_AttackTargetZone);
    }

    /// <summary>
    /// Leaves target mode, goes back to the standard menu and raises the static back event on
    /// ZoneStats.
    /// </summary>
    void OnAttackBackSelected()
    {
        SelectingAttackTarget = false;
        ShowStandardActions();
        
        ZoneStats.OnAttackBackPressedEvent();
    }
    
    /// <summary>
    /// Shows the build or the upgrade button for the gold mine and the barracks, depending on which
    /// already exist; sheep farm buttons appear only in a start zone. The catapult and dirigible
    /// buttons are not toggled here.
    /// </summary>
    public void ShowBuildActions()
    {   
        ShowZoneState(ZoneStateToShow.BuildActions);
        
        bool regionHasGoldMine = ZoneBeingActioned.LiveRoundZoneData.HasGoldMine;
        bool regionHasBarracks = ZoneBeingActioned.LiveRoundZoneData.HasBarracks;
        
        m_BuildGoldMineButton.SetActive(!regionHasGoldMine);
        m_UpgradeGoldMineButton.SetActive(regionHasGoldMine);
        
        m_BuildBarracksButton.SetActive(!regionHasBarracks);
        m_UpgradeBarracksButton.SetActive(regionHasBarracks);
        
        if(ZoneBeingActioned.IsStartZone)
        {
            if(ZoneBeingActioned.LiveRoundZoneData.HasSheepFarm)
            {
                m_BuildSheepFarmButton.SetActive(false);
                m_UpgradeSheepFarmButton.SetActive(true);
                
                // At sheep farm level 3 the upgrade button stays visible with its collider turned
                // off.
                SetButtonActive(m_UpgradeSheepFarmButton, (ZoneBeingActioned.LiveRoundZoneData.SheepFarmUpgradeInt != 3));
            }
            else
            {
                m_BuildSheepFarmButton.SetActive(true);
                m_UpgradeSheepFarmButton.SetActive(false);
            }
        }
        else
        {
            m_BuildSheepFarmButton.SetActive(false);
            m_UpgradeSheepFarmButton.SetActive(false);
        }
    }
    
    /// <summary>
    /// Every build and upgrade choice goes through here: an action of type Build with the option
    /// and its duration in turns, taken from the manager's settings, is recorded before the labels
    /// and popup refresh.
    /// </summary>
    void SetBuildActionOnZone(MultiplayerBuildOption a_Option, int a_BuildDuration)
    {
        AsyncActionData actionData = new AsyncActionData();
        actionData.m_Action = MultiplayerAction.Build;
        actionData.BuildOption = a_Option;
        actionData.BuildTimeRemaining = a_BuildDuration;
    
        
        m_Manager.ActionSelectedForZone(ZoneBeingActioned, actionData);
        
        m_ZoneStats.UpdateDetailsLabels();
        
        m_ZoneStats.ShowPopup(ZoneBeingActioned);
    }
    
    void OnBuildCatapultSelected()
    {
        if(CanBuildCatapult)
        {
            SetBuildActionOnZone(MultiplayerBuildOption.Catapult, m_Manager.m_NumTurnsToBuildCatapult);
        }
    }
    
    void OnBuildDirigibleSelected()
    {
        if(CanBuildEyeInTheSky)
        {
            SetBuildActionOnZone(MultiplayerBuildOption.EyeInTheSky, m_Manager.m_NumTurnsToBuildEyeInSky);
        }
    }
    
    void OnBuildGoldMineSelected()
    {
        if(CanBuildGoldMine)
        {
            SetBuildActionOnZone(MultiplayerBuildOption.GoldMine, m_Manager.m_NumTurnsToBuildGoldMine);
        }
    }
    
    /// <summary>
    /// Opens the gold mine upgrade submenu and records no action; the choice is made there.
    /// </summary>
    void OnUpgradeGoldMineSelected()
    {
        if(CanBuildGoldMine)
        {
            ShowUpgradeGoldMineActions();
        }
    }
    
    void OnBuildBarracksSelected()
    {
        if(CanBuildBarracks)
        {
            SetBuildActionOnZone(MultiplayerBuildOption.Barracks, m_Manager.m_NumTurnsToBuildBarracks); 
        }
    }
    
    void OnUpgradeBarracksSelected()
    {
        if(CanBuildBarracks)
        {
            ShowUpgradeBarracksActions();
        }
    }
    
    void OnBuildSheepFarmSelected()
    {
        if(CanBuildSheepFarm)
        {
            SetBuildActionOnZone(MultiplayerBuildOption.SheepFarm, m_Manager.m_NumTurnsToBuildSheepFarm);
        }
    }
    
    /// <summary>
    /// Maps level 1 to SheepFarmUpgrade2 and level 2 to SheepFarmUpgrade3; any other level only
    /// logs, which includes level 3, whose button ShowBuildActions already made unclickable.
    /// </summary>
    void OnUpgradeSheepFarmSelected()
    {
        if(CanBuildSheepFarm)
        {
            if(ZoneBeingActioned.LiveRoundZoneData.SheepFarmUpgradeInt == 1)
            {
                SetBuildActionOnZone(MultiplayerBuildOption.SheepFarmUpgrade2, m_Manager.m_NumTurnsToUpgradeSheepFarmLevel2); 
            }
            else if(ZoneBeingActioned.LiveRoundZoneData.SheepFarmUpgradeInt == 2)
            {
                SetBuildActionOnZone(MultiplayerBuildOption.SheepFarmUpgrade3, m_Manager.m_NumTurnsToUpgradeSheepFarmLevel3); 
            }
            else
            {
                Debug.Log("Trying to upgrade sheep farm, but its at an invalid level. Current upgrade int = [" +ZoneBeingActioned.LiveRoundZoneData.SheepFarmUpgradeInt + "].");
            }
        }
    }
    
    /// <summary>
    /// Returns to the standard menu and raises the static build-back event on ZoneStats.
    /// </summary>
    void OnBuildBackSelected()
    {
        ShowStandardActions();
        
        ZoneStats.OnBuildBackPressedEvent();
    }
    
    /// <summary>
    /// Sets the level label to the next level, for example 3 when the mine is at 2, or "Max" with
    /// the button disabled at 3; the global upgrade button is disabled once the zone has the global
    /// upgrade.
    /// </summary>
    public void ShowUpgradeGoldMineActions()
    {
        ShowZoneState(ZoneStateToShow.UpgradeGoldMineActions);
        
        
        
        AsyncZoneData zoneData = ZoneBeingActioned.LiveRoundZoneData;
        if(zoneData.HasGoldMine)
        {
            if(zoneData.GoldMineUpgradeInt == 3)
            {
                m_UpgradeGoldMineLevel.Text = I18nManager.GetTranslatedString("Max", TextCase.UpperCase);
                SetButtonActive(m_UpgradeGoldMineLevelButton, false);
            }
            else
            {
                m_UpgradeGoldMineLevel.IntValue = zoneData.GoldMineUpgradeInt + 1;
                SetButtonActive(m_UpgradeGoldMineLevelButton, true);
            }
            
            if(zoneData.HasGoldMineGlobalUpgrade)
            {
                SetButtonActive(m_UpgradeGoldMineGlobalButton, false);
            }
            else
            {
                SetButtonActive(m_UpgradeGoldMineGlobalButton, true);
            }
        }
        else
        {
            Debug.LogError("Trying to upgrade gold mine, but this region doesnt have a gold mine!");
        }
    }
    
   /// <summary>
   /// Level 1 leads to GoldMineUpgrade2 and level 2 to GoldMineUpgrade3; any other level only logs
   /// a warning.
   /// </summary>
   void OnGoldMineUpgradeLevelSelected()
    {
        if(CanBuildGoldMine)
        {
            AsyncZoneData zoneData = ZoneBeingActioned.LiveRoundZoneData;
            if(zoneData.GoldMineUpgradeInt == 1)
            {
                SetBuildActionOnZone(MultiplayerBuildOption.GoldMineUpgrade2, m_Manager.m_NumTurnsToUpgradeGoldMineLevel2);
            }
            else if(zoneData.GoldMineUpgradeInt == 2)
            {
                SetBuildActionOnZone(MultiplayerBuildOption.GoldMineUpgrade3, m_Manager.m_NumTurnsToUpgradeGoldMineLevel3);
            }
            else
            {
                Debug.LogWarning("The zone [" + ZoneBeingActioned.m_ZoneIndex + "] cannot upgrade the gold mine, as it is currently at level [" + zoneData.GoldMineUpgradeInt + "].");   
            }
        }
    }
    
    /// <summary>
    /// The global upgrade is a single step, so the zone flag alone decides whether it can be
    /// chosen.
    /// </summary>
    void OnGoldMineGlobalUpgradeSelected()
    {
        if(CanBuildGoldMine)
        {      
            if(ZoneBeingActioned.LiveRoundZoneData.HasGoldMineGlobalUpgrade)
            {
                Debug.LogWarning("The zone [" + ZoneBeingActioned.m_ZoneIndex + "] already has the global gold mine upgrade!");   
            }
            else
            {
                SetBuildActionOnZone(MultiplayerBuildOption.GoldMineGlobalUpgrade, m_Manager.m_NumTurnsToUpgradeGoldMineGlobal);
            }
        }
    }
    
    /// <summary>
    /// Goes back one level to the build menu, not to the standard menu.
    /// </summary>
    void OnUpgradeGoldMineBackSelected()
    {        
        ShowBuildActions();
    }
    
    
    
    
    /// <summary>
    /// Capacity and strength are separate tracks, each shown and disabled on its own once it
    /// reaches level 3.
    /// </summary>
    public void ShowUpgradeBarracksActions()
    {
        ShowZoneState(ZoneStateToShow.UpgradeBarracksActions);
        
        AsyncZoneData zoneData = ZoneBeingActioned.LiveRoundZoneData;
        if(zoneData.HasBarracks)
        {
            if(zoneData.BarracksCapacityUpgradeInt == 3)
            {
                m_UpgradeBarracksCapacity.Text = I18nManager.GetTranslatedString("Max", TextCase.UpperCase);
                SetButtonActive(m_UpgradeBarracksCapacityButton, false);
            }
            else
            {
                m_UpgradeBarracksCapacity.IntValue = zoneData.BarracksCapacityUpgradeInt + 1;
                SetButtonActive(m_UpgradeBarracksCapacityButton, true);
            }
            
            if(zoneData.BarracksStrengthUpgradeInt == 3)
            {
                m_UpgradeBarracksStrength.Text = I18nManager.GetTranslatedString("Max", TextCase.UpperCase);
                SetButtonActive(m_UpgradeBarracksStrengthButton, false);
            }
            else
            {
                m_UpgradeBarracksStrength.IntValue = zoneData.BarracksStrengthUpgradeInt + 1;
                SetButtonActive(m_UpgradeBarracksStrengthButton, true);
            }
        }
        else
        {
            Debug.LogError("Trying to ugprade barracks, but you dont have a barracks!");
        }
    }
    
    /// <summary>
    /// Level 1 leads to BarracksStrengthUpgrade2 and level 2 to BarracksStrengthUpgrade3; any other
    /// level logs a warning.
    /// </summary>
    void OnBarracksUpgradeStrengthSelected()
    {
        if(CanBuildBarracks)
        {
            AsyncZoneData zoneData = ZoneBeingActioned.LiveRoundZoneData;
            if(zoneData.BarracksStrengthUpgradeInt == 1)
            {
                SetBuildActionOnZone(MultiplayerBuildOption.BarracksStrengthUpgrade2, m_Manager.m_NumTurnsToUpgradeBarracksStrengthLevel2);
            }
            else if(zoneData.BarracksStrengthUpgradeInt == 2)
            {
                SetBuildActionOnZone(MultiplayerBuildOption.BarracksStrengthUpgrade3, m_Manager.m_NumTurnsToUpgradeBarracksStrengthLevel3);
            }
            else
            {
                Debug.LogWarning("The zone [" + ZoneBeingActioned.m_ZoneIndex + "] cannot upgrade the barracks strength, as it is currently at level [" + zoneData.BarracksStrengthUpgradeInt + "].");   
            }
        }
    }
    
    /// <summary>
    /// Level 1 leads to BarracksCapacityUpgrade2 and level 2 to BarracksCapacityUpgrade3; any other
    /// level logs a warning.
    /// </summary>
    void OnBarracksUpgradeCapacitySelected()
    {
        if(CanBuildBarracks)
        {      
            AsyncZoneData zoneData = ZoneBeingActioned.LiveRoundZoneData;
            if(zoneData.BarracksCapacityUpgradeInt == 1)
            {
                SetBuildActionOnZone(MultiplayerBuildOption.BarracksCapacityUpgrade2, m_Manager.m_NumTurnsToUpgradeBarracksCapacityLevel2);
            }
            else if(zoneData.BarracksCapacityUpgradeInt == 2)
            {
                SetBuildActionOnZone(MultiplayerBuildOption.BarracksCapacityUpgrade3, m_Manager.m_NumTurnsToUpgradeBarracksCapacityLevel3);
            }
            else
            {
                Debug.LogWarning("The zone [" + ZoneBeingActioned.m_ZoneIndex + "] cannot upgrade the barracks capacity, as it is currently at level [" + zoneData.BarracksCapacityUpgradeInt + "].");   
            }
        }
    }
    
    /// <summary>
    /// Like the gold mine submenu, back returns to the build menu.
    /// </summary>
    void OnUpgradeBarracksBackSelected()
    {        
        ShowBuildActions();
    }
    
    /// <summary>
    /// The checks run in order and the first match wins: game over, then the defend phase, then the
    /// choose-actions phase, then ownership, then an eye already sent, and finally dirigible
    /// deployment. Ownership for actions is checked against both the start-of-round and the live
    /// data.
    /// </summary>
    public void ShowPopup(AsyncZoneData a_ZoneDataToShow)
    {
        int currentPlayerIndex = m_Manager.GetCurrentDevicePlayerIndex();
        // Live data holds this round's choices and owner, while start-of-round data is the state
        // from before; the zone must belong to the player in both to get action menus.
        AsyncZoneData currentZoneData = ZoneBeingActioned.LiveRoundZoneData;
        AsyncZoneData startOfRoundZoneData = ZoneBeingActioned.StartOfRoundPostProcessedZoneData;


        if(GameLevelAsyncManager.m_AsyncGameData.m_HasShownGameOverActions)
        {
            ShowZoneNonActionState(ZoneNonActionStateToShow.ViewRegion);
        }

            // If showing the defend action, always allow the defend action
        else if(m_Manager.m_CurrentPhase == MultiplayerPhase.DefendingZones &&
                m_Manager.IsCurrentPlayersTurn() && 
                startOfRoundZoneData.m_OwnerID == currentPlayerIndex &&
                !currentZoneData.m_HasBeenDefended)
        {
            OnDefendSelected();
        }
            // Else if we are in the actions phase, we need to work out various not just defending and not really something you can do as an action
            //         like a cancel action button, disabling actions since you are not chosen player id, etc...
        else if(m_Manager.m_CurrentPhase == MultiplayerPhase.ChoosingActions &&
                startOfRoundZoneData.m_OwnerID == currentPlayerIndex &&
                currentZoneData.m_OwnerID == currentPlayerIndex)
        {
            // Offers cancel-building only when a build carried over from the start of the round is
            // still unchanged. For example, a GoldMine build with 2 turns left in both copies
            // matches; if the player picked another action this round, the later checks apply
            // instead.
            if(startOfRoundZoneData.m_ChosenAction.m_Action == MultiplayerAction.Build &&
               startOfRoundZoneData.m_ChosenAction.BuildTimeRemaining > 0 &&
               currentZoneData.m_ChosenAction.m_Action == MultiplayerAction.Build && 
               currentZoneData.m_ChosenAction.BuildOption == startOfRoundZoneData.m_ChosenAction.BuildOption &&
               currentZoneData.m_ChosenAction.BuildTimeRemaining == startOfRoundZoneData.m_ChosenAction.BuildTimeRemaining)
            {
                ShowZoneNonActionState(ZoneNonActionStateToShow.CancelBuilding);        
            }
            else if(currentZoneData.m_ChosenAction.m_Action == MultiplayerAction.None)
            {
                ShowZoneNonActionState(ZoneNonActionStateToShow.None);
                ShowStandardActions();
            }
            else
            {
                ShowZoneNonActionState(ZoneNonActionStateToShow.CancelAction);
            }
        }
        else if(a_ZoneDataToShow.m_OwnerID == currentPlayerIndex)
        {
            ShowZoneNonActionState(ZoneNonActionStateToShow.ViewRegion);
        }
        else if(GameLevelAsyncManager.m_AsyncGameData.EyeInTheSkyIsInRegion(currentPlayerIndex, ZoneBeingActioned.m_ZoneIndex))
        {
            // Show the user was sent dirigible but it's still in transit 
            // Instantly showing "in transit" as we don't want to tell user exactly when it will be there due to there being no 
            // send and end text for the round (the window for us telling them what happened this round ended...)
            int round = GameLevelAsyncManager.m_AsyncGameData.EyeInTheSkySentToRegionRound(currentPlayerIndex, ZoneBeingActioned.m_ZoneIndex);
            // An eye sent in an earlier round counts as arrived and offers the view option; one
            // sent this round is shown as in transit.
            if(round < GameLevelAsyncManager.m_AsyncGameData.GameRound)
            {
                ShowZoneNonActionState(ZoneNonActionStateToShow.ViewRegion);    
            }
            else
            {
                ShowZoneNonActionState(ZoneNonActionStateToShow.DirigibleInTransit);    
            }
        }
        else
        {
            // Doesnt belong to the current player, cannot do the defend action - try deploy dirigible
            // Show the deploy dirigible action (and see if we allow it based on num dirigibles this turn?)
            
            AsyncPlayerData currentPlayerData = GameLevelAsyncManager.m_AsyncGameData.GetPlayerData(currentPlayerIndex);
            // The check is on the player's stock of dirigibles, and one or more offers deployment.
            bool hasEnoughGoldToDoAction = currentPlayerData.m_NumEyeInTheSky > 0;
            if(hasEnoughGoldToDoAction)
            {
                // Deploy eye in the sky action
                ShowZoneNonActionState(ZoneNonActionStateToShow.DeployDirigible);
            }
            else
            {
                // Cant afford eye in the sky action
                ShowZoneNonActionState(ZoneNonActionStateToShow.NoDirigiblesAvailable);   
            }
        }
    }
    
    /// <summary>
    /// Turns on the one panel parent that matches a_State; None turns every panel off. The attack
    /// popup is outside this set.
    /// </summary>
    void ShowZoneState(ZoneStateToShow a_State)
    {
        m_NonActionsParent.SetActive(a_State == ZoneStateToShow.NonActions);
        m_StandardActionsParent.SetActive(a_State == ZoneStateToShow.StandardActions);
        m_BuildActionsParent.SetActive(a_State == ZoneStateToShow.BuildActions);
        m_UpgradeGoldMineActionsParent.SetActive(a_State == ZoneStateToShow.UpgradeGoldMineActions);
        m_UpgradeBarracksActionsParent.SetActive(a_State == ZoneStateToShow.UpgradeBarracksActions);
        m_AttackActionsParent.SetActive(a_State == ZoneStateToShow.AttackActions);
    }
    
    /// <summary>
    /// Hides every action panel by passing None; the attack popup is closed separately by
    /// HideAttackPopup.
    /// </summary>
    public void HidePopup()
    {
        ShowZoneState(ZoneStateToShow.None);
    }
}
