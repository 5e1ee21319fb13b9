// Replacement for NGUI 2.x's UILabel: holds the text and the layout settings; draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mLineWidth = 0;
	[SerializeField] bool mPassword = false;
	[SerializeField] int mCharacterSpacing = 0;
	[SerializeField] float mLineSpacing = 0f;

	public string text
	{
		get { return mText; }
		set { mText = value; }
	}

	public int lineWidth
	{
		get { return mLineWidth; }
		set { mLineWidth = value; }
	}

	public bool password
	{
		get { return mPassword; }
		set { mPassword = value; }
	}

	public int characterSpacing
	{
		get { return mCharacterSpacing; }
		set { mCharacterSpacing = value; }
	}

	public float lineSpacing
	{
		get { return mLineSpacing; }
		set { mLineSpacing = value; }
	}
}
