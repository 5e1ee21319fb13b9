// Replacement for NGUI 2.x's TweenColor: tweens the colour of the widget on this object or its children.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget widget = GetComponentInChildren<UIWidget>();
		if (widget != null) widget.color = Color.Lerp(from, to, factor);
	}
}
