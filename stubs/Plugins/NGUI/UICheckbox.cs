// Replacement for NGUI 2.x's UICheckbox: a tap toggles it (one checked per radio group); a real change notifies functionName on eventReceiver.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public UISprite checkSprite;
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public bool optionCanBeNone = false;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked = true;
	bool mStarted = false;

	public bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set
		{
			if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value);
		}
	}

	void Start()
	{
		mChecked = startsChecked;
		if (checkSprite != null) checkSprite.alpha = mChecked ? 1f : 0f;
		mStarted = true;
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
		}
		else if (mChecked != state)
		{
			if (radioButtonRoot != null && state)
			{
				UICheckbox[] cbs = radioButtonRoot.GetComponentsInChildren<UICheckbox>(true);

				foreach (UICheckbox cb in cbs)
				{
					if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
				}
			}

			mChecked = state;
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;

			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
