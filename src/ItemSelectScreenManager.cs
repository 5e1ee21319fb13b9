using System.Collections.Generic;
using UnityEngine;

public class ItemSelectScreenManager : MonoBehaviour
{

    // ==============================================================================================

    #region Variables

    //Static Variables
    public static ItemData[] Items      = null;
    
    //Inspector Variables
    public GameObject       m_TowerSelectParent     = null;
    public ItemSelection    m_ItemSelectionPrefab   = null;
    public UIGrid           m_ScrollingGrid         = null;

    public BaseItem[] m_ItemsToShow = null;

    public GameObject m_WallDescriptionItem = null;
    
    public ItemSelectIcon[] m_ChosenItemIcons = null;

    //Private variables
    private List<ItemSelection> m_ItemSelections = new List<ItemSelection>(); 

    #endregion // Variables

    // ==============================================================================================

    #region Timing Variables

    public float m_ItemSelectionDuration     = 2.0f;
    public float m_ItemDeselectionDuration   = 1.0f;
    public float m_ItemSelectionChangeDuration = 1.0f;


    #endregion // Variables

    // ==============================================================================================

    #region Unity Functions

    void Awake()
    {
        // First activate the walls icon, so that it appears.
        m_WallDescriptionItem.SetActive( true );

        // Rename it so that the order of the children match (they all start with a number now).
        m_WallDescriptionItem.name = "00_" + m_WallDescriptionItem.name;

        // Parent it to the scrolling grid so that it appears in the UI.
        m_WallDescriptionItem.transform.parent = m_ScrollingGrid.transform;

        // Create an item selection for each of the items that we are currently showing.
        foreach (BaseItem selection in m_ItemsToShow)
        {
            ItemSelection newSelection = GetItemSelectionInstance();
            m_ItemSelections.Add( newSelection );
            
            newSelection.SetupItemSelection( selection );
        }

        // Now setup and initialise the chosen item icons...
        for ( int i = 0; i < m_ChosenItemIcons.Length; i++ )
        {
            m_ChosenItemIcons[ i ].SetupCallback( i, ItemDeselected );
            m_ChosenItemIcons[ i ].Initialise();
        }
    }

    #endregion // Unity Functions

    // ==============================================================================================

    #region Item Selection Instantiation

    //Create an instance of our prefab item selection
    private ItemSelection GetItemSelectionInstance()
    {
        GameObject selectionObject  = Instantiate( m_ItemSelectionPrefab.gameObject ) as GameObject;
        selectionObject.transform.parent    = m_ScrollingGrid.transform;
        selectionObject.transform.localScale = Vector3.one;
        
        ItemSelection itemScreen = selectionObject.GetComponent<ItemSelection>();
        itemScreen.m_Manager = this;

        return itemScreen;
    }


    #endregion //Item Selection Instantiation

    // ==============================================================================================

    #region Item Selection Functions

    public void ItemSelected( ItemSelection item )
    {
        // Find the first free slot in our list...
        for ( int i = 0; i < m_ChosenItemIcons.Length; i++ )
        {
            // If this item is empty, choose it...
            if (m_ChosenItemIcons[i].IsEmpty)
            {
                ItemSelected( item, i );
                return;
            }
        }

        // If we haven't return yet, there are no free indexes.
        Debug.LogWarning( "No free item selections remaining!" );
    }


    public void ItemSelected( ItemSelection a_ItemSelection, int a_ChosenIndex )
    {
        m_ChosenItemIcons[ a_ChosenIndex ].SelectItem( a_ItemSelection, 0.75f );
    }

    private void ItemDeselected( int chosenIndex )
    {
        // If there is an item here, deselect it...
        if (!m_ChosenItemIcons[chosenIndex].IsEmpty)
        {
            // Tell the item it was deselected...
            m_ChosenItemIcons[chosenIndex].DeselectItem();
            
            // Then now...
            // For every item to the right of the one that was selected, tween it to the left...
            for ( int i = chosenIndex + 1; i < m_ChosenItemIcons.Length; i++ )
            {
                if (!m_ChosenItemIcons[i].IsEmpty)
                {
                    m_ChosenItemIcons[i - 1].CopyValuesFrom( m_ChosenItemIcons[i] );
                    m_ChosenItemIcons[i].ResetIcon();
                }
                else
                {
                    break;
                }
            }
        }
        else
        {
            Debug.Log( "The item at index [" + chosenIndex + "] is already empty! The button should have been disabled..." );
        }
    }

    #endregion // Item Selection Functions

    // ==============================================================================================

    #region Button Functions

    private void BackOnClick()
    {
        m_TowerSelectParent.SetActive( true );

        gameObject.SetActive( false );
    }

    /// <summary>
    /// When the user presses the 'next' button after choosing items...
    /// </summary>
    private void NextOnClick()
    {
        // Find out what items were chosen...
        List<ItemData> items = new List<ItemData>();
        string chosenString = string.Empty;

        for ( int i = 0; i < m_ChosenItemIcons.Length; i++ )
        {
            ItemSelectIcon icon = m_ChosenItemIcons[i];
            
            if (!icon.IsEmpty)
            {
                items.Add( icon.SelectedItem.ItemDetails );
                chosenString += icon.SelectedItem.ItemDetails.m_ItemName + ", ";
            }
        }

        // Store the items in the static array...
        Items = items.ToArray();

        // Now log the play page view and event to google analytics, using the analytics name and level chosen.
        if (Google.analytics != null)
        {
            Debug.LogWarning( "!!123!! Hitting google analytics! Level Start for Scene [" + LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad + "]." + ( LevelSelectScreenManager.m_IsLevelHard ? " Hard" : " Easy" ) );

            Google.analytics.logPageView( "/SiegecraftTD v1.0.3 SP " + LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad + ( LevelSelectScreenManager.m_IsLevelHard ? " Hard" : " Easy" ) );
            Google.analytics.logEvent( "/SiegecraftTD v1.0.3", "Game", "Click", "SP Play Level " + LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad, LevelSelectScreenManager.m_LevelToLoad.m_LevelID );
        }
        
        Debug.Log( "You have pressed next! Selected items = [" + chosenString + "], going to load level [" + LevelSelectScreenManager.m_LevelToLoad.LevelName + "] in scene [" + LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad + "]..." );

        LoadingScreen.ShowGenericLoadingScreen();

        JALVIBEXApplication.LoadLevelThroughBlankDelayed( LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad, 1.0f, AboutToLoadIntoBlank );
    }

    private void AboutToLoadIntoBlank()
    {
        if ( scrAudioSequencer.Instance != null )
        {
            // And then loading into the blank scene and then immedietly back out into the new level...
            scrAudioSequencer.Instance.PlayLevelMusic();
        }
    }

    #endregion // BUtton Functions

    // ==============================================================================================

    #region Loading Saved Game

    public void PopulateSelectedItemsFromSaveGame( SiegecraftTDGameSave a_SavedGame )
    {
        // Create a new List for the items...
        List<ItemData> itemList = new List<ItemData>();

        // Now go through all the saved selected items and add them to the list...
        for ( int i = 0; i < a_SavedGame.m_SelectedItemsForLevel.Length; i++ )
        {
            ItemType itemType = a_SavedGame.m_SelectedItemsForLevel[i];

            ItemData item = ItemData.GetItemData( itemType );
            
            if (item != null)
            {
                itemList.Add( item );
            }
        }

        // Vomplete with a certaiN number of items...
        Debug.Log( "Loaded up [" + itemList.Count + "] items from saved game!" );

        // Now store the list in our static items...
        Items = itemList.ToArray();
    }

    #endregion // Loading Saved Game

    // ==============================================================================================
}
