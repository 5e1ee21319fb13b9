/*
 * Puts a Game Center player's profile photo onto a UI texture, skipping this on the low quality
 * level. The texture can be destroyed before the row goes away.
 */
using UnityEngine;

public class GameCenterSinglePlayerPhoto : MonoBehaviour 
{		
	public UITexture m_UITexture;
		
	public void SetTextureImage(GameCenterPlayer a_Player)
	{
		if (JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Low)
		{
			Debug.Log("Not setting your friends texture image because you are on low quality settings!");
			return;
		}
		
		if (a_Player != null)
		{
			bool hasProfilePhoto 		= a_Player.hasProfilePhoto;
			string profilePhotoPath 	= a_Player.profilePhotoPath;
			Texture2D profilePhoto		= a_Player.profilePhoto;
			
			Debug.Log("Player [" + a_Player.alias + "] hasProfile = [" + hasProfilePhoto + "], path = [" + profilePhotoPath + "], texture = [" + profilePhoto + "].");
			// The photo is assigned whatever hasProfilePhoto says; the flag and path are only
			// logged.
			m_UITexture.mainTexture = profilePhoto;
		}
		else
		{
			Debug.LogWarning("Cannot set texture image for player [" + a_Player + "] as they are null");
		}
	}
	
	public void AboutToBeDestroyed()
	{
		if (m_UITexture != null && m_UITexture.mainTexture != null)
		{
			// Textures are not freed with their GameObject. Calling this before destroying the row
			// destroys the texture object itself, since assets are allowed.
			DestroyImmediate(m_UITexture.mainTexture, true);
		}
	}
}
