/*
 * Drives one row of the item list: it fills its labels and icon from the ItemData of the BaseItem
 * it is given, shows a locked state, and asks the screen manager to put the item into a chosen
 * slot. The manager sets m_Manager and calls SetupItemSelection once after instantiating the row.
 * The chosen slot then calls SetItemSelected and SetItemDeselected as the item enters and leaves
 * it. Only one of the choose and cancel buttons is visible at a time.
 */
using UnityEngine;

public class ItemSelection : MonoBehaviour
{
    // ==============================================================================================

    #region Variables

    // Non-Inspector
    private BaseItem        m_BaseItem              = null;

    // Inspector
    public ItemSelectScreenManager m_Manager = null;
    public UILabel      m_ItemNameLabel         = null;
    public UILabel      m_ItemDescriptionLabel  = null;
    public UILabel      m_CoinCostLabel         = null;

    public UILabel      m_CoinsLabel            = null;

    public GameObject   m_ItemLockedSpriteParent= null;
    public UIButton     m_ItemPurchaseButton    = null;
    public UISprite     m_ItemIconSprite        = null; 
    public UIButton     m_ItemSelectionCircle   = null;

    public UIButton     m_ChooseButton          = null;
    public UIButton     m_CancelButton          = null;

    #region Properties

    public BaseItem Item
    {
        get { return m_BaseItem; }
    }
    public ItemData ItemDetails
    {
        get
        {
            // Looks the details up by the item's type on every read, so with no BaseItem set it
            // yields null, and an unknown type yields the honey pot entry.
            return ( Item != null ? ItemData.GetItemData( Item.m_ItemType ) : null );
        }
    }

    private bool IsLocked
    {
        get
        {
            // The result depends only on whether the build defines CHEATS_ENABLED; without that
            // define every item reports as locked.
            if ( jalvibexBuildHelper.HasDefine( "CHEATS_ENABLED" ) )
            {
                return false;
            }

            return true;
        }
    }

    #endregion // Properties

    #endregion // Variables

    // ==============================================================================================

    #region Unity Functions

    private void Awake()
    {
        ShowChooseCancelButton( true );
    }

    #endregion Unity Functions

    // ==============================================================================================

    #region Setup Functions

    /// <summary>
    /// Sets up the ItemSelection for a specific BaseItem selection, so that it has all the correct data.
    /// </summary>
    /// <param name="a_BaseItem"></param>
    public void SetupItemSelection( BaseItem a_BaseItem )
    {
        m_BaseItem = a_BaseItem;

        // Must follow the assignment above, because the overload reads ItemDetails, which is null
        // until m_BaseItem is set.
        SetupItemSelection();
    }

    private void SetupItemSelection()
    {
        m_ItemNameLabel.text        = ItemDetails.m_ItemName;
        m_ItemDescriptionLabel.text = ItemDetails.m_ItemDescription;
        m_CoinCostLabel.text        = ItemDetails.m_CoinCost.ToString();
        m_ItemIconSprite.spriteName = this.m_BaseItem.m_Icon.name;

        Refresh();
    }

    #endregion // Setup Functions

    // ==============================================================================================

    #region User Functions

    private void ItemSelected()
    {
        // A locked row does nothing on press. An unlocked one hands itself to the manager, which
        // places it in the first empty slot, or only logs a warning when every slot is full.
        if (!IsLocked)
        {
            // Tell our manager to add this icon to the current list of selected icons.
            m_Manager.ItemSelected( this );

            ShowChooseCancelButton( false );
        }
    }

    private void PurchaseItem()
    {
        Debug.Log( "You are now trying to purchase the item [" + ItemDetails.m_ItemName + "] for a cost of [" + ItemDetails.m_CoinCost + "]..." );
    }

    #endregion // USer Functions

    // ==============================================================================================

    #region Enable/Disable Functions

    public void SetItemSelected()
    {
        m_ItemSelectionCircle.UpdateColor( false, false );

        // Disabling the collider stops the circle from taking presses while the item sits in a
        // slot, so the same row cannot be placed twice.
        m_ItemSelectionCircle.collider.enabled = false;

        ShowChooseCancelButton( false );
    }

    public void SetItemDeselected()
    {
        m_ItemSelectionCircle.UpdateColor( true, false );

        m_ItemSelectionCircle.collider.enabled = true;

        ShowChooseCancelButton( true );
    }

    #endregion // Enable/Disable Functions

    // ==============================================================================================

    #region Miscellaneous Functions
    
    /// <summary>
    /// Refreshes the locked sprite values.
    /// </summary>
    public void Refresh()
    {
        // While locked, the locked sprite shows and both the circle and the choose button are
        // disabled; the unlocked branch hides the sprite and re-enables the circle.
        if (IsLocked)
        {
            m_ItemLockedSpriteParent.SetActive( true );
            m_ItemSelectionCircle.isEnabled = false;

            m_ItemSelectionCircle.UpdateColor( false, true );
            
            m_ChooseButton.isEnabled        = false;
        }
        else
        {
            m_ItemLockedSpriteParent.SetActive( false );
            m_ItemSelectionCircle.isEnabled = true;
            
            m_ItemSelectionCircle.UpdateColor( true, true );
        }
    }

    #endregion Miscellaneous Functions

    // ==============================================================================================

    #region Private Functions

    private void ShowChooseCancelButton( bool a_ShowChoose )
    {
        m_ChooseButton.gameObject.SetActive( a_ShowChoose );
        m_CancelButton.gameObject.SetActive( !a_ShowChoose );
    }

    #endregion // Private Functions

    // ==============================================================================================
}
