/*
 * Draws a small row of friend profile photos under a level node. Each call destroys the photos
 * made by the previous call, then places photo prefabs for friends who have a profile photo,
 * skipping them all at Low quality. A row holds at most two photos. The static
 * m_CurrentNumFriendsInLevelSelect is shared by every node and caps the total at five, and callers
 * reset it before a new pass.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelSelectionPerfectIcons : MonoBehaviour 
{
	public GameObject m_EasyPerfectParent;
	public GameObject m_EasyImperfectParent;
	public GameObject m_HardPerfectParent;
	public GameObject m_HardImperfectParent;
	
	public GameObject m_LevelNameParent;
	public UILabel m_LevelNameLabel;
	
	public GameCenterSinglePlayerPhoto m_GCPhotoPrefab;
	
	Vector3 m_LocalPositionOffset = new Vector3(150.0f, 0.0f, 0.0f);
	Vector3 m_LocalPhotoScale = new Vector3(100.0f, 100.0f, 1.0f);
	Vector3 m_LocalPositionOffsetPerPhoto = new Vector3(110.0f, 0.0f, 0.0f);
	
	List<GameCenterSinglePlayerPhoto> m_GCPhotos = new List<GameCenterSinglePlayerPhoto>();
	
	public static int m_CurrentNumFriendsInLevelSelect = 0;
	
	public void ShowFriendsOnThisLevel(List<GameCenterPlayer> a_FriendsOnThisLevel)
	{
		for (int i=0; i < m_GCPhotos.Count; i++)
		{
			m_GCPhotos[i].AboutToBeDestroyed();
			GameObject.Destroy(m_GCPhotos[i].gameObject);
		}
		// Clearing the list stops destroyed photos from being destroyed again on the next call.
		m_GCPhotos.Clear(); //make sure to clear them here too!
		
		int numPhotosForThisLevel = 0;
		if (a_FriendsOnThisLevel.Count > 0)
		{
			// Centers the row below the node. For n friends the width is n*110-10, then it is
			// shifted by half that and by 105, at y -290. Example: two friends give -105+105 = 0,
			// and one friend gives 55. The count includes friends who will get no photo.
			m_LocalPositionOffset = new Vector3(((a_FriendsOnThisLevel.Count * 110 - 10) * -0.5f) + 105, -290, 0.0f);
			
			for (int i=0; i < a_FriendsOnThisLevel.Count; i++)
			{
				if (m_CurrentNumFriendsInLevelSelect >= 5)
					break;
				
				if (JALVIBEXQuality.CurrentQualityLevel != JALVIBEXQualityLevel.Low &&
				    a_FriendsOnThisLevel[i].hasProfilePhoto == true)
				{
					GameCenterSinglePlayerPhoto photo = InstantiateGCPhoto();
					photo.SetTextureImage(a_FriendsOnThisLevel[i]);
					
					photo.transform.localPosition = photo.transform.localPosition + (m_LocalPositionOffsetPerPhoto * numPhotosForThisLevel);
					// Each later photo gets one lower depth than the one before.
					photo.m_UITexture.depth = -numPhotosForThisLevel;
					numPhotosForThisLevel++;
					m_CurrentNumFriendsInLevelSelect++;
				}
				// Friends skipped for having no photo, or because quality is Low, do not use one
				// of the two slots.
				if (numPhotosForThisLevel >= 2)
					break;
			}
		}
	}
	
	/// <summary>
	/// Places the copy under this object with the current offset, scale and rotation. Recording it
	/// in m_GCPhotos lets the next refresh destroy it.
	/// </summary>
	GameCenterSinglePlayerPhoto InstantiateGCPhoto()
	{
		GameObject newPhoto = GameObject.Instantiate(m_GCPhotoPrefab.gameObject) as GameObject;
		newPhoto.transform.parent = transform;
		newPhoto.transform.localPosition = m_LocalPositionOffset;
		newPhoto.transform.localScale = m_LocalPhotoScale;
		newPhoto.transform.localRotation = Quaternion.identity;
		
		GameCenterSinglePlayerPhoto photo = newPhoto.GetComponent<GameCenterSinglePlayerPhoto>();
		m_GCPhotos.Add(photo);
		
		return photo;
	}
}
