// Stand-in for the UPGraph social plugin (UPGraph, TextureLoader): no social graph here, so a profile picture loads at once as a blank placeholder.
using UnityEngine;

public class UPGraph
{
	public static readonly UPGraph instance = new UPGraph();

	public TextureLoader LoadProfilePicture(string a_UserId)
	{
		TextureLoader loader = new TextureLoader();
		loader.texture = new Texture2D(50, 50);
		return loader;
	}
}

public class TextureLoader
{
	// What a caller yields on until the picture is in (null: it already is).
	public Coroutine complete;
	public Texture2D texture;
}
