// Replacement for the tower-defence toolkit's Unit: hit points and the death event shared by creeps and towers.
using System;
using UnityEngine;

public class Unit : MonoBehaviour
{
	public static event Action<UnitCreep> onDeadE;

	public string UnitName = "Unit";
	public float fullHP = 10f;
	[HideInInspector] public float HP = 10f;

	public float GetFullHP()
	{
		return fullHP;
	}

	public void SetFullHP(float value)
	{
		fullHP = value;
		HP = value;
	}

	protected static void RaiseDead(UnitCreep creep)
	{
		if (onDeadE != null)
			onDeadE(creep);
	}
}
