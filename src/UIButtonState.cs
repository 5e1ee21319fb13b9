using UnityEngine;

/// <summary>
/// Tracks a button's state (normal, hovered or pressed) from its hover and press events.
/// </summary>
public class UIButtonState : MonoBehaviour
{
	public ButtonState m_State;
	private bool m_IsOver;
	
	private void OnHover(bool isOver)
	{
		m_IsOver = isOver;

		if(isOver)
		{
			m_State = ButtonState.OVER;
		}
		else if(m_State == ButtonState.OVER)
		{
			m_State = ButtonState.NORMAL;
		}
	}
	
	private void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			m_State = ButtonState.ACTIVE;
		}
		else if(m_IsOver)
		{
			m_State = ButtonState.OVER;
		}
		else
		{
			m_State = ButtonState.NORMAL;
		}
	}
}
