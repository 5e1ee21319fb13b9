/*
 * Keeps the wall build button in step with what the player can afford. On every
 * GameControl.onResourceE event it compares the current resources with the wall tower's base
 * costs, then enables or disables the button, tinting only the icon. Awake adds the subscription
 * and OnDestroy removes it, so the static event never keeps a destroyed listener.
 */
using UnityEngine;

public class ButtonWallTemplate : MonoBehaviour 
{
	public UISlicedSprite m_Icon;
	public UISlicedSprite m_Background;
	public UILabel m_Label;
	public UIImageButton m_ImageButton;
		
	public Color m_DisabledColor = Color.grey;
	
	private Color m_OriginalIconColor;
	
	private void Awake()
	{
		GameControl.onResourceE += OnResourceChanged;
		
		m_OriginalIconColor = m_Icon.color;
		
		m_ImageButton.enabled = false;
	}
	
	private void OnDestroy()
	{
		GameControl.onResourceE -= OnResourceChanged;
	}
	
	private void OnResourceChanged()
	{
		int[] currentResources = GameControl.GetAllResourceVal();
		
		bool buttonShouldBeEnabled = true;
		
		UnitTower wallTower = BuildManager.buildManager.wallTower;
		
		if (wallTower != null) {
			// Only indices present in both arrays are compared. Resources [50, 10] against costs
			// [40, 20, 5] fail at index 1 because 10 < 20, and the third cost is never checked.
			int commonLengthResources = Mathf.Min(currentResources.Length, wallTower.GetBaseStat().costs.Length);
			for (int i = 0; i < commonLengthResources; i++)
			{
				if (currentResources[i] < wallTower.GetBaseStat().costs[i])
				{
					buttonShouldBeEnabled = false;
					break;
				}
			}
		}
		else
		{
			// With no wall tower assigned there is nothing to afford, so the button stays
			// disabled.
			buttonShouldBeEnabled = false;
		}
		
		if (buttonShouldBeEnabled)
		{
			EnableButton();
		}
		else
		{
			DisableButton();
		}
	}
    
    public void EnableButton()
    {
        collider.enabled = true;
        m_Icon.color = m_OriginalIconColor;
    }
    
    public void DisableButton()
    {
        collider.enabled = false;
        m_Icon.color = m_OriginalIconColor * m_DisabledColor;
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
