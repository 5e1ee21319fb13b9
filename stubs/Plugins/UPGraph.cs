// Stand-in for the UPGraph social plugin: a profile picture is a blank texture, ready at once.
using UnityEngine;

public class UPGraph
{
	public static UPGraph instance = new UPGraph();

	public TextureLoader LoadProfilePicture(string a_UserId)
	{
		TextureLoader loader = new TextureLoader();
		loader.texture = new Texture2D(50, 50);
		loader.texture.name = a_UserId;
		return loader;
	}
}

public class TextureLoader
{
	public YieldInstruction complete = new WaitForEndOfFrame();
	public Texture2D texture;
}
