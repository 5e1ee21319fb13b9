/*
 * Holds scene references, such as turn and round labels, button parents, audio clips and a looping
 * audio source, that other code reaches through the public static m_Instance. Awake registers the
 * instance and records the bottom offset object's starting height; OnDestroy clears the instance
 * so later static calls return early. The static helpers play a looping clip, tint the end-turn
 * widgets, and move the bottom-right group between y 0 and that recorded height.
 */
using UnityEngine;

public class AsyncReferenceHelper : MonoBehaviour
{
    //Static instance
    public static AsyncReferenceHelper m_Instance;

    //Public References
    public UILabel m_CurrentPlayersTurnLabel;
    public UILabel m_CurrentRoundLabel;
    public UILabel m_CurrentPhaseLabel;
    public AsyncGameOverPanel m_GameOverPanel;
    public string m_GreyFlagSpriteName = "flag-grey";              //Flag png to show for gray out
    public Color m_FadeColor = Color.grey;                         //Color to fade buttons that are already pressed
    public PlayerWrapper[] m_PlayerData;

    public ZoneStats m_ZoneStats;

    //Buttons
    public GameObject m_StartZoneDefenseButtonParent;
    public GameObject m_ViewActionsButtonParent;
    public GameObject m_EndTurnButtonParent;
    public GameObject m_SpeedUpActionsButtonParent;
    public GameObject m_SocialButtonsParent;

    public HotseatPlayerNameEntry m_HotseatPlayerNameEntry;
    public AsyncTowerSelectScreenManager m_AsyncTowerSelectManager;

    public GameObject m_DetailedPlayerStatsCollider;

    public GameObject m_ActionsGroupParent;
    public AudioClip m_AudioBattleLoop;
    public AudioClip m_AudioBuilding;
    public AudioClip m_AudioAttacking;
    public AudioClip m_AudioMining;
    public AudioClip m_AudioKnightTrained;
    public AudioClip m_AudioBattleLost;
    public AudioClip m_AudioBattleWon;
    public AudioClip m_AudioDirigible;
    public AudioClip m_AudioSheepLost;
    public AudioClip m_AudioLizardGrow;
    public AudioSource m_LoopAudioSource;

    public GameObject m_RankedGameParent;

    public I18nUILabelPrefixSuffix m_ProvincesDefendedLabel;
    public I18nUILabelPrefixSuffix m_CommandsGivenLabel;

    public UIWidget[] m_EndTurnButtonWidgets;

    public GameObject m_BottomPiecesOffset;
    /// <summary>
    /// Local y of m_BottomPiecesOffset as it was at Awake; MoveBottomRightImagesDown restores this
    /// value, whatever the layout was later.
    /// </summary>
    float m_BottomPieceLowerYValue;

    void Awake()
    {
        // A later Awake overwrites the reference, and OnDestroy of any instance sets it to null
        // even if another instance was registered after it.
        m_Instance = this;
        m_BottomPieceLowerYValue = m_BottomPiecesOffset.transform.localPosition.y;
    }

    void OnDestroy()
    {
        m_Instance = null;
    }

    /// <summary>
    /// Volume is a_Volume scaled by AudioHelper.SFXVolume, so 0.5 with a setting of 0.8 plays at
    /// 0.4. Any clip already on the shared source is replaced. With a random start the playback
    /// time is picked between 0 and the clip length. Returns null when there is no instance, so
    /// callers must check before using the result.
    /// </summary>
    public static AudioSource PlayLoop( AudioClip a_AudioClip, bool a_RandomStartTime = true, float a_Volume = 1.0f, float a_Pitch = 1.0f )
    {
        if( m_Instance != null )
        {
            m_Instance.m_LoopAudioSource.volume = a_Volume * AudioHelper.SFXVolume;
            m_Instance.m_LoopAudioSource.pitch = a_Pitch;
            m_Instance.m_LoopAudioSource.clip = a_AudioClip;
            m_Instance.m_LoopAudioSource.loop = true;
            if( a_RandomStartTime )
            {
                m_Instance.m_LoopAudioSource.time = UnityEngine.Random.Range( 0.0f, a_AudioClip.length );
            }
            m_Instance.m_LoopAudioSource.Play();
            return m_Instance.m_LoopAudioSource;
        }
        return null;
    }

    public static void FadeEndTurnButton( bool a_DoFade )
    {
        if( m_Instance != null )
        {
            m_Instance._FadeEndTurnButton( a_DoFade );
        }
    }

    /// <summary>
    /// Null entries in the widget array are skipped; passing false sets pure white rather than
    /// restoring each widget's earlier color.
    /// </summary>
    void _FadeEndTurnButton( bool a_DoFade )
    {
        Color fadeColor;
        if( a_DoFade )
        {
            fadeColor = m_FadeColor;
        }
        else
        {
            fadeColor = Color.white;
        }

        foreach( UIWidget currentWidget in m_EndTurnButtonWidgets )
        {
            if( currentWidget != null )
            {
                currentWidget.color = fadeColor;
            }
        }
    }

    public static void MoveBottomRightImagesUp()
    {
        if( m_Instance != null )
        {
            m_Instance._MoveBottomRightImagesUp();
        }
    }

    /// <summary>
    /// Only y changes; x and z stay as they were, and 0 is the raised position in the parent's
    /// local space.
    /// </summary>
    void _MoveBottomRightImagesUp()
    {
        Vector3 localPosition = m_BottomPiecesOffset.transform.localPosition;
        localPosition.y = 0.0f;
        m_BottomPiecesOffset.transform.localPosition = localPosition;
    }

    public static void MoveBottomRightImagesDown()
    {
        if( m_Instance != null )
        {
            m_Instance._MoveBottomRightImagesDown();
        }
    }

    void _MoveBottomRightImagesDown()
    {
        Vector3 localPosition = m_BottomPiecesOffset.transform.localPosition;
        localPosition.y = m_BottomPieceLowerYValue;
        m_BottomPiecesOffset.transform.localPosition = localPosition;
    }
}
