// Replacement for NGUI 2.x's UISprite: holds the sprite name and the atlas texture and UV rectangle it is cut from.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";
	[SerializeField] Rect mOuterUV = new Rect(0f, 0f, 1f, 1f);

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	// The atlas texture: a 1x1 placeholder unless the scene sets one.
	public override Texture mainTexture
	{
		get
		{
			if (mTexture == null) mTexture = new Texture2D(1, 1);
			return mTexture;
		}
		set { mTexture = value; }
	}

	public Rect outerUV
	{
		get { return mOuterUV; }
		set { mOuterUV = value; }
	}
}
