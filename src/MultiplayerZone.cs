/*
 * Presents one zone of a turn-based multiplayer map. It colours the zone by owner, shows unit
 * counts, finished buildings, planned actions and attack arrows, and replays past rounds as timed
 * coroutine animations. Round data comes from the static GameLevelAsyncManager.m_AsyncGameData
 * store, read by zone index as live, start-of-round, and per-round pre- and post-processed
 * AsyncZoneData records. m_Manager supplies the zone list, players, ring textures and tuning
 * values. The entry points (PrepareToShowActionForRound, ShowDefenseForRound, ShowActionForRound)
 * choose a branch, animate labels, colours and a 3D knight, then settle on DisplayPublicZoneData
 * and the completion callback. An attacker's prepare step clones its knight and arrow, and the
 * defender's replay marches those clones and then clears them; one static battle-loop audio source
 * is shared by every zone.
 */
using System.Collections;
using System.Collections.Generic;
using System; // for type
using UnityEngine;
[ExecuteInEditMode]
public class MultiplayerZone : MonoBehaviour
{
    /// <summary>
    /// Scene manager that holds m_AllZones (indexed by zone index), PlayerData, the ring textures
    /// and the gameplay values. Nearly every display path reads it, so it must be assigned before
    /// any event or replay reaches this zone.
    /// </summary>
    public GameLevelAsyncManager m_Manager;
    /// <summary>
    /// Holder of this zone's 3D objects. The read-only properties below forward to it, so it must
    /// be set before Awake, which reaches the circle renderer and the collection displays through
    /// it.
    /// </summary>
    public MultiplayerZone3DAssets m_Zone3DAssets;

    /// <summary>
    /// Every material on this renderer receives the region glow colour in SetZoneGlowColor. It may
    /// be left unassigned, and glow changes are then skipped.
    /// </summary>
    public MeshRenderer m_ZoneColourMeshRenderer;
    /// <summary>
    /// Shows the chosen or replayed action name (Train, Mine, Attack, build status, Conquered,
    /// Defended). Its alpha is set separately through SetActionTextAlpha, which clamps it to 0..1.
    /// </summary>
    public UILabel m_ChosenActionLabel;
    /// <summary>
    /// Cached in Awake from the zone circle renderer and rotated in every Update, which assumes it
    /// is set.
    /// </summary>
    Transform m_ZoneCircleTransform;
    /// <summary>
    /// Floating label for per-round results such as +2 Knights or -3 Sheep. Replay coroutines reset
    /// its local y to 0, slide it by m_ActionDisplayLabelHeightFloat and fade it out.
    /// </summary>
    public UILabel m_ActionDisplayLabel;
    /// <summary>
    /// Second floating label. The center bonus replay reuses it for the gold gain, and
    /// HideAttackImage deactivates it.
    /// </summary>
    public UILabel m_AttackKnightsBattleCountLabel;
    public int[] m_OtherRandomLevelGroupIDsDoNotDuplicate; // use to make sure we dont pick two levels from the same groups in one round
    /// <summary>
    /// Scene names from which ActualLevelToLoad picks one at random. Element 0 also serves as the
    /// fallback.
    /// </summary>
    public string[] m_PossibleLevelsToLoad;
    /// <summary>
    /// Used in place of the random pick while a tutorial flag is set and this string is not empty.
    /// </summary>
    public string m_TutorialLevelToLoad;
    public Transform m_CameraZoomPosition;
    /// <summary>
    /// A center zone that a player owns and that took no action plays the center bonus replay
    /// across every zone its owner holds.
    /// </summary>
    public bool m_IsCenterZone = false;
    /// <summary>
    /// Start-zone flags. IsStartZone is true when any of the four is set.
    /// </summary>
    public bool m_IsPlayer1StartZone = false;
    public bool m_IsPlayer2StartZone = false;
    public bool m_IsPlayer3StartZone = false;
    public bool m_IsPlayer4StartZone = false;
    /// <summary>
    /// Pulse state read by Update. m_PulsingColor is the owner's glow colour captured in
    /// StartPulsing and restored by StopPulsing. m_PulseTimeElapsed is wrapped into
    /// 0..m_PulseDuration each frame.
    /// </summary>
    private bool m_IsPulsing = false;
    private float m_PulseTimeElapsed = 0.0f;
    private Color m_PulsingColor = Color.white;
    /// <summary>
    /// Parent of the button that offers this zone as an attack target. AttackActionSelected shows
    /// it; any chosen action, back press or target choice hides it. Both helpers use it without a
    /// null check, so it must be assigned.
    /// </summary>
    public GameObject m_AttackTargetButtonParent = null;
    // Spinning swords feedback
    public UISprite m_SwordsAttackingSprite;
    /// <summary>
    /// Set in OnDestroy so pop-in coroutines stop before touching objects once this zone is
    /// destroyed.
    /// </summary>
    private bool m_Destroyed = false;
    // BuildingList
    public UISprite m_BuildingSprite;
    public UISprite m_TrainingSprite;
    public UISprite m_MiningSprite;
    // defending
    public GameObject m_DefendButtonParent = null;

    /// <summary>
    /// Links to neighbouring zones, each with its own attack arrow. Attack display, arrow hiding
    /// and target lookup all search this array, by target zone or by zone index.
    /// </summary>
    public ConnectedZoneData[] m_ConnectedZonesArray;

    /// <summary>
    /// Static, so a single battle-loop sound is shared by all zones. Attack and defense replays
    /// start it, and any zone's FadeOutBattleLoop stops it and clears the reference.
    /// </summary>
    private static AudioSource m_BattleLoopAudioSource = null;
    /// <summary>
    /// Shown while this zone's action is being replayed, through SetZoneIsSelected.
    /// </summary>
    public GameObject m_SelectionArrows;

    /// <summary>
    /// These properties forward into m_Zone3DAssets and throw if it is unassigned. The objects they
    /// return may themselves be null, and they are null-checked where used.
    /// </summary>
    public AsyncUnitWanderer m_SheepUnitWanderer { get { return m_Zone3DAssets.m_SheepUnitWanderer; } }
    public AsyncUnitWanderer m_LizardUnitWanderer { get { return m_Zone3DAssets.m_LizardUnitWanderer; } }

    public GameObject m_3DKnight { get { return m_Zone3DAssets.m_3DKnight; } }
    public GameObject m_RequiresDefendingGameObjectParent { get { return m_Zone3DAssets.m_RequiresDefendingGameObjectParent; } }
    public MeshRenderer m_ZoneCircleMeshRenderer { get { return m_Zone3DAssets.m_ZoneCircleMeshRenderer; } }
    /// <summary>
    /// Returns the circle renderer's materials, or an empty array when there is no renderer, so
    /// colour and texture loops then do nothing. Renderer.materials gives this renderer its own
    /// material instances, so changes here stay on this zone.
    /// </summary>
    Material[] ZoneCircleMaterials { 
        get {
            if (m_ZoneCircleMeshRenderer != null) {
                return m_ZoneCircleMeshRenderer.materials;
            }
            return new Material[] { };
        }
    }
    public GameObject m_HasGoldMineRoot { get { return m_Zone3DAssets.m_HasGoldMineRoot; } }
    public GameObject m_HasBarracksRoot { get { return m_Zone3DAssets.m_HasBarracksRoot; } }
    public ParticleSystem[] m_GoldMineBuiltParticles { get { return m_Zone3DAssets.m_GoldMineBuiltParticles; } }
    public ParticleSystem[] m_BarracksBuiltParticles { get { return m_Zone3DAssets.m_BarracksBuiltParticles; } }

    public int m_StartingLizardCount = 1;
    public int m_StartingSheepCountFor10Rounds = 20;
    public int m_StartingSheepCountFor20Rounds = 20;
    public int m_StartingSheepCountFor30Rounds = 20;
    /// <summary>
    /// Picks the starting sheep count by the game's round count. 30 rounds uses the 30-round value,
    /// 20 uses the 20-round value, and every other count falls through to the 10-round value. For
    /// example, m_NumRounds 25 returns m_StartingSheepCountFor10Rounds.
    /// </summary>
    public int StartingSheepCount { 
        get {
            if (GameLevelAsyncManager.m_AsyncGameData.m_NumRounds == 30) {
                return m_StartingSheepCountFor30Rounds;
            }
            if (GameLevelAsyncManager.m_AsyncGameData.m_NumRounds == 20) {
                return m_StartingSheepCountFor20Rounds;
            }

            // Returned here explicitly for 10 and for defaults, since this is the "default"
            return m_StartingSheepCountFor10Rounds;
        }
    }

    public int m_GainLizardsNumRounds = 2;
    public int m_LizardsCap = 10;

    /// <summary>
    /// Distance below its resting local position from which a newly finished gold mine or barracks
    /// rises during the build replay. With 100 and a resting y of 5, it starts at y -95.
    /// </summary>
    public float m_GoldMineBarracksYOffset = 100.0f;

    public string m_ZoneName = "Camelot";
    public string m_ZoneNameTag = string.Empty;
    /// <summary>
    /// Group key passed to GetRandomValue in ActualLevelToLoad; it defaults to -1.
    /// </summary>
    public int m_RandomLevelGroupID = -1;
    /// <summary>
    /// The display name comes from translating m_ZoneNameTag; m_ZoneName plays no part in it.
    /// </summary>
    public string ZoneName { get { return I18nManager.GetTranslatedString(m_ZoneNameTag); } }
    public float m_ActionDisplayLabelHeightFloat = 75.0f;
    public float m_PulseDuration = 1.0f;
    /// <summary>
    /// Position of this zone in m_Manager.m_AllZones and in the async game data. Every data lookup
    /// keys on it, so it must be set before any display call; it stays -1 until then.
    /// </summary>
    [HideInInspector] public int m_ZoneIndex = -1;
    /// <summary>
    /// Length in seconds of each replay animation, and of each of the two overlapping steps in the
    /// center bonus.
    /// </summary>
    private float m_ActionDisplayDuration = 3.0f;
    /// <summary>
    /// Degrees per second that the zone circle turns, using real delta time in Update.
    /// </summary>
    private float m_RotationSpeed = 20.0f;

    /// <summary>
    /// Picks the scene to load for a battle in this zone. The tutorial level wins when either
    /// tutorial flag is set and a tutorial level is named. Otherwise GetRandomValue gives an index
    /// for this zone's group, and only indices 1 to Length-1 are used directly. Zero, negative and
    /// out-of-range values log a warning and use element 0. With three levels, 2 gives the third
    /// scene and 5 gives the first.
    /// </summary>
    public string ActualLevelToLoad
    {
        get
        {
            if (TutorialManager.m_IsShowingTutorial || MultiplayerTutorialManager.m_DidFinishMultiplayerTutorial)
            {
                if (!string.IsNullOrEmpty(m_TutorialLevelToLoad))
                {
                    return m_TutorialLevelToLoad;
                }
            }
            // A null or empty list returns null, so callers must cope with having no scene.
            if (m_PossibleLevelsToLoad == null || m_PossibleLevelsToLoad.Length == 0)
            {
                Debug.LogError("Possible levels to load is null or empty!");
                return null;
            }
            // The random source is keyed by group ID, so the same group can be steered to the same
            // value across zones.
            int randIndex = GameLevelAsyncManager.m_AsyncGameData.GetRandomValue(m_RandomLevelGroupID);
            if (randIndex > 0 && randIndex < m_PossibleLevelsToLoad.Length)
            {
                return m_PossibleLevelsToLoad[randIndex];
            }
            Debug.LogWarning("Random index chosen is out of range! Index = [" + randIndex + "], range = [" + m_PossibleLevelsToLoad.Length + "]. Defaulting to first level index.");
            return m_PossibleLevelsToLoad[0];
        }
    }
    public bool IsStartZone { get { return m_IsPlayer1StartZone || m_IsPlayer2StartZone || m_IsPlayer3StartZone || m_IsPlayer4StartZone; } }

    public GoldCollectionDisplay m_GoldCollectionDisplay { get { return m_Zone3DAssets.m_GoldCollectionDisplay; } }
    public KnightTrainedCollectionDisplay m_KnightTrainedCollectionDisplay { get { return m_Zone3DAssets.m_KnightTrainedCollectionDisplay; } }
    public DirigibleDisplay m_DirigibleDisplay { get { return m_Zone3DAssets.m_DirigibleDisplay; } }

    /// <summary>
    /// Record accessors by zone index: live data for the round being played, the start-of-round
    /// post- and pre-processed records, and the records for GameRound - 2. With GameRound 5, the
    /// Prev* pair reads round 3.
    /// </summary>
    public AsyncZoneData LiveRoundZoneData { get { return GameLevelAsyncManager.m_AsyncGameData.GetLiveZoneData(m_ZoneIndex); } }
    public AsyncZoneData StartOfRoundPostProcessedZoneData { get { return GameLevelAsyncManager.m_AsyncGameData.GetPrevPostProcessedZoneData(m_ZoneIndex); } }
    public AsyncZoneData StartOfRoundPreProcessedZoneData { get { return GameLevelAsyncManager.m_AsyncGameData.GetPrevPreProcessedZoneData(m_ZoneIndex); } }
    public AsyncZoneData PrevRoundPostProcessedZoneData { get { return GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(m_ZoneIndex, GameLevelAsyncManager.m_AsyncGameData.GameRound - 2); } }
    public AsyncZoneData PrevRoundPreProcessedZoneData { get { return GameLevelAsyncManager.m_AsyncGameData.GetPreProcessedZoneDataForRound(m_ZoneIndex, GameLevelAsyncManager.m_AsyncGameData.GameRound - 2); } }



    /// <summary>
    /// Clones made by CreateKnightAndAttackArrowClone. A defending zone's replay reads them
    /// directly to march this zone's knight, then clears them.
    /// </summary>
    private GameObject m_TemporaryClonedKnight;
    private GameObject m_TemporaryClonedAttackArrow;



    /// <summary>
    /// Leaves a copy of the knight, and of the first attack arrow that is active in the hierarchy,
    /// in place. This keeps the attack visible after HideAttackImage hides the originals, which
    /// PrepareToShowActionForRound does right after calling this. Earlier clones are destroyed
    /// first, so repeated calls keep at most one of each.
    /// </summary>
    public void CreateKnightAndAttackArrowClone() {
        ClearKnightAndAttackArrowClone();
        if ((null != m_3DKnight) && m_3DKnight.activeInHierarchy) {
            m_TemporaryClonedKnight = CloneObject(m_3DKnight);
        }
        foreach (ConnectedZoneData connectedZone in m_ConnectedZonesArray) {
            if (null != connectedZone) {
                if ((null != connectedZone.m_AttackArrow) && connectedZone.m_AttackArrow.activeInHierarchy) {
                    m_TemporaryClonedAttackArrow = CloneObject(connectedZone.m_AttackArrow);
                    break;
                }
            }
        }

        // The arrow clone is translated by minus its forward vector and the knight clone by plus
        // its own, each scaled by 0.25, so the two clones are pushed in opposite directions.
        float knightOffset = 0.25f;
        if (null != m_TemporaryClonedAttackArrow) {
            MeshRenderer meshRenderer = m_TemporaryClonedAttackArrow.GetComponentInChildren<MeshRenderer>();
            if (null != meshRenderer) {
                var materials = meshRenderer.materials;
                // Only logs the material count; the clone's materials are not changed.
                Debug.Log("Cloned arrow has [" + materials.Length + "] materials.");
            }
            m_TemporaryClonedAttackArrow.transform.Translate(-m_TemporaryClonedAttackArrow.transform.forward * (knightOffset));
        }
        
        if (null != m_TemporaryClonedKnight) {
            m_TemporaryClonedKnight.transform.Translate(m_TemporaryClonedKnight.transform.forward * (knightOffset));
        }

    }

    /// <summary>
    /// Instantiates a copy, puts it under the source's parent and then copies local scale, position
    /// and rotation, so the copy sits exactly over the source. Setting Transform.parent keeps the
    /// world pose, which is why the local values are copied afterwards. Null input gives null.
    /// </summary>
    GameObject CloneObject(GameObject a_Other) {
        if (null != a_Other) {
            var newObject = GameObject.Instantiate(a_Other as UnityEngine.Object) as GameObject;
            var t = newObject.transform;
            var ot = a_Other.transform;
            t.parent = ot.parent;
            t.localScale = ot.localScale;
            t.localPosition = ot.localPosition;
            t.localRotation = ot.localRotation;
            return newObject;
        }
        return null;
    }

    /// <summary>
    /// Destroys both clones if present and nulls the fields, so null checks elsewhere treat the
    /// clones as gone at once, even though Unity's Destroy takes effect only at the end of the
    /// frame.
    /// </summary>
    public void ClearKnightAndAttackArrowClone() {
        if (null != m_TemporaryClonedKnight) {
            Destroy(m_TemporaryClonedKnight);
        }
       
        if (null != m_TemporaryClonedAttackArrow) {
            Destroy(m_TemporaryClonedAttackArrow);
        }
        m_TemporaryClonedKnight = null;

        m_TemporaryClonedAttackArrow = null;
    }

    /// <summary>
    /// Maps a zone's owner to its PlayerWrapper. Null zone data, a negative owner (lizards) or an
    /// owner past PlayerData's length all give null.
    /// </summary>
    public PlayerWrapper GetPlayerWrapper(AsyncZoneData zoneData) {
        if (null != zoneData)
        {
            return GetPlayerWrapper(zoneData.m_OwnerID);
        }
        return null;
    }

    public PlayerWrapper GetPlayerWrapper(int playerIndex) {
        if (playerIndex >= 0 && playerIndex < m_Manager.PlayerData.Length) {
            return m_Manager.PlayerData[playerIndex];
        }
        return null;
    }

    /// <summary>
    /// Has no null check, so the zone data must be present.
    /// </summary>
    public Color GetPlayerColor(AsyncZoneData a_ZoneData, PlayerColourType a_ColourType) {
        return GetPlayerColor(a_ZoneData.m_OwnerID, a_ColourType);
    }

    /// <summary>
    /// Negative indices select the lizard palette. Indices within AsyncPlayerColours.PlayerColours
    /// select that player's palette, and any larger index logs and returns white. For example,
    /// owner -1 with RegionGlow gives the lizard glow colour.
    /// </summary>
    public Color GetPlayerColor(int a_PlayerIndex, PlayerColourType a_ColourType) {
        if (a_PlayerIndex < 0) { // Lizard player
            return AsyncPlayerColours.LizardColours.GetColor(a_ColourType);
        }
        
        var playerColours = AsyncPlayerColours.PlayerColours;
        if (a_PlayerIndex < playerColours.Length) {
            return playerColours[a_PlayerIndex].GetColor(a_ColourType);
        }

        Debug.Log("Player index [" + a_PlayerIndex + "] is out of range!");
        return Color.white;
    }

    /// <summary>
    /// True only once both collection displays report HasBeenPressed.
    /// </summary>
    public bool GoldAndKnightsHaveBeenCollected {
        get {
            return GoldHasBeenCollected && KnightHasBeenCollected;
        }
    }

    public bool GoldHasBeenCollected {
        get {
            return m_GoldCollectionDisplay.HasBeenPressed;
        }
    }

    public bool KnightHasBeenCollected {
        get {
            return m_KnightTrainedCollectionDisplay.HasBeenPressed;
        }
    }

    /// <summary>
    /// Fires the effect only on displays whose own GameObject is active, so hidden displays are
    /// left alone.
    /// </summary>
    public void FireOffGoldAndKnightDisplay() {
        if (m_GoldCollectionDisplay.gameObject.activeSelf) {
            m_GoldCollectionDisplay.FireOffParticleEffect();
        }
        if (m_KnightTrainedCollectionDisplay.gameObject.activeSelf) {
            m_KnightTrainedCollectionDisplay.FireOffKnightEffect();
        }
    }

    /// <summary>
    /// Awake calls this so both collection displays start out cleared.
    /// </summary>
    public void RemoveGoldAndKnightDisplayImmediately() {
        m_GoldCollectionDisplay.FinishImmediately();
        m_KnightTrainedCollectionDisplay.FinishImmediately();
    }

    public void ShowDirigible() {
        m_DirigibleDisplay.ShowDirigible();
    }

    public void HideDirigible() {
        m_DirigibleDisplay.HideDirigible();
    }

    /// <summary>
    /// Runs in edit mode too, because of ExecuteInEditMode. While pulsing, elapsed time becomes a
    /// triangle wave: PingPong over 0.5, doubled, goes from 0 to 1 and back. This is rescaled so
    /// alpha swings between 1-a and 3(1-a), where a is the owner colour's own alpha; with a = 0.8
    /// it runs 0.2 to 0.6 and back. The circle turns every frame using real delta time.
    /// </summary>
    void Update() {
        if (m_IsPulsing) {
            // Subtracting whole periods keeps the phase when a frame overshoots: with duration 1
            // and elapsed 2.3, elapsed becomes 0.3.
            while (m_PulseTimeElapsed > m_PulseDuration) {
                m_PulseTimeElapsed -= m_PulseDuration;
            }
            float percentComplete = m_PulseTimeElapsed / m_PulseDuration;
            float percent1 = Mathf.PingPong(percentComplete, 0.5f);
            float percent2 = percent1 * 2.0f;
            float curAlpha = m_PulsingColor.a;
            percent2 *= 2.0f * (1.0f - curAlpha);
            percent2 += 1.0f - curAlpha; 
            Color newColor = new Color(m_PulsingColor.r, m_PulsingColor.g, m_PulsingColor.b, percent2);
            SetZoneGlowColor(newColor);
            m_PulseTimeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
        }
        m_ZoneCircleTransform.Rotate(0, m_RotationSpeed * scrTimeKeeper.Instance.f_realDeltaTime, 0);
    }

    public void ShowGoldBurstIcon() {
        m_GoldCollectionDisplay.Show();
    }

    public void ShowKnightCollectionIcon(int a_NumKnightsGained) {
        m_KnightTrainedCollectionDisplay.Show(a_NumKnightsGained);
    }

    public void OnGoldBurstFinished(GoldCollectionDisplay a_GoldBurst) {
    }

    public void OnKnightEffectFinished(KnightTrainedCollectionDisplay a_KnightDisplay) {

    }

    /// <summary>
    /// Starts the pulse at a phase set from the glow alpha: elapsed = duration × a / 2. With a =
    /// 0.5 and duration 1, elapsed 0.25 gives percent2 0.5 and a starting alpha of 1.0. Calls made
    /// while already pulsing are ignored, so the captured colour is not overwritten.
    /// </summary>
    public void StartPulsing() {
        if (!m_IsPulsing) {
            m_IsPulsing = true;
            m_PulsingColor = GetPlayerColor(LiveRoundZoneData, PlayerColourType.RegionGlow);
            float curAlpha = m_PulsingColor.a;
            curAlpha /= 2.0f;
            m_PulseTimeElapsed = m_PulseDuration * curAlpha;
        }
    }

    /// <summary>
    /// Restores the unmodified owner glow colour captured when pulsing started.
    /// </summary>
    public void StopPulsing() {
        if (m_IsPulsing) {
            m_IsPulsing = false;
            SetZoneGlowColor(m_PulsingColor);
        }
    }

    /// <summary>
    /// Puts the zone into a blank state. It caches the circle transform, hides the defend marker,
    /// every attack arrow and the knight, and clears the action label. It then links both
    /// collection displays back to this zone, clears them, and hides the dirigible and the defend
    /// button. m_Zone3DAssets, both displays and m_ActionDisplayLabel must be assigned.
    /// </summary>
    void Awake()
    {
        m_ZoneCircleTransform = m_ZoneCircleMeshRenderer.transform;
        if (m_RequiresDefendingGameObjectParent != null) {
            m_RequiresDefendingGameObjectParent.SetActive(false);
        }
        m_ActionDisplayLabel.text = string.Empty;
        m_ActionDisplayLabel.color = Color.white;
        
        foreach (ConnectedZoneData connectedZone in m_ConnectedZonesArray)
        {
            if (connectedZone.m_AttackArrow != null)
            {
                connectedZone.m_AttackArrow.SetActive(false);
            }
        }

        if (m_3DKnight != null)
        {
            m_3DKnight.SetActive(false);
        }
        m_GoldCollectionDisplay.m_MultiplayerZone = this;
        m_KnightTrainedCollectionDisplay.m_MultiplayerZone = this;
        RemoveGoldAndKnightDisplayImmediately();
        HideDirigible();
        HideDefendButton();
    }
	// Use this for initialization

	void Start () {
        // Hides the target button and the template sprites; PopInSprite animates clones of these,
        // so the templates themselves stay hidden. The three action sprites are touched only when
        // all three are assigned.
        HideAttackTargetButton();
        m_SwordsAttackingSprite.gameObject.SetActive(false);
        if (m_BuildingSprite != null && m_TrainingSprite != null && m_MiningSprite != null) {
            m_BuildingSprite.gameObject.SetActive(false);
            m_TrainingSprite.gameObject.SetActive(false);
            m_MiningSprite.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// Subscribes to static events. OnDisable removes exactly these handlers, so a disabled or
    /// destroyed zone is no longer called.
    /// </summary>
    void OnEnable() {
        GameLevelAsyncManager.OnSelectedAttackActionForZone += AttackActionSelected;
        GameLevelAsyncManager.OnActionSelectedForZone += ActionSelected;
        ZoneStats.OnAttackBackPressed += AttackBackPressed; // CALLED FROM ZONESTATS SCRIPT
        ZoneStats.OnAttackTargetChosen += AttackTargetChosen; // CALLED FROM ZONESTATS SCRIPT
    }

    void OnDisable() {
        GameLevelAsyncManager.OnSelectedAttackActionForZone -= AttackActionSelected;
        GameLevelAsyncManager.OnActionSelectedForZone -= ActionSelected;
        ZoneStats.OnAttackBackPressed -= AttackBackPressed;
        ZoneStats.OnAttackTargetChosen -= AttackTargetChosen;
    }

    void OnDestroy() {
        m_Destroyed = true;
    }

    /// <summary>
    /// Handles the start of attack-target selection from the zone with the given index. This zone
    /// shows its target button when two things hold. First, the selected zone's live owner differs
    /// from this zone's start-of-round owner or its live owner. Second, the selected zone lists
    /// this zone among its connections. Example: zone 3, owned by player 0, selects attack. A
    /// neighbour owned by player 1 shows its button; a neighbour also owned by player 0 does not.
    /// </summary>
    void AttackActionSelected(int a_SelectedZoneIndex) {
        MultiplayerZone selectedZone = m_Manager.m_AllZones[a_SelectedZoneIndex];
        AsyncZoneData liveZoneData = selectedZone.LiveRoundZoneData;
        AsyncZoneData startOfRoundZoneData = StartOfRoundPostProcessedZoneData;
        AsyncZoneData thisLiveZoneData = LiveRoundZoneData;
        if (liveZoneData.m_OwnerID != startOfRoundZoneData.m_OwnerID || liveZoneData.m_OwnerID != thisLiveZoneData.m_OwnerID) {
            foreach (ConnectedZoneData connectedZone in selectedZone.m_ConnectedZonesArray) {
                if (connectedZone.m_OtherZone == this) {
                    // Its connected to us so lets show our attack target button!
                    ShowAttackTargetButton();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Reacts to any zone's chosen action, and always hides the target button first. If the action
    /// attacks this zone, crossed swords pop in here. Otherwise, if it is this zone's own action, a
    /// Build, Train or Mine icon pops in. An attack on this zone takes precedence, and the
    /// attacking zone itself shows no icon for its Attack.
    /// </summary>
    void ActionSelected(int a_ZoneIndex, AsyncActionData a_Action) {
        HideAttackTargetButton();
        if (a_Action.m_Action == MultiplayerAction.Attack && a_Action.m_RegionTarget == m_ZoneIndex) {
            PopInSprite(m_SwordsAttackingSprite);
        }
        else if (a_ZoneIndex == m_ZoneIndex) {
            if (a_Action.m_Action == MultiplayerAction.Build)
            {
                PopInSprite(m_BuildingSprite);
            }
            else if (a_Action.m_Action == MultiplayerAction.Train)
            {
                PopInSprite(m_TrainingSprite);
            }
            else if (a_Action.m_Action == MultiplayerAction.Mine)
            {
                PopInSprite(m_MiningSprite);
            }
        }
    }

    void AttackBackPressed() {
        HideAttackTargetButton();
    }

    void AttackTargetChosen(MultiplayerZone a_Source, MultiplayerZone a_Target) {
        HideAttackTargetButton();
    }

    /// <summary>
    /// Null sprites are ignored. Each call starts its own coroutine, so overlapping pop-ins run
    /// side by side.
    /// </summary>
    public void PopInSprite(UISprite a_Sprite) {
        if (MultiplayerTutorialManager.m_SettingActionsProgramatically) { // Dont show the popins while going through the tutorial
            return;
        }
        if (a_Sprite != null) {
            StartCoroutine(PopInSpriteCoroutine(a_Sprite));
        }
    }

    /// <summary>
    /// Clones the template under the same parent with its local pose, then animates the clone. It
    /// shrinks from 3× to normal scale while fading in over 0.25 s, holds for 1 s, fades out over
    /// 2.5 s, and is then destroyed. Timing uses real delta time. Every yield is bracketed by
    /// m_Destroyed checks; if the zone is gone, the coroutine exits without destroying the clone.
    /// </summary>
    IEnumerator PopInSpriteCoroutine(UISprite a_Sprite) {
        
        GameObject go = GameObject.Instantiate(a_Sprite.gameObject) as GameObject;
        UISprite swords = go.GetComponent<UISprite>();
        swords.alpha = 0.0f;
        swords.transform.parent = a_Sprite.transform.parent;
        swords.transform.localPosition = a_Sprite.transform.localPosition;
        swords.transform.localScale = a_Sprite.transform.localScale;
        swords.transform.localRotation = a_Sprite.transform.localRotation;
        Vector3 originalScale = swords.transform.localScale;
        Vector3 biggerScale = originalScale * 3f;

        swords.gameObject.SetActive(true);
        

        // pop in
        float timeToPopIn = 0.25f;
        float timeToWait = 1.0f;
        float timeToFadeOut = 2.5f;

        float popInTimeElapsed = 0.0f;
        float popInPercentComplete = 0.0f;
        float waitTimeElapsed = 0.0f;

        float fadeOutTimeElapsed = 0.0f;
        float fadeOutPercentComplete = 0.0f;

        while (popInTimeElapsed < timeToPopIn) {
            if (m_Destroyed) {
                yield break;
            }
            // A quarter of the way in (0.0625 s), the scale is Lerp(3, 1, 0.25) = 2.5× and the
            // alpha is 0.25.
            popInPercentComplete = Mathf.Clamp01(popInTimeElapsed / timeToPopIn);
            Vector3 newScale = Vector3.Lerp(biggerScale, originalScale, popInPercentComplete);
            swords.transform.localScale = newScale;
            swords.alpha = Mathf.Lerp(0.0f, 1.0f, popInPercentComplete);
            popInTimeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
            yield return null;
            if (m_Destroyed) {
                yield break;
            }
        }

        while (waitTimeElapsed < timeToWait) {
            if (m_Destroyed) {
                yield break;
            }
            waitTimeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
            yield return null;
            if (m_Destroyed) {
                yield break;
            }
        }

        while (fadeOutTimeElapsed < timeToFadeOut) {
            if (m_Destroyed) {
                yield break;
            }
            // Halfway through the fade (1.25 s), the alpha is 0.5.
            fadeOutPercentComplete = Mathf.Clamp01(fadeOutTimeElapsed / timeToFadeOut);
            swords.alpha = Mathf.Lerp(1.0f, 0.0f, fadeOutPercentComplete);
            fadeOutTimeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
            yield return null;
            if (m_Destroyed) {
                yield break;
            }
        }

        if (m_Destroyed) {
            yield break;
        }


        Destroy(swords.gameObject);
    }

    void ShowAttackTargetButton() {
        m_AttackTargetButtonParent.SetActive(true);
    }

    void HideAttackTargetButton() {
        m_AttackTargetButtonParent.SetActive(false);
    }

    /// <summary>
    /// The defend button is optional; both helpers skip a null parent.
    /// </summary>
    void ShowDefendButton() {
        if (m_DefendButtonParent != null) {
            m_DefendButtonParent.SetActive(true);
        }
    }

    void HideDefendButton() {
        if (m_DefendButtonParent != null) {
            m_DefendButtonParent.SetActive(false);
        }
    }

    /// <summary>
    /// Uses round GameRound - 2, the same offset that the Prev* accessors read.
    /// </summary>
    public void PrepareToShowLastRoundAction() {
        PrepareToShowActionForRound(GameLevelAsyncManager.m_AsyncGameData.GameRound - 2);
    }

    /// <summary>
    /// Sets this zone up to show the given round's post-processed state, retrying with the next
    /// round when none is stored. It refreshes the units, colour, buildings and default ring, and
    /// clears the action text. It shows a halfway attack if this zone attacked another player's
    /// province. Finally it clones the knight and arrow and hides the originals, so only the clones
    /// remain for a defender's replay to march.
    /// </summary>
    public void PrepareToShowActionForRound(int a_RoundNum) {
        AsyncZoneData roundZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(m_ZoneIndex, a_RoundNum);
        if (roundZoneData == null) { // was null because was using the wrong round?
            roundZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(m_ZoneIndex, a_RoundNum + 1);
        }
        if (roundZoneData == null) {
            Debug.LogError("Round zone data is still null!");
        }

        UpdateUnitTypeLabel(roundZoneData);
        UpdateZoneColour(roundZoneData);
        SetZoneCircleTexture(m_Manager.m_DefaultTowerRingTexture);
        UpdateCompleteBuildings(roundZoneData);
        DisplayActionText(AsyncActionData.EmptyAction, true);
        HideAttackImage();
        ShowAttackAgainstPlayerProvince(a_RoundNum);

        CreateKnightAndAttackArrowClone();
        HideAttackImage();
    }

    /// <summary>
    /// Shows this zone's attack halfway along the arrow when three things hold in the given round.
    /// This zone attacked a zone that, one round earlier, belonged to a different player, not to
    /// lizards. The target's live data is also not yet marked defended. If the target was defended,
    /// it only logs whether the target held or fell. The action text is cleared at the end either
    /// way, leaving only the arrow and knight.
    /// </summary>
    public void ShowAttackAgainstPlayerProvince(int a_RoundNum) {
        AsyncZoneData roundZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(m_ZoneIndex, a_RoundNum);
        if (roundZoneData == null) { // was null because was using the wrong round?
            roundZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(m_ZoneIndex, a_RoundNum + 1);
        }
        if (roundZoneData == null) {
            Debug.LogError("Round zone data is still null!");
        }

        if (roundZoneData.m_ChosenAction.m_Action == MultiplayerAction.Attack) {
            // If zone being attacked was owned by another player last round
            AsyncZoneData regionBeingAttacked = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(roundZoneData.m_ChosenAction.m_RegionTarget, a_RoundNum - 1);
            // Owner ids below 0 are lizards, so attacks on lizard zones are not shown here.
            if (regionBeingAttacked.m_OwnerID >= 0 && regionBeingAttacked.m_OwnerID != roundZoneData.m_OwnerID) {
                AsyncZoneData defendingZone = GameLevelAsyncManager.m_AsyncGameData.GetLiveZoneData(roundZoneData.m_ChosenAction.m_RegionTarget);
                if (defendingZone.m_HasBeenDefended) {
                    if (defendingZone.m_OwnerID == regionBeingAttacked.m_OwnerID) {
                        Debug.Log("Target zone was defended successfully... dont show knights");
                    }
                    else {
                        Debug.Log("Target zone was lost in this attack!");
                    }
                }
                else {
                    DisplayActionText(roundZoneData.m_ChosenAction, false, true);
                }
                
            }
        }
        SetActionText(string.Empty);
    }

    /// <summary>
    /// Shows a round's state without animation, retrying round + 1 when nothing is stored. With
    /// a_UsePreProcessed, the pre-processed record replaces the post-processed one for everything
    /// shown. a_ShowAction true shows the action as executed rather than planned. False hides the
    /// arrow and knight and clears the text, but keeps the ring texture taken from the data.
    /// </summary>
    public void ShowActionForRound(int a_RoundNum, bool a_ShowAction, bool a_UsePreProcessed = false) {
        AsyncZoneData roundZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(m_ZoneIndex, a_RoundNum);
        AsyncZoneData preProcessdRoundZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPreProcessedZoneDataForRound(m_ZoneIndex, a_RoundNum);
        if (roundZoneData == null) { // was null because was using the wrong round?
            roundZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(m_ZoneIndex, a_RoundNum + 1);
            preProcessdRoundZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPreProcessedZoneDataForRound(m_ZoneIndex, a_RoundNum + 1);
        }
        if (roundZoneData == null) {
            Debug.LogError("Action Round zone data is still null!");
        }
        if (preProcessdRoundZoneData == null) {
            Debug.LogError("Action preprocessed roudn zone data is still null!");
        }

        if (a_UsePreProcessed) {
            roundZoneData = preProcessdRoundZoneData;
        }

        UpdateUnitTypeLabel(roundZoneData);
        UpdateZoneColour(roundZoneData);
        UpdateZoneCircleTextureFromZoneData(roundZoneData);
        UpdateCompleteBuildings(roundZoneData);
        if (a_ShowAction) {
            DisplayActionText(roundZoneData.m_ChosenAction, true);
        }
        else {
            HideAttackImage();
            ClearActionText();
        }
    }

    /// <summary>
    /// Replays the previous round's defense. It compares the start-of-round pre-processed record
    /// with the post-processed record from GameRound - 2.
    /// </summary>
    public void ShowLastRoundDefense(Action a_CompleteCallback, float a_Delay = 0.0f) {
        AsyncZoneData roundStartZoneData = StartOfRoundPreProcessedZoneData;
        AsyncZoneData prevRoundPostProcessedZoneData = PrevRoundPostProcessedZoneData;

        ShowDefenseForRound(roundStartZoneData, prevRoundPostProcessedZoneData, a_CompleteCallback, a_Delay, GameLevelAsyncManager.m_AsyncGameData.GameRound - 2);
    }

    /// <summary>
    /// With no earlier record, on the first round, it shows the start data with its action and
    /// calls back at once. Otherwise the coroutine does the work and calls back when it finishes.
    /// </summary>
    public void ShowDefenseForRound(AsyncZoneData a_RoundStartPreProcessed, AsyncZoneData a_PrevRoundPostProcessed, Action a_CompleteCallback, float a_Delay, int a_RoundNumber) {
        if (a_PrevRoundPostProcessed == null) {
            Debug.Log("There is no previous round zone data! This means that the game has just started and no actions have yet taken place to show!");
            DisplayPublicZoneData(a_RoundStartPreProcessed, true, false, false, false);
            FinishedShowingLastRoundDefense(a_CompleteCallback);
        }
        else {
            StartCoroutine(ShowLastRoundDefenseCoroutine(a_CompleteCallback, a_RoundStartPreProcessed, a_PrevRoundPostProcessed, a_Delay, a_RoundNumber));
        }
    }

    void FinishedShowingLastRoundDefense(Action a_CompleteCallback) {
        if (null != a_CompleteCallback) {
            a_CompleteCallback();
        }
    }

    /// <summary>
    /// Animates what happened to this zone as a defender. It lists each zone in the round's
    /// post-processed array that attacked this zone while owned by someone other than this zone's
    /// previous owner. If the owner changed, sheep were lost, or anyone attacked, the loss branch
    /// runs. It waits a_Delay, marches the attackers' cloned knights, plays a result sound, then
    /// shows the loss and cross-fades the owner colours before showing the start data. Otherwise it
    /// just shows the previous round's data.
    /// </summary>
    IEnumerator ShowLastRoundDefenseCoroutine(Action a_CompleteCallback, AsyncZoneData a_RoundStartZoneData, AsyncZoneData a_PrevRoundZoneData, float a_Delay, int a_RoundNumber) {
        bool ownerChanged = false;
        int numSheepLost = 0;

        List<AsyncZoneData> zonesAttackingMe = new List<AsyncZoneData>();

        AsyncZoneData[] zonesArray = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataArrayForRound(a_RoundNumber);
        foreach (var zone in zonesArray) {
            if (zone.m_ChosenAction.m_Action == MultiplayerAction.Attack && zone.m_ChosenAction.m_RegionTarget == m_ZoneIndex && a_PrevRoundZoneData.m_OwnerID != zone.m_OwnerID) {
                zonesAttackingMe.Add(zone);
            }
        }

        // Sheep lost: a change of owner counts all of the previous owner's sheep, otherwise the
        // drop is clamped at 0. Previous 12 and now 9 gives 3; previous 9 and now 12 gives 0.
        if (a_RoundStartZoneData.m_OwnerID != a_PrevRoundZoneData.m_OwnerID) {
            ownerChanged = true;
            numSheepLost = a_PrevRoundZoneData.m_NumSheep;
        } else {
            numSheepLost = a_PrevRoundZoneData.m_NumSheep - a_RoundStartZoneData.m_NumSheep;
            numSheepLost = Mathf.Max(numSheepLost, 0);
        }
        
        if (ownerChanged || numSheepLost > 0 || zonesAttackingMe.Count > 0) { // lost a battle or a LOT of sheep!
            if (a_Delay >= 0.0f) {
                yield return StartCoroutine(HelperFunctions.WaitForSecondsGameTime(a_Delay));
            }
            List<MultiplayerZone> mpZonesAttacking = new List<MultiplayerZone>();
            List<GameObject> knightsToMove = new List<GameObject>();
            List<Vector3> startPositions = new List<Vector3>();
            List<Vector3> endPositions = new List<Vector3>();
            // Starts the shared battle loop and, for each attacker, collects its cloned knight if
            // still active. Each knight starts at its current spot and ends at the tip of its
            // cloned arrow, or stays on its spot when no active arrow clone exists. Attackers
            // without a knight clone are still listed, so their clones get cleared later.
            if (zonesAttackingMe.Count > 0) {
                m_BattleLoopAudioSource = AsyncReferenceHelper.PlayLoop(AsyncReferenceHelper.m_Instance.m_AudioBattleLoop, true, 1.0f, 1.0f);
                
                for (int i = 0; i < zonesAttackingMe.Count; ++i) {
                    MultiplayerZone mpZone = m_Manager.m_AllZones[zonesAttackingMe[i].m_ZoneIndex];
                    mpZonesAttacking.Add(mpZone);
                    if (mpZone.m_TemporaryClonedKnight != null && mpZone.m_TemporaryClonedKnight.activeInHierarchy) {
                        GameObject knight = mpZone.m_TemporaryClonedKnight;
                        knightsToMove.Add(knight);
                        Vector3 startPosition = knight.transform.position;
                        Vector3 endPosition = startPosition;
                        startPositions.Add(startPosition);
               
                        GameObject arrow = mpZone.m_TemporaryClonedAttackArrow;
                        if (arrow != null && arrow.activeInHierarchy) {
                            endPosition = ConnectedZoneData.GetArrowEndPosition(arrow.transform);
                        }

                        endPositions.Add(endPosition);
                    }
                } // we have lists of knights that are attacking us and their respective start/end points
                // The march lasts 2 s of game delta time, unlike the pop-ins and the pulse, which
                // use real delta time. Afterwards each knight is snapped to its end point, so a
                // long final frame cannot leave it short.
                float marchingTime = 2.0f;
                float timeElapsedMarching = 0.0f;
                float percentCompleteMarching = 0.0f;
                while (timeElapsedMarching < marchingTime) {
                    percentCompleteMarching = Mathf.Clamp01(timeElapsedMarching / marchingTime);
                    for (int i = 0; i < knightsToMove.Count; ++i) {
                        if (null != knightsToMove[i]) {
                            knightsToMove[i].transform.position = Vector3.Lerp(startPositions[i], endPositions[i], percentCompleteMarching);
                        }
                    }
                    timeElapsedMarching += scrTimeKeeper.Instance.f_deltaTime;
                    yield return null;
                }
                
                for (int i = 0; i < knightsToMove.Count; ++i) {
                    if (null != knightsToMove[i]) {
                        knightsToMove[i].transform.position = endPositions[i];
                    }
                }

                // The battle-lost sound plays when ownership held and the battle-won sound when it
                // changed; the loop then fades over 0.5 s.
                if (a_RoundStartZoneData.m_OwnerID == a_PrevRoundZoneData.m_OwnerID) {
                    NGUITools.PlaySound(AsyncReferenceHelper.m_Instance.m_AudioBattleLost);
                }
                else {
                    NGUITools.PlaySound(AsyncReferenceHelper.m_Instance.m_AudioBattleWon);
                }

                StartCoroutine(FadeOutBattleLoop(0.5f));
            }

            // Now we need to show the change of the owner of this zone
            Color prevColor = GetPlayerColor(a_PrevRoundZoneData, PlayerColourType.RegionGlow);
            // Glow and circle colours start at the previous owner's palette and move to the new
            // owner's; with no change of owner, both ends are the same colour.
            Color newColor = GetPlayerColor(a_RoundStartZoneData, PlayerColourType.RegionGlow);
            Color currColor = prevColor;

            Color prevColorCircle = GetPlayerColor(a_PrevRoundZoneData, PlayerColourType.RegionCircle);
            Color newColorCircle = GetPlayerColor(a_RoundStartZoneData, PlayerColourType.RegionCircle);
            Color currColorCircle = prevColorCircle;

            SetZoneGlowColor(currColor);

            SetZoneCircleColor(currColorCircle);

            // The loss text reads -N Sheep for a zone a player owned and -N Lizard or Lizards for
            // a lizard zone, singular only for exactly one; 3 lizards gives -3 Lizards. The label
            // starts at local y 0 and sinks by m_ActionDisplayLabelHeightFloat, the opposite
            // direction to the action replays.
            string sheepLossText = "-" + numSheepLost;
            if (a_PrevRoundZoneData.m_OwnerID >= 0) {
                sheepLossText = sheepLossText + " " + I18nManager.GetTranslatedString("Sheep");
            }
            else {
                sheepLossText = sheepLossText + " " + (numSheepLost == 1 ? I18nManager.GetTranslatedString("Lizard"): I18nManager.GetTranslatedString("Lizards"));
            }
            Vector3 localPosition = m_ActionDisplayLabel.transform.localPosition;
            localPosition.y = 0.0f;
            m_ActionDisplayLabel.transform.localPosition = localPosition;

            float timeElapsed = 0.0f;
            float percentComplete = 0.0f;
            m_ActionDisplayLabel.alpha = 1.0f;
            m_ActionDisplayLabel.text = sheepLossText;
            bool changedUnitText = false;
            SetActionTextAlpha(0.0f);
            SetAlphaOnUnitTypeAndCount(1);
            // On a change of owner, the unit label first shows the old owner's count and the
            // action text reads Conquered. Otherwise it shows the new count and no action text.
            if (ownerChanged) {
                UpdateUnitTypeLabel(a_PrevRoundZoneData);
                SetActionText(I18nManager.GetTranslatedString("Async.Action.Conquered"));
            }
            else {
                UpdateUnitTypeLabel(a_RoundStartZoneData);
                ClearActionText();
            }

            if (numSheepLost > 0) {
                NGUITools.PlaySound(AsyncReferenceHelper.m_Instance.m_AudioSheepLost);
            }

            // On a change of owner, the units fade out over the first half, switch once to the new
            // owner's label at the midpoint, then fade back in. At 25% and at 75% the alpha is
            // 0.5. Colours blend across the whole span, and the action text reaches full alpha at
            // one third because SetActionTextAlpha clamps 3× the percentage.
            while (timeElapsed < m_ActionDisplayDuration) {
                percentComplete = timeElapsed / m_ActionDisplayDuration;
                localPosition.y = Mathf.Lerp(0.0f, -m_ActionDisplayLabelHeightFloat, percentComplete);
                m_ActionDisplayLabel.transform.localPosition = localPosition;
                m_ActionDisplayLabel.alpha = 1.0f - percentComplete;
                if (ownerChanged) {
                    if (percentComplete <= 0.5f) {
                        float fadePercent = percentComplete / 0.5f;
                        SetAlphaOnUnitTypeAndCount(1 - fadePercent);
                    }
                    else {
                        if (!changedUnitText) {
                            UpdateUnitTypeLabel(a_RoundStartZoneData);
                            changedUnitText = true;
                        }
                        float fadePercent = (percentComplete - 0.5f) / 0.5f;
                        SetAlphaOnUnitTypeAndCount(fadePercent);
                    }
                    currColor = Color.Lerp(prevColor, newColor, percentComplete);
                    currColorCircle = Color.Lerp(prevColorCircle, newColorCircle, percentComplete);
                    SetZoneGlowColor(currColor);
                    SetZoneCircleColor(currColorCircle);
                    SetActionTextAlpha(percentComplete * 3.0f);
                }
                timeElapsed += scrTimeKeeper.Instance.f_deltaTime;
                yield return null;
            }
            // Once the battle is shown, each attacking zone's clones are destroyed.
            foreach (var mpZone in mpZonesAttacking) {
                mpZone.ClearKnightAndAttackArrowClone();
            }
            SetAlphaOnUnitTypeAndCount(1);
            m_ActionDisplayLabel.alpha = 0.0f;

            DisplayPublicZoneData(a_RoundStartZoneData, false, false, false, false);
            FinishedShowingLastRoundDefense(a_CompleteCallback);
        }
        else { // did not lose a battle or a lot of sheep
            // Nothing happened to this zone, so it keeps showing the previous round's
            // post-processed state, without the action.
            DisplayPublicZoneData(a_PrevRoundZoneData, false, false, false, false);
            FinishedShowingLastRoundDefense(a_CompleteCallback);
        }
    }

    /// <summary>
    /// Action replays use round GameRound - 1, one later than the defense replay's GameRound - 2.
    /// </summary>
    public void ShowLastRoundAction(Action a_CompleteCallback, float a_Delay) {
        ShowActionForRound(GameLevelAsyncManager.m_AsyncGameData.GameRound - 1, a_CompleteCallback, a_Delay);
    }

    /// <summary>
    /// Fetches the round's post-processed record, the previous round's post-processed record and
    /// the round's pre-processed record. It passes them on as round-start post, previous-round post
    /// and round-start pre.
    /// </summary>
    public void ShowActionForRound(int a_RoundNumber, Action a_CompleteCallback, float a_Delay) {
        AsyncZoneData roundZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(m_ZoneIndex, a_RoundNumber);
        AsyncZoneData prevRoundZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(m_ZoneIndex, a_RoundNumber - 1);
        AsyncZoneData startRoundPreZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPreProcessedZoneDataForRound(m_ZoneIndex, a_RoundNumber);
        ShowActionForRound(roundZoneData, prevRoundZoneData, startRoundPreZoneData, a_RoundNumber, a_CompleteCallback, a_Delay);
    }

    /// <summary>
    /// Highlights the zone, then picks one replay by priority. With no previous record it shows the
    /// data and finishes. If the owner differs before and after processing, it plays the conquest.
    /// A lizard-owned zone plays the lizard growth. Otherwise the chosen action decides, and an
    /// idle center zone owned by a player plays the center bonus. Every path, immediate or
    /// coroutine, ends in FinishedShowingLastRoundAction.
    /// </summary>
    public void ShowActionForRound(AsyncZoneData a_RoundStartPostProcessed, AsyncZoneData a_PrevRoundPostProcessed, AsyncZoneData a_RoundStartPreProcessed, int a_RoundNumber, Action a_CompleteCallback, float a_Delay) {
        SetZoneIsSelected(true);
        if (a_PrevRoundPostProcessed == null) {
            Debug.Log("There is no previous round zone data! This means that the game has just started and no actions have yet taken place to show!");
            DisplayPublicZoneData(a_RoundStartPostProcessed, false, false, false, false);
            FinishedShowingLastRoundAction(a_CompleteCallback);
        }
        else if (a_RoundStartPostProcessed.m_OwnerID != a_RoundStartPreProcessed.m_OwnerID) {
            Debug.LogWarning("Owner changed! Was previously owned by [" + a_RoundStartPreProcessed.m_OwnerID + "], but now region is owned by [" + a_RoundStartPostProcessed.m_OwnerID + "].");
            StartCoroutine(ShowLastRoundActionChangedOwner(a_CompleteCallback, a_RoundStartPostProcessed, a_RoundStartPreProcessed, a_Delay));
        }
        else if (a_RoundStartPostProcessed.m_OwnerID < 0) { // Lizard owned zones double sheep
            StartCoroutine(ShowLastRoundActionLizardBoost(a_CompleteCallback, a_RoundStartPostProcessed, a_RoundStartPreProcessed, a_Delay));
        }
        else {
            switch (a_RoundStartPostProcessed.m_ChosenAction.m_Action) {
                case MultiplayerAction.None:
                    if (m_IsCenterZone && a_RoundStartPostProcessed.m_OwnerID >= 0) {
                        StartCoroutine(ShowLastRoundActionCenterBonus(a_CompleteCallback, a_RoundStartPostProcessed, a_RoundStartPreProcessed, a_RoundNumber, a_Delay));
                    }
                    else {
                        DisplayPublicZoneData(a_RoundStartPostProcessed, true, false, false, false);
						FinishedShowingLastRoundAction(a_CompleteCallback);
					}
					break;
                case MultiplayerAction.Train:
                    StartCoroutine(ShowLastRoundActionTrain(a_CompleteCallback, a_RoundStartPostProcessed, a_RoundStartPreProcessed, a_Delay));
                    break;
                case MultiplayerAction.Mine:
                    StartCoroutine(ShowLastRoundActionMine(a_CompleteCallback, a_RoundStartPostProcessed, a_RoundStartPreProcessed, a_Delay));
                    break;
                case MultiplayerAction.Attack:
                    StartCoroutine(ShowLastRoundActionAttack(a_CompleteCallback, a_RoundNumber, a_RoundStartPostProcessed, a_RoundStartPreProcessed, a_Delay));
                    break;
                case MultiplayerAction.Build:
                    StartCoroutine(ShowLastRoundActionBuild(a_CompleteCallback, a_RoundStartPostProcessed, a_RoundStartPreProcessed, a_Delay));
                    break;
                default:
                    Debug.LogError("Unknown action taken [" + a_RoundStartPostProcessed.m_ChosenAction.m_Action + "]!");
                    DisplayPublicZoneData(a_RoundStartPostProcessed, true, false, false, false);
                    FinishedShowingLastRoundAction(a_CompleteCallback);
                    break;
            }
        }
    }

    /// <summary>
    /// Deselects the zone, calls back, and marks the live record as displayed; the record for the
    /// replayed round is not the one marked.
    /// </summary>
    void FinishedShowingLastRoundAction(Action a_CompleteCallback) {
        SetZoneIsSelected(false);
        LiveRoundZoneData.m_HasActionBeenDisplayed = true;
        if (null != a_CompleteCallback) {
            a_CompleteCallback();
        }
    }

    /// <summary>
    /// Replays the center bonus for the center's owner. After a_Delay and the mining sound, it
    /// collects each zone whose post-processed owner for the round matches. Where the pre-processed
    /// owner also matches, it shows the pre-processed sheep plus m_CenterSheepBonusPerZone;
    /// otherwise it shows the post-processed record. Two overlapping label animations then run on
    /// all those zones: +sheep rising, and +gold with a gold burst starting later.
    /// </summary>
    IEnumerator ShowLastRoundActionCenterBonus(Action a_CompleteCallback, AsyncZoneData a_RoundStartZoneData, AsyncZoneData a_PrevRoundZoneData, int a_RoundNumber, float a_Delay) {
        if (a_Delay >= 0.0f) {
            yield return StartCoroutine(HelperFunctions.WaitForSecondsGameTime(a_Delay));
        }

        // The sound plays unless the manager limits replay sounds to the device player's provinces
        // and this zone belongs to someone else.
        if (!m_Manager.m_OnlyPlayReplaySoundsForYourProvinces || a_RoundStartZoneData.m_OwnerID == m_Manager.GetCurrentDevicePlayerIndex()) {
            NGUITools.PlaySound(AsyncReferenceHelper.m_Instance.m_AudioMining);
        }

        List<MultiplayerZone> allMultiplayerZonesOwnedByCenterPlayer = new List<MultiplayerZone>();
        foreach (var zone in m_Manager.m_AllZones)
        {
            AsyncZoneData roundStartData = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(zone.m_ZoneIndex, a_RoundNumber);
            if (roundStartData.m_OwnerID == a_RoundStartZoneData.m_OwnerID)
            {
                allMultiplayerZonesOwnedByCenterPlayer.Add(zone);
            }
        }

        foreach (MultiplayerZone zone in allMultiplayerZonesOwnedByCenterPlayer)
        {
            AsyncZoneData roundStartPreProcessedData = GameLevelAsyncManager.m_AsyncGameData.GetPreProcessedZoneDataForRound(zone.m_ZoneIndex, a_RoundNumber);

            if (roundStartPreProcessedData.m_OwnerID == a_RoundStartZoneData.m_OwnerID)
            {
                // The bonus is added to a new AsyncZoneData built from the pre-processed record,
                // not to the record itself.
                var modifiedStartPreProcessed = new AsyncZoneData(roundStartPreProcessedData);
                modifiedStartPreProcessed.m_NumSheep += m_Manager.m_CenterSheepBonusPerZone;
                zone.DisplayPublicZoneData(modifiedStartPreProcessed, false, false, false, false);
            }
            else
            {
                AsyncZoneData dataToDisplay = GameLevelAsyncManager.m_AsyncGameData.GetPostProcessedZoneDataForRound(zone.m_ZoneIndex, a_RoundNumber);
                zone.DisplayPublicZoneData(dataToDisplay, false, false, false, false);
            }
        }

        float totalTimeElapsed = 0.0f;
        float totalPercentComplete = 0.0f;

        // Step 1: show the sheep increase
        float timeElapsedStep1 = 0.0f;
        float percentCompleteStep1 = 0.0f;

        // Step 2: show the gold increase
        float timeElapsedStep2 = -1.0f;
        float percentCompleteStep2 = 0.0f;

        // misc
        bool startedStep2 = false;
        bool finishedStep1 = false;
        bool finishedStep2 = false;
        
        foreach (MultiplayerZone zone in allMultiplayerZonesOwnedByCenterPlayer)
        {
            // Prepares both labels on each zone: the sheep label visible with +N Sheep, and the
            // gold label hidden with +N Gold. Each label's follow component gets a null
            // m_TargetTransform before the label is moved.
            zone.m_ActionDisplayLabel.alpha = 1.0f;
            zone.m_ActionDisplayLabel.text = "+" + m_Manager.m_CenterSheepBonusPerZone + " " + I18nManager.GetTranslatedString("Sheep");
            FollowTransformWithProjectionOffset ftw1 = zone.m_ActionDisplayLabel.GetComponent<FollowTransformWithProjectionOffset>();
            ftw1.m_TargetTransform = null;
            zone.m_ActionDisplayLabel.gameObject.SetActive(true);

            zone.m_AttackKnightsBattleCountLabel.alpha = 0.0f;
            zone.m_AttackKnightsBattleCountLabel.text = "+" + m_Manager.m_CenterGoldBonusPerZone + " " + I18nManager.GetTranslatedString("Gold");
            FollowTransformWithProjectionOffset ftw = zone.m_AttackKnightsBattleCountLabel.GetComponent<FollowTransformWithProjectionOffset>();
            ftw.m_TargetTransform = null;
            zone.m_AttackKnightsBattleCountLabel.gameObject.SetActive(true);
        }

        SetActionTextAlpha(0.0f);
        SetActionText(I18nManager.GetTranslatedString("Async.Action.CenterBonus"));
        
        // Each step lasts actionDisplayDuration; the whole animation lasts twice that.
        float halfDuration = m_ActionDisplayDuration;
        float totalDuration = halfDuration * 2.0f;
        // The first step lasts the first half, the second starts a quarter of the way in, so we need to set the timing for each with this in mind
        while (totalTimeElapsed < totalDuration) {
            totalPercentComplete = totalTimeElapsed / totalDuration;
            
            if (totalTimeElapsed <= halfDuration) { // step 1 lasts for the first half of the time
                timeElapsedStep1 = totalTimeElapsed;
                percentCompleteStep1 = timeElapsedStep1 / halfDuration;
            }
            else {
                timeElapsedStep1 = halfDuration;
                percentCompleteStep1 = 1.0f;
            }

            if (totalTimeElapsed >= halfDuration / 2.0f) {
                if (totalTimeElapsed <= (halfDuration * 1.5f)) {
                    timeElapsedStep2 = totalTimeElapsed - (halfDuration / 2.0f);
                    percentCompleteStep2 = timeElapsedStep2 / halfDuration;
                } 
                else { // percent complete is 1
                    timeElapsedStep2 = halfDuration; 
                    percentCompleteStep2 = 1.0f; 
                }
            }
            else { // percentcomplete 0
                // Until step 2 begins, its elapsed time stays -1, which keeps the start check
                // below from firing early.
                timeElapsedStep2 = -1.0f;
                percentCompleteStep2 = 0.0f;
            }

            if (!finishedStep1) {
                if (percentCompleteStep1 == 1.0f) {
                    finishedStep1 = true;
                    foreach (MultiplayerZone zone in allMultiplayerZonesOwnedByCenterPlayer)
                    {
                        zone.m_ActionDisplayLabel.alpha = 0.0f;
                    }    
                }
                else {
                    foreach (MultiplayerZone zone in allMultiplayerZonesOwnedByCenterPlayer)
                    {
                        Vector3 localPosition = zone.m_ActionDisplayLabel.transform.localPosition;
                        localPosition.y = Mathf.Lerp(0.0f, m_ActionDisplayLabelHeightFloat, percentCompleteStep1);
                        zone.m_ActionDisplayLabel.transform.localPosition = localPosition;
                        zone.m_ActionDisplayLabel.alpha = 1.0f - percentCompleteStep1;
                    }
                }
            }
            // Step 2 starts only once: the gold labels become visible and every collected zone
            // fires its gold burst icon.
            if (!startedStep2 && timeElapsedStep2 >= 0.0f) {
                startedStep2 = true;
                foreach (MultiplayerZone zone in allMultiplayerZonesOwnedByCenterPlayer)
                {
                    zone.m_AttackKnightsBattleCountLabel.alpha = 1.0f;
                    zone.ShowGoldBurstIcon();
                }    
            }

            if (startedStep2 && !finishedStep2) {
                foreach (MultiplayerZone zone in allMultiplayerZonesOwnedByCenterPlayer)
                {
                    Vector3 localPosition = zone.m_AttackKnightsBattleCountLabel.transform.localPosition;
                    localPosition.y = Mathf.Lerp(0.0f, m_ActionDisplayLabelHeightFloat, percentCompleteStep2);
                    FollowTransformWithProjectionOffset ftw = zone.m_AttackKnightsBattleCountLabel.GetComponent<FollowTransformWithProjectionOffset>();
                    ftw.m_TargetTransform = null;
                    zone.m_AttackKnightsBattleCountLabel.transform.localPosition = localPosition;
                    zone.m_AttackKnightsBattleCountLabel.alpha = 1.0f - percentCompleteStep2;
                }
                // At 100%, the gold labels are hidden and step 2 stops updating.
                if (percentCompleteStep2 >= 1.0f) {
                    finishedStep2 = true;
                    foreach (MultiplayerZone zone in allMultiplayerZonesOwnedByCenterPlayer)
                    {
                        zone.m_AttackKnightsBattleCountLabel.alpha = 0.0f;
                    }
                }
            }
            
            // This zone's action text is fully visible from one third of the run (2 s of 6 s),
            // because the alpha is clamped.
            SetActionTextAlpha(totalPercentComplete * 3.0f);
            totalTimeElapsed += scrTimeKeeper.Instance.f_deltaTime;
            yield return null;
        }
        // Cleanup hides both labels on every collected zone, then shows this zone's round data
        // with its action.
        SetActionTextAlpha(1.0f);
        foreach (MultiplayerZone zone in allMultiplayerZonesOwnedByCenterPlayer)
        {
            zone.m_ActionDisplayLabel.alpha = 0.0f;
            zone.m_AttackKnightsBattleCountLabel.alpha = 0.0f;
        }
        DisplayPublicZoneData(a_RoundStartZoneData, true, false, false, false);
        FinishedShowingLastRoundAction(a_CompleteCallback);
    }

    /// <summary>
    /// Train replay. After a_Delay and the knight sound, it sets the train ring and pops the knight
    /// icon with m_KnightsToGainOnTrain. A +N Knight or Knights label floats up while fading, and
    /// the action text fades in by the one-third mark. It then shows the round data and finishes.
    /// The count shown is the manager's configured gain, not a difference between records.
    /// </summary>
    IEnumerator ShowLastRoundActionTrain(Action a_CompleteCallback, AsyncZoneData a_RoundStartZoneData, AsyncZoneData a_PrevRoundZoneData, float a_Delay) {
        if (a_Delay >= 0.0f) {
            yield return StartCoroutine(HelperFunctions.WaitForSecondsGameTime(a_Delay));
        }

        if (!m_Manager.m_OnlyPlayReplaySoundsForYourProvinces || a_RoundStartZoneData.m_OwnerID == m_Manager.GetCurrentDevicePlayerIndex()) {
            NGUITools.PlaySound(AsyncReferenceHelper.m_Instance.m_AudioKnightTrained);
        }

        UpdateZoneCircleTexture(MultiplayerAction.Train);

        Vector3 localPosition = m_ActionDisplayLabel.transform.localPosition;
        localPosition.y = 0.0f;
        m_ActionDisplayLabel.transform.localPosition = localPosition;

        float timeElapsed = 0.0f;
        float percentComplete = 0.0f;

        int numKnightsGained = m_Manager.m_KnightsToGainOnTrain;
        ShowKnightCollectionIcon(numKnightsGained);
        m_ActionDisplayLabel.alpha = 1.0f;
        m_ActionDisplayLabel.text = "+" + numKnightsGained + " " + (numKnightsGained == 1 ? I18nManager.GetTranslatedString("Knight") : I18nManager.GetTranslatedString("Knights"));
        SetActionTextAlpha(0.0f);
        SetActionText(I18nManager.GetTranslatedString("Train"));
        while (timeElapsed < m_ActionDisplayDuration) {
            percentComplete = timeElapsed / m_ActionDisplayDuration;
            localPosition.y = Mathf.Lerp(0.0f, m_ActionDisplayLabelHeightFloat, percentComplete);
            m_ActionDisplayLabel.transform.localPosition = localPosition;
            localPosition.y = localPosition.y * -1.0f;
            m_ActionDisplayLabel.alpha = 1.0f - percentComplete;
            SetActionTextAlpha(percentComplete * 3.0f);
            timeElapsed += scrTimeKeeper.Instance.f_deltaTime;
            yield return null;
        }
        m_ActionDisplayLabel.alpha = 0.0f;
        SetActionTextAlpha(1.0f);
        DisplayPublicZoneData(a_RoundStartZoneData, true, false, false, false);
        FinishedShowingLastRoundAction(a_CompleteCallback);
    }

    /// <summary>
    /// Fades whichever unit wanderers exist. The value is clamped, so callers can pass raw ramps.
    /// </summary>
    void SetAlphaOnUnitTypeAndCount(float alpha) {
        alpha = Mathf.Clamp01(alpha);
        if (m_SheepUnitWanderer != null) {
            m_SheepUnitWanderer.SetAlpha(alpha);
        }
        if (m_LizardUnitWanderer != null) {
            m_LizardUnitWanderer.SetAlpha(alpha);
        }
    }

    /// <summary>
    /// Static so it can act on the shared loop; it runs on whichever zone called StartCoroutine.
    /// Volume ramps linearly to 0 over a_Duration of real time: halfway through a 0.5 s fade, a
    /// volume of 0.8 is at 0.4. The source is then stopped, its volume restored and the reference
    /// cleared. If nothing is playing, it ends at once.
    /// </summary>
    static IEnumerator FadeOutBattleLoop(float a_Duration = 0.5f) {
        if (m_BattleLoopAudioSource != null) {
            float timeElapsed = 0.0f;
            float percentComplete = 0.0f;
            float startingVolume = m_BattleLoopAudioSource.volume;
            while (timeElapsed < a_Duration) {
                // Another fade may have cleared the shared reference mid-ramp, so each frame
                // checks it before touching the volume.
                if (m_BattleLoopAudioSource == null) {
                    break;
                }
                percentComplete = Mathf.Clamp01(timeElapsed / a_Duration);
                m_BattleLoopAudioSource.volume = (1 - percentComplete) * startingVolume;
                timeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
                yield return null;
            }
            if (m_BattleLoopAudioSource != null) {
                m_BattleLoopAudioSource.Stop();
                m_BattleLoopAudioSource.volume = startingVolume;
                m_BattleLoopAudioSource = null;
            }
        }
    }

    /// <summary>
    /// Conquest replay. After a_Delay, it calls the center achievement update when the device
    /// player now owns the center. It plays won or lost only when the device player is the new or
    /// old owner, and fades the battle loop. Glow, circle colour and unit label then cross-fade the
    /// same way as in the defense replay, ending with Conquered fully shown.
    /// </summary>
    IEnumerator ShowLastRoundActionChangedOwner(Action a_CompleteCallback, AsyncZoneData a_RoundStartZoneData, AsyncZoneData a_PrevRoundZoneData, float a_Delay) {
        if (a_Delay >= 0.0f) {
            yield return StartCoroutine(HelperFunctions.WaitForSecondsGameTime(a_Delay));
        }

        if (m_IsCenterZone && a_RoundStartZoneData.m_OwnerID == m_Manager.GetCurrentDevicePlayerIndex()) {
            HelperFunctions.UpdateGameCenterAchievement("grp.multiplayer.center", 100.0f);
        }

        if (a_RoundStartZoneData.m_OwnerID == m_Manager.GetCurrentDevicePlayerIndex()) { // battle success !! WON
            NGUITools.PlaySound(AsyncReferenceHelper.m_Instance.m_AudioBattleWon);
        }
        else if (a_PrevRoundZoneData.m_OwnerID == m_Manager.GetCurrentDevicePlayerIndex()) {
            NGUITools.PlaySound(AsyncReferenceHelper.m_Instance.m_AudioBattleLost);
        }

        StartCoroutine(FadeOutBattleLoop(0.5f));
        float timeElapsed = 0.0f;
        float percentComplete = 0.0f;
        Color prevColor = GetPlayerColor(a_PrevRoundZoneData, PlayerColourType.RegionGlow);
        Color newColor = GetPlayerColor(a_RoundStartZoneData, PlayerColourType.RegionGlow);
        Color currColor = prevColor;

        Color prevColorCircle = GetPlayerColor(a_PrevRoundZoneData, PlayerColourType.RegionCircle);
        Color newColorCircle = GetPlayerColor(a_RoundStartZoneData, PlayerColourType.RegionCircle);
        Color currColorCircle = prevColorCircle;

        SetZoneGlowColor(currColor);
        SetZoneCircleColor(currColorCircle);

        SetActionTextAlpha(0.0f);
        SetActionText(I18nManager.GetTranslatedString("Async.Action.Conquered"));

        bool changedUnitText = false;
        SetAlphaOnUnitTypeAndCount(1);
        while (timeElapsed < m_ActionDisplayDuration) {
            percentComplete = timeElapsed / m_ActionDisplayDuration;
            if (percentComplete <= 0.5f) {
                float fadePercent = percentComplete / 0.5f;
                SetAlphaOnUnitTypeAndCount(1 - fadePercent);
            }
            else {
                if (!changedUnitText) {
                    UpdateUnitTypeLabel(a_RoundStartZoneData);
                    changedUnitText = true;
                }
                float fadePercent = (percentComplete - 0.5f) / 0.5f;
                SetAlphaOnUnitTypeAndCount(fadePercent);
            }
            currColor = Color.Lerp(prevColor, newColor, percentComplete);
            currColorCircle = Color.Lerp(prevColorCircle, newColorCircle, percentComplete);
            SetZoneGlowColor(currColor);
            SetZoneCircleColor(currColorCircle);
            SetActionTextAlpha(percentComplete * 3.0f);
            timeElapsed += scrTimeKeeper.Instance.f_deltaTime;
            yield return null;
        }
        SetAlphaOnUnitTypeAndCount(1);

        DisplayPublicZoneData(a_RoundStartZoneData, true, false, false, false);
        SetActionText(I18nManager.GetTranslatedString("Async.Action.Conquered"));
        SetActionTextAlpha(1.0f);
        FinishedShowingLastRoundAction(a_CompleteCallback);
    }

    /// <summary>
    /// Lizard growth replay, which fades the battle loop at once, before any delay. The gain is the
    /// post-processed count minus the pre-processed count, each read as 0 when its record is
    /// missing. Only a positive gain waits a_Delay and shows +N Lizard or Lizards; 4 before and 6
    /// after gives +2 Lizards. No gain goes straight to showing the data.
    /// </summary>
    IEnumerator ShowLastRoundActionLizardBoost(Action a_CompleteCallback, AsyncZoneData a_RoundStartZoneData, AsyncZoneData a_PrevRoundZoneData, float a_Delay) {
        StartCoroutine(FadeOutBattleLoop(0.5f));
        Vector3 localPosition = m_ActionDisplayLabel.transform.localPosition;
        localPosition.y = 0.0f;
        m_ActionDisplayLabel.transform.localPosition = localPosition;

        float timeElapsed = 0.0f;
        float percentComplete = 0.0f;

        m_ActionDisplayLabel.alpha = 1.0f;
        m_ActionDisplayLabel.text = string.Empty; // Just because the numbers look funny

        // Check the num lizards before and after this round. If there was an increase then we should show it
        int numLizardsBefore = 0;
        if (a_PrevRoundZoneData != null) {
            numLizardsBefore = a_PrevRoundZoneData.m_NumSheep;
        }
        int numLizardsAfter = 0;
        if (a_RoundStartZoneData != null) {
            numLizardsAfter = a_RoundStartZoneData.m_NumSheep;
        }
        int numLizardsGained = numLizardsAfter - numLizardsBefore;
        if (numLizardsGained > 0) {
            if (a_Delay >= 0.0f) {
                yield return StartCoroutine(HelperFunctions.WaitForSecondsGameTime(a_Delay));
            }

            NGUITools.PlaySound(AsyncReferenceHelper.m_Instance.m_AudioLizardGrow);
            m_ActionDisplayLabel.text = "+" + numLizardsGained + " " + (numLizardsGained == 1 ? I18nManager.GetTranslatedString("Lizard") : I18nManager.GetTranslatedString("Lizards"));
            UpdateUnitTypeLabel(a_RoundStartZoneData);
            while (timeElapsed < m_ActionDisplayDuration) {
                percentComplete = timeElapsed / m_ActionDisplayDuration;
                localPosition.y = Mathf.Lerp(0.0f, m_ActionDisplayLabelHeightFloat, percentComplete);
                m_ActionDisplayLabel.transform.localPosition = localPosition;
                m_ActionDisplayLabel.alpha = 1.0f - percentComplete;
                timeElapsed += scrTimeKeeper.Instance.f_deltaTime;
                yield return null;
            }
        }
        m_ActionDisplayLabel.alpha = 0.0f;
        DisplayPublicZoneData(a_RoundStartZoneData, true, false, false, false);
        FinishedShowingLastRoundAction(a_CompleteCallback);
    }

    /// <summary>
    /// Build replay. After a_Delay and the build sound, it sets the ring for the build option and
    /// shows Building... along with the build status text. When BuildTimeRemaining is 0, a finished
    /// barracks or gold mine plays its particles and rises into place over the animation. A
    /// finished upgrade calls the upgrade achievement update.
    /// </summary>
    IEnumerator ShowLastRoundActionBuild(Action a_CompleteCallback, AsyncZoneData a_RoundStartZoneData, AsyncZoneData a_PrevRoundZoneData, float a_Delay) {
        if (a_Delay >= 0.0f) {
            yield return StartCoroutine(HelperFunctions.WaitForSecondsGameTime(a_Delay));
        }
        StartCoroutine(FadeOutBattleLoop(0.5f));

        if (!m_Manager.m_OnlyPlayReplaySoundsForYourProvinces || a_RoundStartZoneData.m_OwnerID == m_Manager.GetCurrentDevicePlayerIndex()) {
            NGUITools.PlaySound(AsyncReferenceHelper.m_Instance.m_AudioBuilding);
        }

        UpdateZoneCircleTexture(a_RoundStartZoneData.m_ChosenAction);

        Vector3 localPosition = m_ActionDisplayLabel.transform.localPosition;
        localPosition.y = 0.0f;
        m_ActionDisplayLabel.transform.localPosition = localPosition;

        float timeElapsed = 0.0f;
        float percentComplete = 0.0f;

        m_ActionDisplayLabel.alpha = 1.0f;
        m_ActionDisplayLabel.text = I18nManager.GetTranslatedString("Multiplayer.Building") + "...";
        UpdateUnitTypeLabel(a_RoundStartZoneData);
        int numTurns = a_RoundStartZoneData.m_ChosenAction.BuildTimeRemaining;
        SetActionTextAlpha(0.0f);
        // Zero turns left reads as build complete; 2 turns left reads Build (2T).
        if (numTurns == 0) {
            SetActionText(I18nManager.GetTranslatedString("Async.Action.BuildComplete"));
        }
        else {
            SetActionText(I18nManager.GetTranslatedString("Build") + " (" + numTurns + "T)");
        }

        if (numTurns == 0 && a_RoundStartZoneData.m_ChosenAction.BuildOptionIsUpgrade) {
            HelperFunctions.UpdateGameCenterAchievement("grp.multiplayer.upgradebuilding", 100.0f);
        }
        
        GameObject objectToMove = null;
        // Only a plain Barracks or GoldMine option moves an object; upgrades and other options
        // leave objectToMove null.
        if (a_RoundStartZoneData.m_ChosenAction.BuildTimeRemaining == 0) {
            if (a_RoundStartZoneData.m_ChosenAction.BuildOption == MultiplayerBuildOption.Barracks) {
                objectToMove = m_HasBarracksRoot;
                PlayBarracksBuiltParticleEffects();
            }
            else if (a_RoundStartZoneData.m_ChosenAction.BuildOption == MultiplayerBuildOption.GoldMine) {
                objectToMove = m_HasGoldMineRoot;
                PlayGoldMineBuiltParticleEffects();
            }
        }
        Vector3 endPos = Vector3.zero;        
        Vector3 startPos = Vector3.zero;
        Vector3 currPos = Vector3.zero;
        if (objectToMove != null) {
            endPos = objectToMove.transform.localPosition;
            // The object starts m_GoldMineBarracksYOffset below its resting local position and is
            // lerped up to it, then snapped there after the loop.
            startPos = new Vector3(endPos.x, endPos.y - m_GoldMineBarracksYOffset, endPos.z);
            currPos = startPos;
            objectToMove.transform.localPosition = currPos;
            objectToMove.SetActive(true);
        }

        while (timeElapsed < m_ActionDisplayDuration) {
            percentComplete = timeElapsed / m_ActionDisplayDuration;
            localPosition.y = Mathf.Lerp(0.0f, m_ActionDisplayLabelHeightFloat, percentComplete);
            m_ActionDisplayLabel.transform.localPosition = localPosition;
            localPosition.y = localPosition.y * -1.0f;
            m_ActionDisplayLabel.alpha = 1.0f - percentComplete;
            if (objectToMove != null) {
                currPos = Vector3.Lerp(startPos, endPos, percentComplete);
                objectToMove.transform.localPosition = currPos;
            }
            SetActionTextAlpha(percentComplete * 3.0f);
            timeElapsed += scrTimeKeeper.Instance.f_deltaTime;
            yield return null;
        }
        if (objectToMove != null) {
            objectToMove.transform.localPosition = endPos;
        }

        m_ActionDisplayLabel.alpha = 0.0f;
        SetActionTextAlpha(1.0f);
        DisplayPublicZoneData(a_RoundStartZoneData, true, false, false, false);
        FinishedShowingLastRoundAction(a_CompleteCallback);
    }

    /// <summary>
    /// Mine replay. After a_Delay and the mining sound, it sets the mine ring, fires the gold burst
    /// and floats the gold label up while fading, then shows the round data and finishes.
    /// </summary>
    IEnumerator ShowLastRoundActionMine(Action a_CompleteCallback, AsyncZoneData a_RoundStartZoneData, AsyncZoneData a_PrevRoundZoneData, float a_Delay) {
        if (a_Delay >= 0.0f) {
            yield return StartCoroutine(HelperFunctions.WaitForSecondsGameTime(a_Delay));
        }
        StartCoroutine(FadeOutBattleLoop(0.5f));

        if (!m_Manager.m_OnlyPlayReplaySoundsForYourProvinces || a_RoundStartZoneData.m_OwnerID == m_Manager.GetCurrentDevicePlayerIndex()) {
            NGUITools.PlaySound(AsyncReferenceHelper.m_Instance.m_AudioMining);
        }

        UpdateZoneCircleTexture(MultiplayerAction.Mine);

        ShowGoldBurstIcon();

        Vector3 localPosition = m_ActionDisplayLabel.transform.localPosition;
        localPosition.y = 0.0f;
        m_ActionDisplayLabel.transform.localPosition = localPosition;

        float timeElapsed = 0.0f;
        float percentComplete = 0.0f;

        // Gold shown is m_GoldToGainOnMine × (1 + GoldMineUpgradeInt): with 10 per mine and
        // upgrade level 2, it reads +30 Gold.
        int goldMultiplier = 1;
        int goldMineUpgradeLevel = a_RoundStartZoneData.GoldMineUpgradeInt;
        goldMultiplier += goldMineUpgradeLevel;

        m_ActionDisplayLabel.alpha = 1.0f;
        m_ActionDisplayLabel.text = "+" + m_Manager.m_GoldToGainOnMine * goldMultiplier + " Gold";
        UpdateUnitTypeLabel(a_RoundStartZoneData);
        SetActionTextAlpha(0.0f); 
        SetActionText(I18nManager.GetTranslatedString("Mine"));
        while (timeElapsed < m_ActionDisplayDuration) {
            percentComplete = timeElapsed / m_ActionDisplayDuration;
            localPosition.y = Mathf.Lerp(0.0f, m_ActionDisplayLabelHeightFloat, percentComplete);
            m_ActionDisplayLabel.transform.localPosition = localPosition;
            localPosition.y = localPosition.y * -1.0f;
            m_ActionDisplayLabel.alpha = 1.0f - percentComplete;
            SetActionTextAlpha(percentComplete * 3.0f);
            timeElapsed += scrTimeKeeper.Instance.f_deltaTime;
            yield return null;
        }
        m_ActionDisplayLabel.alpha = 0.0f;
        SetActionTextAlpha(1.0f);
        DisplayPublicZoneData(a_RoundStartZoneData, true, false, false, false);
        FinishedShowingLastRoundAction(a_CompleteCallback);
    }

    /// <summary>
    /// Attack replay. After a_Delay, it calls the catapult achievement update when the device
    /// player attacked with catapults. It sets the attack ring and finds the connection leading to
    /// the target; without one, it logs and finishes at once. The knight marches along the arrow
    /// while the arrow fades in from alpha 0 in the attacker's circle colour.
    /// </summary>
    IEnumerator ShowLastRoundActionAttack(Action a_CompleteCallback, int a_RoundNumber, AsyncZoneData a_RoundStartZoneData, AsyncZoneData a_PrevRoundZoneData, float a_Delay) {
        if (a_Delay >= 0.0f) {
            yield return StartCoroutine(HelperFunctions.WaitForSecondsGameTime(a_Delay));
        }

        if (a_RoundStartZoneData.m_OwnerID == m_Manager.GetCurrentDevicePlayerIndex() && a_RoundStartZoneData.m_ChosenAction.NumCatapults > 0) {
            HelperFunctions.UpdateGameCenterAchievement("grp.multiplayer.attackcatapult", 100.0f);
        }

        UpdateZoneCircleTexture(MultiplayerAction.Attack);
        HideAttackImage();

        int attackTarget = a_RoundStartZoneData.m_ChosenAction.m_RegionTarget; 
        ConnectedZoneData connectedZone = null;
        AsyncZoneData targetedRoundStartPreProcessedZoneData = GameLevelAsyncManager.m_AsyncGameData.GetPreProcessedZoneDataForRound(
            attackTarget, a_RoundNumber);
        // Owner -1 marks a lizard zone. Only a zone owned by a different player counts: that plays
        // the attacking sound and stops the knight at the arrow's middle. Other targets start the
        // battle loop and march to the arrow's end.
        bool isAttackingAnotherPlayer = false;
        if (targetedRoundStartPreProcessedZoneData.m_OwnerID != -1 &&
            targetedRoundStartPreProcessedZoneData.m_OwnerID != a_RoundStartZoneData.m_OwnerID) {
            isAttackingAnotherPlayer = true;
        }
        if (!isAttackingAnotherPlayer) {
            m_BattleLoopAudioSource = AsyncReferenceHelper.PlayLoop(AsyncReferenceHelper.m_Instance.m_AudioBattleLoop, true, 1.0f, 1.0f);
        }
        else {
            NGUITools.PlaySound(AsyncReferenceHelper.m_Instance.m_AudioAttacking);
        }

        foreach (ConnectedZoneData otherZone in m_ConnectedZonesArray) {
            if (otherZone.m_OtherZone.m_ZoneIndex == attackTarget) {
                connectedZone = otherZone;
                break;
            }
        }

        if (connectedZone == null) {
            Debug.LogError("Cant find connected zone you are attacking! Target = [" + attackTarget + "]. Me = [" + name + "].", this);
            FinishedShowingLastRoundAction(a_CompleteCallback);
            yield break;
        }
        
        // Indexes the player palette directly by owner, so this path expects an attacker owned by
        // a player.
        Color startColor = AsyncPlayerColours.PlayerColours[a_RoundStartZoneData.m_OwnerID].GetColor(PlayerColourType.RegionCircle);
        startColor.a = 0.0f;
        Color endColor = new Color(startColor.r, startColor.g, startColor.b, 1.0f);
        Color currentColor = startColor;
        connectedZone.SetArrowColor(currentColor);
        connectedZone.m_AttackArrow.SetActive(true);

        Vector3 knightStartPosition = connectedZone.ArrowStartPosition;
        Vector3 knightEndPosition = connectedZone.ArrowEndPosition;
        if (isAttackingAnotherPlayer) {
            knightEndPosition = connectedZone.ArrowMiddlePosition;
        }
        Vector3 knightCurrentPosition = knightStartPosition;
        if (m_3DKnight != null) {
            m_3DKnight.transform.position = knightCurrentPosition;
            m_3DKnight.SetActive(true);
            m_3DKnight.transform.LookAt(knightEndPosition);
        }

        float timeElapsed = 0.0f;
        float percentComplete = 0.0f;
        SetActionTextAlpha(0.0f);
        SetActionText(I18nManager.GetTranslatedString("Attack"));
        while (timeElapsed < m_ActionDisplayDuration) {
            percentComplete = timeElapsed / m_ActionDisplayDuration;
            knightCurrentPosition = Vector3.Lerp(knightStartPosition, knightEndPosition, percentComplete);
            if (m_3DKnight != null) {
                m_3DKnight.transform.position = knightCurrentPosition;
            }
            // Color.Lerp clamps t, so doubling the percentage brings the arrow to full alpha
            // halfway through, e.g. 1.5 s into a 3 s replay.
            currentColor = Color.Lerp(startColor, endColor, percentComplete * 2.0f);
            connectedZone.SetArrowColor(currentColor);
            SetActionTextAlpha(percentComplete * 3.0f);
            timeElapsed += scrTimeKeeper.Instance.f_deltaTime;
            yield return null;
        }
        // The knight and arrow stay visible after the replay; HideAttackImage or a later display
        // call hides them.
        if (m_3DKnight != null) {
            m_3DKnight.transform.position = knightEndPosition;
        }
        connectedZone.SetArrowColor(endColor);
        SetActionTextAlpha(1.0f);
        FinishedShowingLastRoundAction(a_CompleteCallback);
    }

    /// <summary>
    /// Clamps to 0..1, which lets callers pass percent × 3 so the text reaches full alpha a third
    /// of the way through.
    /// </summary>
    void SetActionTextAlpha(float alpha) {
        alpha = Mathf.Clamp01(alpha);
        m_ChosenActionLabel.alpha = alpha;
    }

    void ClearActionText() {
        SetActionText(string.Empty);
    }

    void SetActionText(string text) {
        m_ChosenActionLabel.text = text;
    }

    /// <summary>
    /// Shows a zone record without animation. The unit label, owner colours and finished buildings
    /// are always updated. With displayAction, it also shows the action text and arrow (optionally
    /// halfway or as planned), the matching ring texture, and Conquered when a_WasConquered.
    /// Without it, it hides the arrow and knight, clears the text and uses the default ring, and
    /// a_WasConquered has no effect.
    /// </summary>
    public void DisplayPublicZoneData(AsyncZoneData zoneDataToDisplay, bool displayAction = true, bool a_WasConquered = false, bool a_ShowHalfwayAttack = false,  bool a_ActionIsPlanned = false) {
        UpdateUnitTypeLabel(zoneDataToDisplay);
        UpdateZoneColour(zoneDataToDisplay);
        UpdateCompleteBuildings(zoneDataToDisplay);
        if (displayAction) {
            DisplayActionOnZone(zoneDataToDisplay, a_ShowHalfwayAttack, a_ActionIsPlanned);
            UpdateZoneCircleTextureFromZoneData(zoneDataToDisplay);
            if (a_WasConquered) {
                SetActionText(I18nManager.GetTranslatedString("Async.Action.Conquered"));
            }
        }
        else {
            HideAttackImage();
            ClearActionText();
            SetZoneCircleTexture(m_Manager.m_DefaultTowerRingTexture);
        }
    }

    /// <summary>
    /// Only zones owned by the device player get the pulse, the warning object and the defend
    /// button; other zones are left unchanged.
    /// </summary>
    public void UpdateRequiresDefending() {
        if (LiveRoundZoneData.m_OwnerID == m_Manager.GetCurrentDevicePlayerIndex()) {
            StartPulsing();

            if (m_RequiresDefendingGameObjectParent != null) {
                m_RequiresDefendingGameObjectParent.SetActive(true);
            }
            ShowDefendButton();
        }
    }

    /// <summary>
    /// Marks the live record as defended and ends the pulse, which restores the glow. It hides the
    /// warning and the button, then redraws colour and units from live data.
    /// </summary>
    public void UpdateHasBeenDefended(bool a_ZoneLost = false) {
        LiveRoundZoneData.m_HasBeenDefended = true;
        StopPulsing();
        if (m_RequiresDefendingGameObjectParent != null) {
            m_RequiresDefendingGameObjectParent.SetActive(false);
        }
        UpdateZoneColour(LiveRoundZoneData);
        UpdateUnitTypeLabel(LiveRoundZoneData);
        HideDefendButton();
    }

    public void ShowHasBeenDefended() {
        SetActionText(I18nManager.GetTranslatedString("Defended"));
        SetActionTextAlpha(1.0f);
    }

    public void ShowWasNotDefended() {
        SetActionText(I18nManager.GetTranslatedString("Async.Action.Conquered"));
        SetActionTextAlpha(1.0f);
    }

    public void HideHasBeenDefended() {
        ClearActionText();
    }

    /// <summary>
    /// Writes the empty action into the live record as planned, then redraws the text and ring.
    /// </summary>
    public void ClearActionOnZone() {
        SetActionOnZone(AsyncActionData.EmptyAction, true);
    }
    
    void DisplayActionOnZone(AsyncZoneData zoneDataToDisplay, bool a_ShowHalfwayAttack = false, bool a_IsPlanned = false) {
        DisplayActionText((zoneDataToDisplay.m_ChosenAction ), a_IsPlanned, a_ShowHalfwayAttack);
    }

    /// <summary>
    /// Overwrites the live record's chosen action, then redraws its text, as planned or executed,
    /// and its ring texture.
    /// </summary>
    public void SetActionOnZone(AsyncActionData a_ActionData, bool a_IsPlanned, bool a_ShowHalfwayAttack = false) {
        LiveRoundZoneData.m_ChosenAction = a_ActionData;
        DisplayActionText(a_ActionData, a_IsPlanned);
        UpdateZoneCircleTexture(a_ActionData);
    }

    /// <summary>
    /// Sets the action label and, for attacks, the arrow and knight. Arrows and the knight are
    /// hidden first, so a non-attack action never leaves an old arrow showing. An attack target
    /// outside m_AllZones falls back to this zone as the target. Build reads build complete at 0
    /// turns and otherwise Build (NT), e.g. Build (2T). Actions without a case leave the text
    /// unchanged.
    /// </summary>
    void DisplayActionText(AsyncActionData a_ActionData, bool a_IsPlanned, bool a_ShowHalfwayAttack = false) {
        HideAttackImage();
        switch (a_ActionData.m_Action) {
            case MultiplayerAction.None:
                ClearActionText();
                break;
            case MultiplayerAction.Train:
                SetActionText(I18nManager.GetTranslatedString("Train"));
                break;
            case MultiplayerAction.Mine:
                SetActionText(I18nManager.GetTranslatedString("Mine"));
                break;
            case MultiplayerAction.Attack:
                SetActionText(I18nManager.GetTranslatedString("Attack"));
                MultiplayerZone targetZone = this;
                if (a_ActionData.m_RegionTarget >= 0 && a_ActionData.m_RegionTarget < m_Manager.m_AllZones.Length) {
                    targetZone = m_Manager.m_AllZones[a_ActionData.m_RegionTarget];
                }
                HideAttackImage();
                ShowAttack(targetZone, a_ActionData.NumKnights, a_ActionData.NumCatapults, a_IsPlanned, a_ShowHalfwayAttack);
                break;
            case MultiplayerAction.Build:
                int turnsRemainingToBuild = a_ActionData.BuildTimeRemaining;
                if (turnsRemainingToBuild == 0) {
                    SetActionText(I18nManager.GetTranslatedString("Async.Action.BuildComplete"));
                }
                else {
                    SetActionText(I18nManager.GetTranslatedString("Build") + " (" + turnsRemainingToBuild + "T)");
                }
                break;
        }
    }

    /// <summary>
    /// Hides every connection's arrow, the battle-count label and the knight. Clones made by
    /// CreateKnightAndAttackArrowClone are separate objects and stay visible.
    /// </summary>
    public void HideAttackImage() {
        foreach (ConnectedZoneData connectedZone in m_ConnectedZonesArray)
        {
            if (connectedZone.m_AttackArrow != null)
            {
                connectedZone.m_AttackArrow.SetActive(false);
            }
        }
        m_AttackKnightsBattleCountLabel.gameObject.SetActive(false);
        if (m_3DKnight != null) {
            m_3DKnight.SetActive(false);
        }
    }

    /// <summary>
    /// Finds the connection to the target and shows its arrow with the knight. A planned attack
    /// uses a white arrow and stands the knight at the arrow's start, facing its end. An executed
    /// attack uses an owner's circle colour and places the knight at the end, or at the middle when
    /// halfway, facing along the arrow. The start-of-round owner's colour is used when the device
    /// player owns the zone live and the start owner is a player; otherwise the live owner's colour
    /// is used.
    /// </summary>
    void ShowAttack(MultiplayerZone a_TargetZone, int a_NumKnights, int a_NumCatapults, bool a_IsPlanned, bool a_ShowHalfwayAttack = false) {
        ConnectedZoneData targetConnection = null;
        foreach (ConnectedZoneData connectedZone in m_ConnectedZonesArray)
        {
            if (connectedZone.m_OtherZone == a_TargetZone)
            {
                targetConnection = connectedZone;
                break;
            }
        }

        if (targetConnection == null)
        {
            Debug.LogError("Cannot find connected target zone for target [" + a_TargetZone.name + "] from zone [" + name + "].", gameObject);
        }
        else
        {
            
            Vector3 pos = targetConnection.m_AttackArrow.transform.position;
            Color arrowColour = Color.white;
            if (!a_IsPlanned) {
                if (StartOfRoundPostProcessedZoneData.m_OwnerID >= 0 && LiveRoundZoneData.m_OwnerID == m_Manager.GetCurrentDevicePlayerIndex()) {
                    arrowColour = GetPlayerColor(StartOfRoundPostProcessedZoneData.m_OwnerID, PlayerColourType.RegionCircle);
                }
                else {
                    arrowColour = GetPlayerColor(LiveRoundZoneData.m_OwnerID, PlayerColourType.RegionCircle);
                }
                Vector3 knightStartPosition = targetConnection.ArrowStartPosition;
                Vector3 knightEndPosition = targetConnection.ArrowEndPosition;
                if (a_ShowHalfwayAttack) {
                    knightEndPosition = targetConnection.ArrowMiddlePosition;
                }
                if (m_3DKnight != null) {
                    m_3DKnight.transform.position = knightStartPosition;
                    m_3DKnight.SetActive(true);
                    m_3DKnight.transform.LookAt(knightEndPosition);
                    m_3DKnight.transform.position = knightEndPosition;
                }
            }
            else {
                Vector3 knightStartPosition = targetConnection.ArrowStartPosition;
                Vector3 knightEndPosition = targetConnection.ArrowEndPosition;
                if (m_3DKnight != null) {
                    m_3DKnight.transform.position = knightStartPosition;
                    m_3DKnight.SetActive(true);
                    m_3DKnight.transform.LookAt(knightEndPosition);
                }
            }
            targetConnection.SetArrowColor(arrowColour);
            targetConnection.m_AttackArrow.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the lizard wanderer for negative owners and the sheep wanderer otherwise, deactivating
    /// the other one. The count label gets m_NumSheep behind an NGUI colour tag that differs
    /// between the two. Null data only logs and leaves the display as it was.
    /// </summary>
    void UpdateUnitTypeLabel(AsyncZoneData data) {
        if (data == null) {
            Debug.LogError("Data given to update unit type label is null!!!");
        }
        else if (data.m_OwnerID < 0) { // Lizards are own
            if (m_SheepUnitWanderer != null) {
                m_SheepUnitWanderer.Deactivate();
            }

            if (null != m_LizardUnitWanderer) {
                m_LizardUnitWanderer.Activate();
                m_LizardUnitWanderer.SetCountLabel("[80FF80]" + data.m_NumSheep);
            }
        }
        else {
            if (m_LizardUnitWanderer != null) {
                m_LizardUnitWanderer.Deactivate();
            }

            if (null != m_SheepUnitWanderer) {
                m_SheepUnitWanderer.Activate();
                m_SheepUnitWanderer.SetCountLabel("[FFFF80]" + data.m_NumSheep);
            }
        }
    }

    /// <summary>
    /// Both glow and circle colours come from the owner's palette; data must not be null.
    /// </summary>
    void UpdateZoneColour(AsyncZoneData data) {
        Color colourToSet = GetPlayerColor(data, PlayerColourType.RegionGlow);
        SetZoneGlowColor(colourToSet);

        Color colourToSetCircle = GetPlayerColor(data, PlayerColourType.RegionCircle);
        SetZoneCircleColor(colourToSetCircle);
    }

    /// <summary>
    /// Every material on the glow renderer gets the same colour.
    /// </summary>
    void SetZoneGlowColor(Color c) {
        if (m_ZoneColourMeshRenderer != null) {
            Material[] materials = m_ZoneColourMeshRenderer.materials;
            foreach (var material in materials) {
                material.color = c;
            }
        }
    }

    void SetZoneCircleColor(Color c) {
        foreach (var material in ZoneCircleMaterials) {
            material.color = c;
        }
    }

    /// <summary>
    /// Null data falls back to the default ring through a None action.
    /// </summary>
    void UpdateZoneCircleTextureFromZoneData(AsyncZoneData a_ZoneData) {
        if (a_ZoneData == null) {
            Debug.LogWarning("Async zone data is null to update zone circle texture!");
            UpdateZoneCircleTexture(MultiplayerAction.None);
        }
        else {
            UpdateZoneCircleTexture(a_ZoneData.m_ChosenAction);
        }
    }

    /// <summary>
    /// Maps the action to a ring texture. Attack, mine and train each have their own. A build picks
    /// by option family: barracks and its upgrades, catapult, eye in the sky, gold mine and its
    /// upgrades, or sheep farm and its upgrades. Everything else, including None and unlisted build
    /// options, gets the default ring.
    /// </summary>
    void UpdateZoneCircleTexture(AsyncActionData a_ActionData) {
        if (a_ActionData == null) {
            Debug.LogWarning("ASync action data is null to update zone circle texture!");
            SetZoneCircleTexture(m_Manager.m_DefaultTowerRingTexture);
        }
        else {

            switch (a_ActionData.m_Action) {
                case MultiplayerAction.Attack:
                    SetZoneCircleTexture(m_Manager.m_AttackTowerRingTexture);
                    break;
                case MultiplayerAction.Build:
                    switch (a_ActionData.BuildOption) {
                        case MultiplayerBuildOption.Barracks:
                        case MultiplayerBuildOption.BarracksCapacityUpgrade2:
                        case MultiplayerBuildOption.BarracksCapacityUpgrade3:
                        case MultiplayerBuildOption.BarracksStrengthUpgrade2:
                        case MultiplayerBuildOption.BarracksStrengthUpgrade3:
                            SetZoneCircleTexture(m_Manager.m_BarracksTowerRingTexture);
                            break;
                        case MultiplayerBuildOption.Catapult:
                            SetZoneCircleTexture(m_Manager.m_CatapultTowerRingTexture);
                            break;
                        case MultiplayerBuildOption.EyeInTheSky:
                            SetZoneCircleTexture(m_Manager.m_DirigibleTowerRingTexture);
                            break;
                        case MultiplayerBuildOption.GoldMine:
                        case MultiplayerBuildOption.GoldMineUpgrade2:
                        case MultiplayerBuildOption.GoldMineUpgrade3:
                        case MultiplayerBuildOption.GoldMineGlobalUpgrade:
                            SetZoneCircleTexture(m_Manager.m_GoldMineTowerRingTexture);
                            break;
                        case MultiplayerBuildOption.SheepFarm:
                        case MultiplayerBuildOption.SheepFarmUpgrade2:
                        case MultiplayerBuildOption.SheepFarmUpgrade3:
                            SetZoneCircleTexture(m_Manager.m_FarmTowerRingTexture);
                            break;
                        default:
                            SetZoneCircleTexture(m_Manager.m_DefaultTowerRingTexture);
                            break;
                    }
                    break;
                case MultiplayerAction.Mine:
                    SetZoneCircleTexture(m_Manager.m_MineTowerRingTexture);
                    break;
                case MultiplayerAction.Train:
                    SetZoneCircleTexture(m_Manager.m_TrainTowerRingTexture);
                    break;
                default:
                    SetZoneCircleTexture(m_Manager.m_DefaultTowerRingTexture);
                    break;
            }
        }
    }

    /// <summary>
    /// Wraps a bare action in a new AsyncActionData, with only m_Action set here.
    /// </summary>
    void UpdateZoneCircleTexture(MultiplayerAction a_Action) {
        AsyncActionData actionData = new AsyncActionData();
        actionData.m_Action = a_Action;
        UpdateZoneCircleTexture(actionData);
    }

    /// <summary>
    /// Each material is set on its own, so an exception on one is logged and the rest are still
    /// updated.
    /// </summary>
    void SetZoneCircleTexture(Texture a_Texture) {
        foreach (var material in ZoneCircleMaterials) {
            try {
                material.mainTexture = a_Texture;
            }
            catch (Exception e) {
                Debug.LogWarning("Exception trying to set zone circle texture. Exception:\n" + e.ToString());
            }
        }
    }

    /// <summary>
    /// Toggles the finished gold mine and barracks roots to match the record; data must not be
    /// null.
    /// </summary>
    void UpdateCompleteBuildings(AsyncZoneData data) {
        if (null != m_HasGoldMineRoot) {
            m_HasGoldMineRoot.SetActive(data.HasGoldMine);
        }
        if (null != m_HasBarracksRoot) {
            m_HasBarracksRoot.SetActive(data.HasBarracks);
        }
    }

    /// <summary>
    /// Plays each non-null particle system in the list; a null list does nothing.
    /// </summary>
    void PlayGoldMineBuiltParticleEffects() {
        if (m_GoldMineBuiltParticles != null) {
            foreach (var particleSystem in m_GoldMineBuiltParticles) {
                if (null != particleSystem) {
                    particleSystem.Play();
                }
            }
        }
    }

    void PlayBarracksBuiltParticleEffects() {
        if (m_BarracksBuiltParticles != null) {
            foreach (var particleSystem in m_BarracksBuiltParticles) {
                if (null != particleSystem) {
                    particleSystem.Play();
                }
            }
        }
    }

    /// <summary>
    /// Passes the zone to the manager's selection logic. The attack-target and defend selections
    /// below route to the same call.
    /// </summary>
    void OnClick() {
        m_Manager.ZoneSelected(this);
    }

    void OnSelectedForAttackTarget() {
        OnClick();
    }

    void OnSelectedForDefend() {
        OnClick();
    }

    /// <summary>
    /// Toggles the selection arrows if present; the action replay turns them on at its start and
    /// off when it finishes.
    /// </summary>
    public void SetZoneIsSelected(bool a_Selected) {
        if (m_SelectionArrows != null) {
            m_SelectionArrows.SetActive(a_Selected);
        }
    }
}
