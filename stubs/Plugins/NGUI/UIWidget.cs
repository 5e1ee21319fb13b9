// Replacement for NGUI 2.x's UIWidget: holds a widget's colour (alpha is its colour's a), depth and texture; draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected Texture mTexture;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public virtual Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	// Without atlas data there is no pixel size to snap to.
	public virtual void MakePixelPerfect() {}
}
