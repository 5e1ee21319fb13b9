// Replacement for NGUI 2.x's UIButton: a button whose collider is its enabled state, tinting its widget default or disabled.
using UnityEngine;

public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			return col != null && col.enabled;
		}
		set
		{
			Collider col = collider;
			if (col == null) return;

			if (col.enabled != value)
			{
				col.enabled = value;
				UpdateColor(value, false);
			}
		}
	}

	// NGUI fades to the colour over 0.15 s unless immediate; here it is set at once either way.
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		SetColor(shouldBeEnabled ? defaultColor : disabledColor);
	}
}
