/*
 * Holds the name, description and coin cost of each item type as a fixed set of shared instances,
 * and returns the one that matches a given type. Item selection rows read their labels from these
 * instances, and the screen manager builds its static chosen-items array from them.
 */
using UnityEngine;

/// <summary>
/// Stores item details for use at the item selection screen.
/// </summary>
public class ItemData
{

    public ItemType m_ItemType              = ItemType.None;
    public string   m_ItemName              = string.Empty;
    public string   m_ItemDescription       = string.Empty;
    public int      m_CoinCost              = 0;

    //Constructor
    public ItemData( ItemType itemType, string itemName, string itemDescription, int coinCost)
    {
        m_ItemType		  = itemType;
        m_ItemName        = itemName;
        m_ItemDescription = itemDescription;
        m_CoinCost        = coinCost;
    }

    // Static item details...
    private static ItemData HoneyPot    = new ItemData( ItemType.HoneyPot, "HONEY POT", "Slows units in an area.", 20 ); 
    private static ItemData FireWall    = new ItemData( ItemType.FireWall, "FIRE WALL", "Damages units in an area over time.", 50 ); 
    private static ItemData HailStorm   = new ItemData( ItemType.HailStorm, "HAIL STORM", "Instant damage to units in an area.", 100 ); 
    private static ItemData SuperBless  = new ItemData( ItemType.SuperBless, "SUPER BLESS", "Temporary damage boost for all towers.", 150 ); 
    private static ItemData SuperHaste  = new ItemData( ItemType.SuperHaste, "SUPER HASTE", "Temporary attack speed boost for all towers.", 150 ); 
    private static ItemData PotOfGold   = new ItemData( ItemType.PotOfGold, "POT OF GOLD", "Temporary double reward for all kills.", 150 ); 

    // Static access function to return the data for inidividual items...
    public static ItemData GetItemData( ItemType itemType )
    {
        // Each call returns the same shared instance for a type, so a change to its fields is seen
        // by every caller.
        switch ( itemType )
        {
            case ItemType.HoneyPot:     return HoneyPot;
            case ItemType.FireWall:     return FireWall;
            case ItemType.HailStorm:    return HailStorm;
            case ItemType.SuperBless:   return SuperBless;
            case ItemType.SuperHaste:   return SuperHaste;
            case ItemType.PotOfGold:    return PotOfGold;
        }

        // Any other type, including ItemType.None, logs a warning and falls back to the honey pot
        // entry instead of returning null.
        Debug.LogWarning( "Unknown item type [" + itemType + "]." );
        return HoneyPot;
    }
}
