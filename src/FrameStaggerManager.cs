/*
 * Hands out index values per type that cycle through a range in fixed steps, so objects of one
 * type get different values. Types are registered through the static m_Manager set in Awake. Each
 * GetStaggeredIndex call returns the current value and advances it, wrapping back to the minimum
 * after passing the maximum.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StaggerInfo {
	public int m_MinimumRange;
	public int m_MaximumRange;
	public int m_Step;

	public int m_CurrentStagger;

	public StaggerInfo(int a_Min, int a_Max, int a_Step) {
		m_MinimumRange = a_Min;
		m_MaximumRange = a_Max;

		m_CurrentStagger = a_Min;
		m_Step = a_Step;
	}
}

public class FrameStaggerManager : MonoBehaviour {

	public static FrameStaggerManager m_Manager;

	private Dictionary<Type, StaggerInfo> m_StaggerDictionary;

	void Awake() {
		m_Manager = this;

		m_StaggerDictionary = new Dictionary<Type, StaggerInfo>();
	}

	public void RegisterClass(Type a_Type, int a_MinRange, int a_MaxRange, int a_Step) {
		if(a_MinRange < 0 || a_MaxRange < 0 || a_MaxRange < a_MinRange) { 
			Debug.LogWarning("Stagger Range not valid: Min - " + a_MinRange + ", Max - " + a_MaxRange);	
			return;
		}

		if(a_Step < 0 || a_Step > a_MaxRange - a_MinRange) {
			Debug.LogWarning("Stagger Step not valid: " + a_Step);
			return;
		}

		if(m_StaggerDictionary.ContainsKey(a_Type)) {
			Debug.LogWarning("Stagger for type: " + a_Type + " already defined - overwriting data.");
			// Registering again replaces the old entry, which also restarts the cycle at the new
			// minimum.
			m_StaggerDictionary.Remove(a_Type);
		}

		m_StaggerDictionary.Add(a_Type, new StaggerInfo(a_MinRange, a_MaxRange, a_Step));
	}

	public int GetStaggeredIndex(Type a_Type) {
		if(m_StaggerDictionary.ContainsKey(a_Type)) {
			StaggerInfo info = m_StaggerDictionary[a_Type];

			int retValue = info.m_CurrentStagger;

			info.m_CurrentStagger += info.m_Step;
			// A range of 0..4 with step 2 gives 0, 2, 4, 0; a range of 0..5 with step 2 gives 0,
			// 2, 4, 0 because 6 exceeds 5; a step of 0 always returns the minimum.
			if(info.m_CurrentStagger > info.m_MaximumRange) {
				info.m_CurrentStagger = info.m_MinimumRange;
			}

			return retValue;
		}
		
		Debug.LogWarning("Type: " + a_Type + " not in Stagger Dictionary!");
		// -1 marks an unregistered type; registered ranges are never negative.
		return -1;
	}

	public bool ContainsClass(Type a_Type) {
		return m_StaggerDictionary.ContainsKey(a_Type);
	}
}
