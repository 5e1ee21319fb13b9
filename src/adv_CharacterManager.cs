using UnityEngine;

/// <summary>
/// Holds the characters' data (names, portraits) for the dialogues. One persistent instance,
/// made in the pre-main-menu scene.
/// </summary>
[AddComponentMenu("Adventure Framework/Managers/Character Manager")]
public class adv_CharacterManager : MonoBehaviour
{
	public static adv_CharacterManager m_CharManager;

	/// <summary> The player's data ("#Player" in a speech). </summary>
	public adv_CharacterData m_PlayerData;

	public adv_CharacterData[] m_Characters;

	/// <summary> The portraits, found by their names (a character's m_CharacterTexture). </summary>
	public Texture[] m_Portraits;

	private void Awake()
	{
		if (m_CharManager != null && m_CharManager != this)
		{
			Destroy(gameObject);
			return;
		}
		m_CharManager = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary> The data of the character with that ID, or null. </summary>
	public adv_CharacterData GetCharData(string a_ID)
	{
		if (m_Characters != null)
		{
			for (int i = 0; i < m_Characters.Length; i++)
			{
				if (m_Characters[i] != null && m_Characters[i].m_CharacterID == a_ID)
				{
					return m_Characters[i];
				}
			}
		}
		return null;
	}

	public adv_CharacterData GetPlayerData()
	{
		return m_PlayerData;
	}

	/// <summary> The portrait with that name, or null. </summary>
	public Texture GetPortrait(string a_Name)
	{
		if (m_Portraits != null)
		{
			for (int i = 0; i < m_Portraits.Length; i++)
			{
				if (m_Portraits[i] != null && m_Portraits[i].name == a_Name)
				{
					return m_Portraits[i];
				}
			}
		}
		return null;
	}
}
