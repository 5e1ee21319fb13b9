// Replacement for NGUI 2.x's TweenAlpha: tweens the alpha of the UIPanel on this object, else of the widget on it or its children.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		float a = Mathf.Lerp(from, to, factor);
		UIPanel panel = GetComponent<UIPanel>();

		if (panel != null)
		{
			panel.alpha = a;
		}
		else
		{
			UIWidget widget = GetComponentInChildren<UIWidget>();
			if (widget != null) widget.alpha = a;
		}
	}
}
