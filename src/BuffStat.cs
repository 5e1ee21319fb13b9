/*
 * Holds a support buff's damage, cooldown and range bonuses and its health regen. Clone copies
 * every field, including the inspector-hidden buffID.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BuffStat
{
	[HideInInspector] public int buffID;
	
	public float damageBuff = 0.1f;
	public float cooldownBuff = 0.1f;
	public float rangeBuff = 0.1f;
	public float regenHP = 1f;
	
	public BuffStat Clone() {
		return new BuffStat{buffID=buffID,
			damageBuff=damageBuff, cooldownBuff=cooldownBuff, rangeBuff=rangeBuff, regenHP=regenHP};
	}
}
