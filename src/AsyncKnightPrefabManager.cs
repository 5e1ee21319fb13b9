/*
 * Maps a zero-based player index to one of four knight prefabs that are assigned on the component.
 * The static getters read these prefabs through the instance that last ran Awake, so they return
 * null until an instance has awoken.
 */
using UnityEngine;

public class AsyncKnightPrefabManager : MonoBehaviour
{
	public GameObject m_Player1KnightUnitPrefab;
	public GameObject m_Player2KnightUnitPrefab;
	public GameObject m_Player3KnightUnitPrefab;
	public GameObject m_Player4KnightUnitPrefab;

	private static AsyncKnightPrefabManager m_Instance = null;
	private void Awake()
	{
		// Each Awake overwrites the shared static, so when several instances exist, the most
		// recently awoken one supplies the prefabs.
		m_Instance = this;
	}

	public static GameObject GetKnightPrefab(int a_PlayerIndex)
	{
		if(a_PlayerIndex == 1) // Player 2
		{
			return GetKnightPrefabPlayer2();
		}
		else if(a_PlayerIndex == 2) // Player 3
		{
			return GetKnightPrefabPlayer3();
		}
		else if(a_PlayerIndex == 3) // Player 4
		{
			return GetKnightPrefabPlayer4();
		}

		// Any index outside 1 to 3 lands here, so 0, -1 and 7 all return the player 1 prefab.
		return GetKnightPrefabPlayer1(); // Default to Player 1
	}

	public static GameObject GetKnightPrefabPlayer1()
	{
		if(m_Instance != null)
		{
			return m_Instance.m_Player1KnightUnitPrefab;
		}

		return null;
	}
	public static GameObject GetKnightPrefabPlayer2()
	{
		if(m_Instance != null)
		{
			return m_Instance.m_Player2KnightUnitPrefab;
		}

		return null;
	}
	public static GameObject GetKnightPrefabPlayer3()
	{
		if(m_Instance != null)
		{
			return m_Instance.m_Player3KnightUnitPrefab;
		}

		return null;
	}
	public static GameObject GetKnightPrefabPlayer4()
	{
		if(m_Instance != null)
		{
			return m_Instance.m_Player4KnightUnitPrefab;
		}

		return null;
	}
}
