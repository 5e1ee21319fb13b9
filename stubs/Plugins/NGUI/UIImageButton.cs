// Replacement for NGUI 2.x's UIImageButton: while enabled, swaps its target sprite to the hover/pressed/normal sprite.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	bool mIsOver = false;

	void OnHover(bool isOver)
	{
		mIsOver = isOver;
		if (enabled && target != null)
		{
			target.spriteName = isOver ? hoverSprite : normalSprite;
		}
	}

	void OnPress(bool pressed)
	{
		if (enabled && target != null)
		{
			target.spriteName = pressed ? pressedSprite : (mIsOver ? hoverSprite : normalSprite);
		}
	}
}
