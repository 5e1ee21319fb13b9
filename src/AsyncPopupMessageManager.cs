/*
 * Shows and dismisses the game's prompt popups through static methods, which forward to one scene
 * instance and do nothing if there is none. Each Show path stores the callbacks for its buttons,
 * enables the shared box collider, activates its popup root and sets any label text. Each button
 * handler hides every popup and the collider, then invokes the callback stored by the most recent
 * Show call. The round summary popup also pages through an array of per-player strings with left
 * and right buttons.
 */
using UnityEngine;
using System;

public class AsyncPopupMessageManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; no method here resets it, so the static methods keep
    /// forwarding to that instance.
    /// </summary>
    static AsyncPopupMessageManager m_Instance;

    /// <summary>
    /// Every Show path enables this collider and HideAllPopups disables it, so its enabled state
    /// follows whether a popup was opened since the last hide.
    /// </summary>
    public BoxCollider m_BoxCollider;

    public GameObject m_ViewActionsPopupParent;
    public UILabel m_ViewActionsLabel;

    public GameObject m_ActionsRemainingPopupParent;
    public UILabel m_ActionsRemainingLabel;

    public GameObject m_CancelBuildingPopupParent;
    public UILabel m_CancelBuildingLabel;

    public GameObject m_PlayerLostBasePopupParent;
    public UILabel m_PlayerLostBaseLabel;

    public GameObject m_TrainingTooManyKnightsPopupParent;

    public GameObject m_AttackWithMoreKnightsPopupParent;

    public GameObject m_TimeToDefendPopupParent;

    public GameObject m_TimeToChooseActionsPopupParent;

    public GameObject m_TimeToAttackTargetPopupParent;

    public GameObject m_RoundSummaryPopupParent;
    public UILabel m_RoundSummaryBodyLabel;
    public GameObject m_RoundSummaryLeftButton;
    public GameObject m_RoundSummaryRightButton;
    /// <summary>
    /// Pages of the round summary, one string per entry, held as the caller's array;
    /// m_PlayerDetailsIndex selects the page shown and stays between 0 and Length - 1 while paging.
    /// </summary>
    string[] m_PlayerDetails;
    int m_PlayerDetailsIndex;
    /// <summary>
    /// Each event holds at most the one handler that SetCallbacks assigned, because it assigns
    /// rather than adds, replacing whatever an earlier popup registered.
    /// </summary>
    event Action NoButtonPressed;
    event Action OKButtonPressed;
    event Action YesButtonPressed;

    /// <summary>
    /// A duplicate destroys only this component, not its GameObject, so its popup objects keep
    /// whatever active state they had.
    /// </summary>
    void Awake ()
    {
        if( m_Instance == null )
        {
            m_Instance = this;
            HideAllPopups();
        }
        else
        {
            Destroy( this );
        }
    }
	
    /// <summary>
    /// Hiding happens before the callback, so a callback that opens another popup leaves it
    /// visible; the reverse order would hide it again at once.
    /// </summary>
    void OnNoButtonPressed()
    {
        HideAllPopups();

        if( NoButtonPressed != null )
        {
            NoButtonPressed();
        }
    }

    void OnOKButtonPressed()
    {
        HideAllPopups();

        if( OKButtonPressed != null )
        {
            OKButtonPressed();
        }
    }

    void OnYesButtonPressed()
    {
        HideAllPopups();
        if( YesButtonPressed != null )
        {
            YesButtonPressed();
        }
    }

    /// <summary>
    /// Deactivates all ten popup roots and the collider; if one of these fields is unassigned the
    /// access throws and the roots after it stay active.
    /// </summary>
    void HideAllPopups ()
    {
        m_BoxCollider.enabled = false;
        m_ViewActionsPopupParent.SetActive( false );
        m_ActionsRemainingPopupParent.SetActive( false );
        m_CancelBuildingPopupParent.SetActive( false );
        m_PlayerLostBasePopupParent.SetActive( false );
        m_TrainingTooManyKnightsPopupParent.SetActive( false );
        m_AttackWithMoreKnightsPopupParent.SetActive( false );
        m_TimeToDefendPopupParent.SetActive( false );
        m_TimeToChooseActionsPopupParent.SetActive( false );
        m_TimeToAttackTargetPopupParent.SetActive( false );
        m_RoundSummaryPopupParent.SetActive( false );
    }

    /// <summary>
    /// OK popups clear the Yes and No callbacks, so a handler left over from an earlier Yes/No
    /// popup cannot fire from a stray press.
    /// </summary>
    void SetCallbacksOK( Action a_OKCallback )
    {
        SetCallbacks( null, null, a_OKCallback );
    }

    void SetCallbacksYesNo( Action a_YesCallback, Action a_NoCallback )
    {
        SetCallbacks( a_YesCallback, a_NoCallback, null );
    }

    /// <summary>
    /// Any callback may be null; the handlers check for null, so a popup shown without a callback
    /// simply closes when its button is pressed.
    /// </summary>
    void SetCallbacks( Action a_YesCallback, Action a_NoCallback, Action a_OKCallback )
    {
        NoButtonPressed = a_NoCallback;
        OKButtonPressed = a_OKCallback;
        YesButtonPressed = a_YesCallback;
    }

    /// <summary>
    /// The underscore methods do the work on the instance; none of them hides other popups first,
    /// so one already open stays active alongside the new one.
    /// </summary>
    public void _ShowViewActionsPopupParent( string a_Text, Action a_Callback )
    {
        SetCallbacksOK( a_Callback );
        m_BoxCollider.enabled = true;
        m_ViewActionsLabel.text = a_Text;
        m_ViewActionsPopupParent.SetActive( true );
    }

    public static void ShowViewActionsPopupParent( string a_Text, Action a_Callback )
    {
        if( m_Instance != null )
        {
            m_Instance._ShowViewActionsPopupParent( a_Text, a_Callback );
        }
    }

    /// <summary>
    /// Hides every popup and the collider, not only the view actions popup, and invokes no
    /// callback.
    /// </summary>
    public static void HideViewActionsPopupParent()
    {
        if( m_Instance != null )
        {
            m_Instance.HideAllPopups();
        }
    }

    public void _ShowActionsRemainingPopupParent( Action a_OKCallback )
    {
        SetCallbacksOK( a_OKCallback );
        m_BoxCollider.enabled = true;
        m_ActionsRemainingPopupParent.SetActive( true );
    }

    /// <summary>
    /// With the default null callback, pressing OK only closes the popup.
    /// </summary>
    public static void ShowActionsRemainingPopupParent( Action a_OKCallback = null )
    {
        if( m_Instance != null )
        {
            m_Instance._ShowActionsRemainingPopupParent( a_OKCallback );
        }
    }

    public void _ShowCancelBuildingPopupParent( string a_Text, Action a_YesCallback, Action a_NoCallback )
    {
        SetCallbacksYesNo( a_YesCallback, a_NoCallback );
        m_BoxCollider.enabled = true;
        m_CancelBuildingPopupParent.SetActive( true );
        m_CancelBuildingLabel.text = a_Text;
    }

    /// <summary>
    /// With no No callback given, choosing No only dismisses the popup, while Yes still runs
    /// a_YesCallback.
    /// </summary>
    public static void ShowCancelBuildingPopupParent( string a_Text, Action a_YesCallback, Action a_NoCallback = null )
    {
        if( m_Instance != null )
        {
            m_Instance._ShowCancelBuildingPopupParent( a_Text, a_YesCallback, a_NoCallback );
        }
    }

    public void _ShowPlayerLostBasePopupParent( Action a_Callback )
    {
        SetCallbacksOK( a_Callback );
        m_BoxCollider.enabled = true;
        m_PlayerLostBasePopupParent.SetActive( true );
    }

    public static void ShowPlayerLostBasePopupParent( Action a_Callback )
    {
        if( m_Instance != null )
        {
            m_Instance._ShowPlayerLostBasePopupParent( a_Callback );
        }
    }

    public void _ShowTrainingTooManyKnightsPopupParent( Action a_YesCallback, Action a_NoCallback )
    {
        SetCallbacksYesNo( a_YesCallback, a_NoCallback );
        m_BoxCollider.enabled = true;
        m_TrainingTooManyKnightsPopupParent.SetActive( true );
    }

    public static void ShowTrainingTooManyKnighstPopupParent( Action a_YesCallback, Action a_NoCallback )
    {
        if( m_Instance != null )
        {
            m_Instance._ShowTrainingTooManyKnightsPopupParent( a_YesCallback, a_NoCallback );
        }
    }

    void _ShowAttackWithMoreKnightsPopupParent( Action a_YesCallback, Action a_NoCallback )
    {
        SetCallbacksYesNo( a_YesCallback, a_NoCallback );
        m_BoxCollider.enabled = true;
        m_AttackWithMoreKnightsPopupParent.SetActive( true );
    }

    public static void ShowAttackWithMoreKnightsPopupParent( Action a_YesCallback, Action a_NoCallback = null )
    {
        if (m_Instance != null)
        {
            m_Instance._ShowAttackWithMoreKnightsPopupParent( a_YesCallback, a_NoCallback );
        }
    }

    void _ShowTimeToDefendPopupParent( Action a_OKCallback )
    {
        SetCallbacksOK( a_OKCallback );
        m_BoxCollider.enabled = true;
        m_TimeToDefendPopupParent.SetActive( true );
    }

    public static void ShowTimeToDefendPopupParent( Action a_OKCallback = null )
    {
        if( m_Instance != null )
        {
            m_Instance._ShowTimeToDefendPopupParent( a_OKCallback );
        } 
    }

    void _ShowTimeToChooseActionsPopupParent( Action a_OKCallback )
    {
        SetCallbacksOK( a_OKCallback );
        m_BoxCollider.enabled = true;
        m_TimeToChooseActionsPopupParent.SetActive( true );
    }

    public static void ShowTimeToChooseActionsPopupParent( Action a_OKCallback = null )
    {
        if( m_Instance != null )
        {
            m_Instance._ShowTimeToChooseActionsPopupParent( a_OKCallback );
        }
    }

    void _ShowTimeToAttackTargetPopupParent( Action a_OKCallback )
    {
        SetCallbacksOK( a_OKCallback );
        m_BoxCollider.enabled = true;
        m_TimeToAttackTargetPopupParent.SetActive( true );
    }

    public static void ShowTimeToAttackTargetPopupParent(  Action a_OKCallback = null )
    {
        if (m_Instance != null)
        {
            m_Instance._ShowTimeToAttackTargetPopupParent( a_OKCallback );
        }
    }

    /// <summary>
    /// The index resets to 0, so each showing starts on the first entry; the OK callback runs only
    /// when the popup is closed, after any paging.
    /// </summary>
    void _ShowRoundSummaryPopupParent( string[] a_PlayerDetails, Action a_OKCallback )
    {
        m_PlayerDetails = a_PlayerDetails;
        m_PlayerDetailsIndex = 0;
        SetCallbacksOK( a_OKCallback );
        m_BoxCollider.enabled = true;
        m_RoundSummaryPopupParent.SetActive( true );
        UpdateRoundSummaryDisplay();
    }

    public static void ShowRoundSummaryPopupParent( string[] a_PlayerDetails, Action a_OKCallback = null )
    {
        if( m_Instance != null )
        {
            m_Instance._ShowRoundSummaryPopupParent( a_PlayerDetails, a_OKCallback );
        }
    }

    /// <summary>
    /// The right button shows only when a later entry exists and the left only when an earlier one
    /// does; with 3 entries, index 0 shows right only, 1 shows both, 2 shows left only, and a
    /// single entry shows neither. At least one entry is required, since an empty array makes the
    /// label read throw.
    /// </summary>
    void UpdateRoundSummaryDisplay()
    {
        m_RoundSummaryRightButton.SetActive( m_PlayerDetailsIndex < m_PlayerDetails.Length - 1 );
        m_RoundSummaryLeftButton.SetActive( m_PlayerDetailsIndex > 0 );
        m_RoundSummaryBodyLabel.text = m_PlayerDetails[m_PlayerDetailsIndex];
    }

    /// <summary>
    /// The bounds checks repeat the button visibility rules, so a press that arrives while the
    /// button is hidden leaves the index unchanged.
    /// </summary>
    void OnRoundSummaryLeftButtonPressed()
    {
        if( m_PlayerDetailsIndex > 0 )
        {
            --m_PlayerDetailsIndex;
            UpdateRoundSummaryDisplay();
        }
    }

    void OnRoundSummaryRightButtonPressed()
    {
        if( m_PlayerDetailsIndex < m_PlayerDetails.Length - 1 )
        {
            ++m_PlayerDetailsIndex;
            UpdateRoundSummaryDisplay();
        }
    }
}
