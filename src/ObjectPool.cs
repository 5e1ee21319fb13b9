/*
 * Keeps a reusable stock of clones of one prefab so objects can be shown and hidden without being
 * created and destroyed each time. Each clone gets an ObjectID carrying the pool's ID. Spawn takes
 * the first free clone, or makes a new one when none is left, and Unspawn hides a clone and
 * returns it to the free list. Health and move speed of units are scaled by the selected level's
 * easy or hard multipliers.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Pool {
	
	/// <summary>
	/// Stays -1 unless the three-argument constructor sets it; every clone's ObjectID copies this
	/// value.
	/// </summary>
	public int ID = -1;
	
	private GameObject prefab;
	private int totalObjCount;
	/// <summary>
	/// Far below the origin, so returned objects are moved out of view as well as deactivated.
	/// </summary>
	private Vector3 offscreenPosition = new Vector3(0.0f, -1000000.0f, 0.0f);
	/// <summary>
	/// available holds inactive clones ready for Spawn; allObject holds every clone made, whether
	/// in use or not.
	/// </summary>
	private List<GameObject> available = new List<GameObject>();
	private List<GameObject> allObject = new List<GameObject>();
	
	public Pool(){}
	
	public Pool(GameObject obj, int num, int id){
		prefab = obj;
		ID = id;
		PrePopulate(num);
	}
	
	/// <summary>
	/// Only grows the pool: with 10 objects and num 15, five are made; with num 8 the count is -2
	/// and the loop does not run.
	/// </summary>
	public void MatchPopulation(int num){
		PrePopulate(num - totalObjCount);
	}
	
	public void PrePopulate(int num){
		int i;
		for(i = 0; i < num; ++i){
			GameObject clone = (GameObject) MonoBehaviour.Instantiate(prefab);
			ObjectID objectID = clone.AddComponent<ObjectID>() as ObjectID;
			objectID.SetID(ID);
			available.Add(clone);
			allObject.Add(clone);
			totalObjCount++;
			clone.SetActive(false);
			
			UnitCreep tempUnit = clone.GetComponent<UnitCreep>() as UnitCreep;
			if(tempUnit != null){
				// Scaling happens once, when a clone is made, so reusing it through Spawn never
				// multiplies the values again; with no level selected, both branches are skipped.
				if(!LevelSelectScreenManager.m_IsLevelHard && LevelSelectScreenManager.m_LevelToLoad != null){					
					tempUnit.SetFullHP(tempUnit.GetFullHP() * LevelSelectScreenManager.m_LevelToLoad.m_EasyModeHealthMultiplier);
					tempUnit.SetMoveSpeed(tempUnit.GetMoveSpeed() *  LevelSelectScreenManager.m_LevelToLoad.m_EasyModeSpeedMultiplier);
				}
				if(LevelSelectScreenManager.m_IsLevelHard && LevelSelectScreenManager.m_LevelToLoad != null){					
					tempUnit.SetFullHP(tempUnit.GetFullHP() * LevelSelectScreenManager.m_LevelToLoad.m_HardModeHealthMultiplier);
					tempUnit.SetMoveSpeed(tempUnit.GetMoveSpeed() * LevelSelectScreenManager.m_LevelToLoad.m_HardModeSpeedMultiplier);
				}				
			}
		}
	}
	
	public GameObject Spawn(GameObject obj, Vector3 pos, Quaternion rot)
	{
		GameObject clone;

		//lets check the obj isnt null first. For some reason it seems to fail at times and cause the pathfinder to NPE
		while(available.Count > 0 && available[0] == null)
		{
			available.RemoveAt(0);
		}

		if (available.Count > 0)
		{
			clone = (GameObject) available[0];
			available.RemoveAt(0);			
			clone.SetActive(true);
			Transform t = clone.transform;
			t.position = pos;
			t.rotation = rot;
		}else{ 
			// A clone made here is tracked in allObject but only joins available once Unspawn
			// returns it.
			clone = (GameObject) MonoBehaviour.Instantiate(prefab, pos, rot);
			ObjectID objectID = clone.AddComponent<ObjectID>() as ObjectID;
			objectID.SetID(ID);
			allObject.Add(clone);
			totalObjCount++;		

			Unit tempUnit = clone.GetComponent<Unit>() as Unit;
			if(tempUnit != null)
			{
				ObjectPoolManager.SetMaterial(clone);
				jalvibexDebug.LogError("Pool ran out of free objects: " + tempUnit.UnitName, 3);
				
				if(!LevelSelectScreenManager.m_IsLevelHard && LevelSelectScreenManager.m_LevelToLoad != null){					
					tempUnit.SetFullHP(tempUnit.GetFullHP() * LevelSelectScreenManager.m_LevelToLoad.m_EasyModeHealthMultiplier);
					if(tempUnit is UnitCreep)
					{
						UnitCreep tempUnit2 = tempUnit as UnitCreep;
						tempUnit2.SetMoveSpeed(tempUnit2.GetMoveSpeed() *  LevelSelectScreenManager.m_LevelToLoad.m_EasyModeSpeedMultiplier);
					}
				}else if(LevelSelectScreenManager.m_IsLevelHard && LevelSelectScreenManager.m_LevelToLoad != null)
				{					
					tempUnit.SetFullHP(tempUnit.GetFullHP() * LevelSelectScreenManager.m_LevelToLoad.m_HardModeHealthMultiplier);
					if(tempUnit is UnitCreep)
					{
						UnitCreep tempUnit2 = tempUnit as UnitCreep;
						tempUnit2.SetMoveSpeed(tempUnit2.GetMoveSpeed() * LevelSelectScreenManager.m_LevelToLoad.m_HardModeSpeedMultiplier);
					}
				}				
			}
	
		}
		return clone;
	}

	/// <summary>
	/// A returned object goes to the end of the list, and Spawn always takes index 0.
	/// </summary>
	public void Unspawn(GameObject obj){
		if(obj != null){
			available.Add(obj);
			obj.transform.position = offscreenPosition;
			obj.SetActive(false);
		}
	}

	public void DefaultHideAll(){
		foreach(GameObject obj in allObject){ if(obj != null){ obj.transform.position = offscreenPosition; }}
	}

	public void UnspawnAll(){
		available.Clear();
		// Entries that were already destroyed are skipped by the null check.
		foreach(GameObject obj in allObject){ if(obj != null){ MonoBehaviour.Destroy(obj); }}
		allObject.Clear();
		totalObjCount = 0;
	}

	public void HideInHierarchy(Transform t){
		foreach(GameObject obj in allObject){
			if(obj != null){ obj.transform.parent = t; }
		}
	}

	public GameObject GetPrefab(){return prefab;}

	public int GetTotalCount(){return totalObjCount;}

	/// <summary>
	/// Returns the pool's own list, so changes made by the caller affect the pool.
	/// </summary>
	public List<GameObject> GetFullList(){
		Debug.Log("getting list, list length= "+allObject.Count);
		return allObject;
	}
}


/// <summary>
/// Added to every clone so the ID of the pool that made it can be read back from the object.
/// </summary>
[System.Serializable]
public class ObjectID : MonoBehaviour {
	
	public int ID = -1;
	
	public void SetID(int id){ ID = id; }

	public int GetID(){return ID;}
	
}
