/*
 * Static access to colours set on one scene object: Awake stores the most recently awoken
 * instance, and both static properties return null until an instance exists. PlayerColours maps
 * each colour type to one of its three fields.
 */
using UnityEngine;

public class AsyncPlayerColours : MonoBehaviour
{
    private static AsyncPlayerColours m_Instance;

    public PlayerColours[] m_PlayerColours;
    public PlayerColours m_LizardColours;

    void Awake()
    {
        m_Instance = this;
    }

    public static PlayerColours[] PlayerColours
    {
        get
        {
            if( m_Instance != null )
                return m_Instance.m_PlayerColours;
            return null;
        }
    }

    public static PlayerColours LizardColours
    {
        get
        {
            if( m_Instance != null )
                return m_Instance.m_LizardColours;
            return null;
        }
    }
}

[System.Serializable]
public class PlayerColours
{
    public Color m_TextColor = Color.white;
    public Color m_RegionGlowColor = Color.white;
    public Color m_RegionCircleColor = Color.white;

    public Color GetColor( PlayerColourType a_ColourType )
    {
        switch( a_ColourType )
        {
            case PlayerColourType.Text:         return m_TextColor;
            case PlayerColourType.RegionGlow:   return m_RegionGlowColor;
            case PlayerColourType.RegionCircle: return m_RegionCircleColor;
        }

        // Any other enum value is logged and falls back to white rather than throwing.
        Debug.Log( "Unknown colour type [" + a_ColourType + "]." );
        return Color.white;
    }
}
