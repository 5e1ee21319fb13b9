// Replacement for NGUI 2.x's UIButtonColor: remembers the default colour of the widget on its tween target.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;

	protected Color mColor = Color.white;
	protected bool mStarted = false;
	protected UIWidget mWidget;

	public Color defaultColor
	{
		get
		{
			if (!mStarted) Init();
			return mColor;
		}
		set
		{
			if (!mStarted) Init();
			mColor = value;
		}
	}

	protected void Init()
	{
		mStarted = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponentInChildren<UIWidget>();
		if (mWidget != null) mColor = mWidget.color;
	}

	protected void SetColor(Color c)
	{
		if (!mStarted) Init();
		if (mWidget != null) mWidget.color = c;
	}
}
