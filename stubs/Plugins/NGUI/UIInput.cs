// Replacement for NGUI 2.x's UIInput: holds the typed text and shows it on its label.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;

	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			mText = value;
			if (label != null) label.text = value;
		}
	}

	void Awake()
	{
		if (label == null) label = GetComponentInChildren<UILabel>();
	}
}
