/*
 * Keeps a fixed array of inactive copies of a prefab and hands them out on request, activating one
 * and moving a cursor past it; callers give them back by deactivating them. The pool is filled
 * once in Awake, or in a later Update once a prefab looked up by name is found.
 * DePopulateSpawnPool empties it so it can be filled again. numFreeObjects is a counter kept
 * beside the array, not derived from it.
 */
using UnityEngine;

public class GameObjectPoolManager : MonoBehaviour
{
	public GameObject[] m_Pool;
	public GameObject m_Prefab;
	public string m_prefabName = System.String.Empty;
	public int m_PoolSize;
	public Transform m_ParentTransform;
	public int m_CrapDevicePoolSize = -1; // if -1, don't change pool size. if >= 0, then pool size is set to this if
	// the quality level is neither High nor Ultra when gameobjectmanager is awoken.
	protected int m_FreeObjectIndex;
	protected bool m_PopulatedSpawnPool;
	
	public bool m_BuildPool = true;
	
	public bool m_IsPrefabInScene;
	
	public int numFreeObjects;
	
	void FindPrefab()
	{
		if(m_prefabName == System.String.Empty)
		{
		}
		else
		{
			m_Prefab = (GameObject)GameObject.Find(m_prefabName);
		}
	}
	
	void Awake()
	{
		// Only High and Ultra keep m_PoolSize; at any other level a m_CrapDevicePoolSize of 0 or
		// more replaces it, and 0 leaves the pool unbuilt.
		if (JALVIBEXQuality.CurrentQualityLevel != JALVIBEXQualityLevel.High && JALVIBEXQuality.CurrentQualityLevel != JALVIBEXQualityLevel.Ultra)
		{
			if (m_CrapDevicePoolSize > -1)
				m_PoolSize = m_CrapDevicePoolSize;
		}
		if (m_BuildPool)
		{
			if(m_Prefab != null)
				PopulateSpawnPool(); 
			else
			{
				FindPrefab();
				if (m_Prefab != null)
				{
					PopulateSpawnPool(); 
				}
			}
		}
	}
	
	void Update()
	{
		// this is necessary for chal3laneraces, the circles get destroyed from the prefab in the scene after circlemanager
		//	it hasn't enabled objects on a circle game object it's affecting
		if ((m_BuildPool) && (m_Prefab == null))
		{
			FindPrefab();
			if (m_Prefab != null)
			{
				PopulateSpawnPool();
			}
		}
	}
	
	public void DePopulateSpawnPool()
	{
		if ((m_PopulatedSpawnPool) && (m_Pool.Length > 0))
		{
			// The last slot is handled apart because, with m_IsPrefabInScene, it holds the scene's
			// own prefab, which is deactivated but not destroyed.
			for (int i = 0; i < m_Pool.Length - 1; i++)
			{
				m_Pool[i].SetActiveRecursively(false);
				
				Destroy(m_Pool[i]);
			}
			
			m_Pool[m_Pool.Length - 1].SetActiveRecursively(false);
			if (!m_IsPrefabInScene)	Destroy(m_Pool[m_Pool.Length - 1]);
			
			m_Pool = null;
			m_FreeObjectIndex = 0;
			numFreeObjects=0;
			m_PopulatedSpawnPool = false;
		}
	}
	
	protected virtual void AboutToPopulateSpawnPool()
	{
	}
	
	public void PopulateSpawnPool()
	{
		if (!m_PopulatedSpawnPool)
		{
			if (m_PoolSize > 0)
			{
				AboutToPopulateSpawnPool();
				
				if(m_ParentTransform == null)
				{
					m_ParentTransform = this.gameObject.transform;
				}
				
				m_Pool = new GameObject[m_PoolSize];
				// All but the last slot get fresh copies, each parented and deactivated; the last
				// slot is filled below.
				for (int i = 0; i < m_PoolSize - 1; i++)
				{
					m_Pool[i] = (GameObject)Instantiate(m_Prefab);
					m_Pool[i].transform.parent = m_ParentTransform;
					
					m_Pool[i].SetActiveRecursively(false);
				}
				
				if (m_IsPrefabInScene)
				{
					m_Pool[m_PoolSize - 1] = m_Prefab;
					m_Pool[m_PoolSize - 1].transform.parent = m_ParentTransform;
					m_Pool[m_PoolSize - 1].SetActiveRecursively(true);
					m_Pool[m_PoolSize - 1].SetActiveRecursively(false);

				}
				else
				{
					m_Pool[m_PoolSize - 1] = (GameObject)Instantiate(m_Prefab);
					m_Pool[m_PoolSize - 1].transform.parent = m_ParentTransform;
					m_Pool[m_PoolSize - 1].SetActiveRecursively(false);
				}

				m_FreeObjectIndex = 0;
				numFreeObjects = m_PoolSize;
				m_PopulatedSpawnPool = true;
			}
		}
	}
	
	public void DeactivateAll()
	{
		foreach (GameObject go in m_Pool)
		{
			go.gameObject.SetActiveRecursively(false);
		}
		numFreeObjects = m_PoolSize;
		m_FreeObjectIndex = 0;
	}
	
	public GameObject GetFreeGameObject()
	{
		return GetFreeGameObject (false);
	}
	
	public GameObject GetFreeGameObject(bool mustReturn)
	{
		int freeObjectIndex = m_FreeObjectIndex;
		
		if (m_Prefab == null || m_Pool == null)
		{
			Debug.LogError("asking for a game object & havent found our prefab yet", this.gameObject);
			return null;
		}
		// With mustReturn, the object at the cursor is returned even if it is still active;
		// otherwise an active slot at the cursor starts a wrap-around scan of the other slots.
		if (mustReturn || !m_Pool[m_FreeObjectIndex].active)
		{
		}
		else
		{
			for (int i = 1; i < m_Pool.Length; i++)
			{
				// Example: length 4, cursor 2, slots 2 and 3 active, slot 0 inactive gives index
				// 0, and the cursor then moves to 1; if every slot is active, null is returned.
				int index = (m_FreeObjectIndex + i) % m_Pool.Length;
				if (m_Pool[index].active == false)
				{
					freeObjectIndex = index;
					break;
				}
			}
			if (freeObjectIndex == m_FreeObjectIndex)
			{
				return null;
			}
			
		}
		
		m_FreeObjectIndex = (freeObjectIndex + 1) % m_Pool.Length;
		GameObject retObj = (m_Pool[freeObjectIndex]);
		if (retObj != null) retObj.SetActiveRecursively(true);

		// Decremented for every handout, including an already active object under mustReturn.
		numFreeObjects--;
		return retObj;
	}
		
	
	public void FreeObject(GameObject oldObj)
	{
		// Counted without checking the object, so each handed-out object should be freed only
		// once.
		numFreeObjects++;
		oldObj.gameObject.SetActiveRecursively(false);
	}
	
}
