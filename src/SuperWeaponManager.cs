using System;
using UnityEngine;

/// <summary>
/// A class holding data and managing the super weapon HUD.
/// </summary>
public class SuperWeaponManager : MonoBehaviour
{
    /// <summary>
    /// Accessed via the object manager usually (refer to Instance).
    /// </summary>
    public static SuperWeaponManager                superWeaponManager;

    #region Super Weapon Progression

    /// <summary>
    /// How much progress was gained from killing a unit.
    /// </summary>
    public float                                    m_ProgressGainedFromUnitKilled              = 1.00f;
    /// <summary>
    /// How much progress was gained when the player loses a life (i.e. a unit has scored).
    /// </summary>
    public float                                    m_ProgressGainedFromLifeLost                = 7.00f;
    /// <summary>
    /// How much progress is required to be able to use the super weapon.
    /// </summary>
    public float                                    m_ProgressRequired                          = 100.00f;

    /// <summary>
    /// Gets the current progress of the super weapon.
    /// </summary>
    public float CurrentProgress
    {
        get {
            return m_CurrentProgress;
        }
    }

    /// <summary>
    /// Returns the percentage of the current progress made - a number in the range of 0 through 1.
    /// </summary>
    public float CurrentPercentage
    {
        get {
            if ( m_ProgressRequired != 0 )
            {
                return m_CurrentProgress / m_ProgressRequired;
            }
            return 0.0f;
        }
    }

    /// <summary>
    /// Gets the current progress of the super weapon.
    /// </summary>
    public static float GetCurrentProgress()
    {
        if ( superWeaponManager != null )
        {
            return superWeaponManager.CurrentProgress;
        }
        return -1.0f;
    }

    /// <summary>
    /// Sets the current progress of the super weapon.
    /// </summary>
    public static void SetCurrentProgress( float a_Progress )
    {
        if ( superWeaponManager != null )
        {
            superWeaponManager.m_CurrentProgress    = a_Progress;
            superWeaponManager.AddProgress(0.0f);
        }
    }

    private float                                   m_CurrentProgress           = 0.0f;
    #endregion

    #region Super Weapon HUD Variables

    /// <summary>
    /// The progress bar slider.
    /// </summary>
    public UISlider                                 m_ProgressSlider;
    /// <summary>
    /// The button colors to disable when the ability isn't available.
    /// </summary>
    public UIButtonColor[]                          m_ButtonColors;
    #endregion

    #region SuperWeaponActivatedEvent
    /// <summary>
    /// Called when the user has uses the super weapon. Good for tracking of when exactly the user has used the super weapon.
    /// </summary>
    public static event Action                      SuperWeaponActivated;

    private bool m_WeaponHasBeenUsed                = false;

    public static bool HasWeaponBeenUsed
    {
        get
        {
            return superWeaponManager != null ? superWeaponManager.m_WeaponHasBeenUsed : false;
        }
        set
        {
            if ( superWeaponManager != null )
            {
                superWeaponManager.m_WeaponHasBeenUsed = value;
            }
        }
    }

    private static void SuperWeaponActivatedEvent()
    {
        if ( SuperWeaponActivated != null )
        {
            SuperWeaponActivated();
        }
    }
    #endregion

    /// <summary>
    /// Initializes the super weapon manager instance.
    /// </summary>
    void Awake()
    {
        superWeaponManager          = this;

        // Subscribe to the unit died event, so when a unit dies, we can get super weapon power
        Unit.onDeadE                += OnUnitKilled;
        // Subscribe to the unit scored event, so when a unit scores, we can get super weapon power
        UnitCreep.onScoreE          += OnUnitScored;

        // Set the slider initial value
        m_ProgressSlider.sliderValue= CurrentPercentage;
        DisableButton();
    }

    /// <summary>
    /// Unsubscribes from the unit events.
    /// </summary>
    void OnDestroy()
    {
        // Unsubscribe from the unit died event
        Unit.onDeadE                -= OnUnitKilled;
        // Unsubscribe from the unit scored event
        UnitCreep.onScoreE          -= OnUnitScored;
    }

    /// <summary>
    /// Increases the super weapon progress when a unit dies.
    /// </summary>
    /// <param name="unitCreep">Unit creep.</param>
    private void OnUnitKilled( UnitCreep unitCreep )
    {
        AddProgress( m_ProgressGainedFromUnitKilled );
    }

    /// <summary>
    /// Increases the super weapon progress when a unit scores.
    /// </summary>
    /// <param name="unitCreep">Unit creep.</param>
    private void OnUnitScored( UnitCreep unitCreep )
    {
        AddProgress( m_ProgressGainedFromLifeLost );
    }

    /// <summary>
    /// Adds the specified progress to the manager (and updates UI slider + button colors)
    /// </summary>
    /// <param name="progress">Progress to add to the manager.</param>
    private void AddProgress( float progress )
    {
        m_CurrentProgress           += progress;
        m_CurrentProgress           = Mathf.Min( m_CurrentProgress, m_ProgressRequired );

        m_ProgressSlider.sliderValue= CurrentPercentage;

        if ( IsReadyToUse() )
        {
            EnableButton();
        }
    }

    /// <summary>
    /// Returns if the progress is at the required amount to use the super weapon or not.
    /// </summary>
    /// <returns><c>true</c>, if the super weapon is ready for usage, <c>false</c> otherwise.</returns>
    public bool IsReadyToUse()
    {
        return m_CurrentProgress >= m_ProgressRequired;
    }

    /// <summary>
    /// Called when the player activates the super weapon after they are done deploying their towers. Expects that progress is ready.
    /// </summary>
    public void ActivateSuperWeapon()
    {
        if ( IsReadyToUse() )
        {
            m_WeaponHasBeenUsed     = true;

            // Disable the button and pop up some damage
            DisableButton();

            // Find all units in the world and blast them with max damage!
            UnitCreep[] units       = FindObjectsOfType( typeof( UnitCreep ) ) as UnitCreep[];
            if ( units != null && units.Length > 0 )
            {
                for( int i = 0; i < units.Length; i++ )
                {
                    // Apply the maximum float damage which should blast the unit anywhere
                    units[ i ].ApplyDamage( float.MaxValue, 0 );
                }
            }

            Debug.Log( "BLAM! Just hit [" + units.Length + "] for MAX DAMAGE! They r ded!" );

            // Set the progress to 0
            SetCurrentProgress( 0.0f );
            DisableButton();

            // Invoke the activated event
            SuperWeaponActivatedEvent();
        }
    }

    /// <summary>
    /// Enables the button colors.
    /// </summary>
    public void EnableButton()
    {
        foreach ( var btn in m_ButtonColors )
        {
            btn.enabled             = true;
        }
    }

    /// <summary>
    /// Disables the button colors.
    /// </summary>
    public void DisableButton()
    {
        foreach ( var btn in m_ButtonColors )
        {
            btn.enabled             = false;
        }
    }
}
