/*
 * Greys out a build button by turning off its collider and multiplying the icon and background
 * colours by m_DisabledColor, and brings back the colours saved in Awake to enable it. ShowGlow
 * and HideGlow swap the image button's target sprite between its pressed and normal sprites.
 */
using UnityEngine;

public class ButtonTowerTemplate : MonoBehaviour
{
    public UISlicedSprite m_Icon;
    public UISprite m_Background;
    public UILabel m_Label;
    public UIImageButton m_ImageButton;    
    public Color m_DisabledColor = Color.grey;

    private Color m_OriginalBackgroundColor;
    private Color m_OriginalIconColor;

    private UnitTower m_MatchingUnitTower;
    public UnitTower MatchingUnitTower
    {
        get { return m_MatchingUnitTower; }
        set { m_MatchingUnitTower = value; }
    }

    private void Awake()
    {
        m_OriginalIconColor = m_Icon.color;
        m_OriginalBackgroundColor = m_Background.color;

        m_ImageButton.enabled = false;
    }

    public void EnableButton()
    {
        collider.enabled = true;
        m_Icon.color = m_OriginalIconColor;
        m_Background.color = m_OriginalBackgroundColor;
    }

    public void DisableButton()
    {
        collider.enabled = false;
        // Each call multiplies the saved original colour, not the current one, so repeated calls
        // do not keep darkening the button. With the default grey, a white icon becomes (0.5, 0.5,
        // 0.5, 1).
        m_Icon.color = m_OriginalIconColor * m_DisabledColor;
        m_Background.color = m_OriginalBackgroundColor * m_DisabledColor;
    }

    public void ShowGlow()
    {
        m_ImageButton.target.spriteName = m_ImageButton.pressedSprite;
    }

    public void HideGlow()
    {
        m_ImageButton.target.spriteName = m_ImageButton.normalSprite;
    }
}
