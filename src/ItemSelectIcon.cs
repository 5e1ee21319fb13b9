/*
 * Drives one chosen-item slot on the item select screen: it shows the icon of the ItemSelection
 * placed in it, plays a particle effect when an item is added or removed, and reports presses of
 * its button to the callback given in SetupCallback. The slot counts as empty while it holds no
 * ItemSelection. ResetIcon empties it and shrinks the icon to zero scale, and SelectItem restores
 * the scale captured by Initialise. The screen manager calls SetupCallback and Initialise in
 * Awake, and when a slot is removed it shifts the filled slots left through CopyValuesFrom and
 * ResetIcon.
 */
using System;
using UnityEngine;

public class ItemSelectIcon : MonoBehaviour
{
    // ==============================================================================================

    #region Variables

    public ItemSelection SelectedItem
    {
        get { return m_ItemSelection; }
        set { m_ItemSelection = value; }
    }
    public bool IsEmpty
    {
        get { return (SelectedItem == null); }
    }

    private ItemSelection   m_ItemSelection = null;
    
    private bool            m_Initialised   = false;

    // Inspector Values
    public UISprite m_ItemIcon = null;
    public UIButton m_SelectButton = null;
    public UILabel  m_CountLabel   = null;

    public TweenScale m_TweenScale = null;

    public ParticleSystem m_SelectedParticleSystem = null;
    public ParticleSystem m_DeselectedParticleSystem = null;

    private Vector3 m_InitialScale   = Vector3.zero;
   
    private int     m_Index          = -1;
    private Action<int> m_SelectedCallback = null;

    #endregion // Variables

    // ==============================================================================================

    #region Unity Functions

    public void SetupCallback( int a_Index, Action<int> a_SelectedCallback )
    {
        m_Index             = a_Index;
        m_SelectedCallback  = a_SelectedCallback;
    }

    #endregion // Unity Functions

    // ==============================================================================================

    #region Functions

    public void Initialise()
    {
        if (!m_Initialised)
        {
            // The scale must be read before ResetIcon sets it to zero, otherwise the stored scale
            // would be zero and selected icons would stay invisible.
            m_InitialScale = m_ItemIcon.transform.localScale;

            ResetIcon();

            m_Initialised = true;
        }
    }

    /// <summary>
    /// Passes this slot's index so that one handler can serve every slot; nothing happens if
    /// SetupCallback was never called.
    /// </summary>
    public void SelectedItemSlot()
    {
        if (m_SelectedCallback != null)
        {
            m_SelectedCallback.Invoke( m_Index );
        }
    }

    public void SelectItem( ItemSelection a_SelectedItem, float a_Duration = 0.75f )
    {
        // First Show the particle effect...
        ShowSelectedParticleEffect();

        // Store a reference to this item selection.
        m_ItemSelection = a_SelectedItem;
        m_ItemSelection.SetItemSelected();

        // And set the details on this icon.
        m_ItemIcon.spriteName       = m_ItemSelection.m_ItemIconSprite.spriteName;
        m_SelectButton.isEnabled    = true;

        // And make sure our scale is initialised ready for the first tweening, because when the icon is pressed once it is being set to 0 scale because of the tween.
        m_ItemIcon.transform.localScale = m_InitialScale;
    }

    public void DeselectItem()
    {
        // First Show the particle effect...
        ShowDeselectedParticleEffect();

        // This must come before ResetIcon, which clears m_ItemSelection; the row in the list gets
        // its circle and choose button back.
        m_ItemSelection.SetItemDeselected();

        m_SelectButton.isEnabled    = false;

        ResetIcon();
    }

    /// <summary>
    /// Takes over another slot's contents but keeps this slot's own captured scale. The caller
    /// resets the source afterwards, so the selection is then held by this slot only.
    /// </summary>
    public void CopyValuesFrom( ItemSelectIcon a_Other )
    {
        m_ItemIcon.spriteName       = a_Other.m_ItemIcon.spriteName;
        m_ItemIcon.transform.localScale = m_InitialScale;

        m_CountLabel.text = a_Other.m_CountLabel.text;

        m_ItemSelection = a_Other.m_ItemSelection;

        m_SelectButton.isEnabled    = a_Other.m_SelectButton.isEnabled;
    }


    public void ResetIcon()
    {
        if (m_TweenScale != null)
        {
            m_TweenScale.enabled = false;
        }

        m_ItemIcon.transform.localScale = Vector3.zero;
        m_CountLabel.text               = string.Empty;

        m_ItemSelection                 = null;

        m_SelectButton.isEnabled        = false;
    }

    public void ShowSelectedParticleEffect()
    {
        m_SelectedParticleSystem.Clear();
        m_SelectedParticleSystem.Play();
    }

    public void ShowDeselectedParticleEffect()
    {
        m_DeselectedParticleSystem.Clear();
        m_DeselectedParticleSystem.Play();
    }

    #endregion // Functions

    // ==============================================================================================
}
