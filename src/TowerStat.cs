/*
 * Holds the tunable numbers, effect settings and scene references for one tower, serialized so
 * they can be edited in the Unity inspector. Clone builds an independent copy: the cost and income
 * arrays are copied element by element, and the slow, dot and buff effects are each cloned.
 * Changing the copy therefore leaves the original untouched.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TowerStat
{
	public int[] costs = new int[1];

	public float damage = 5;
	public float cooldown = 1;
	public int clipSize = 5;
	public float reloadDuration = 1;
	public float range = 10f;
	public float damageRange = -1f;
	public float minRange = 0f;
	public float aoeRadius = 0;
	public float stunDuration = 0;

	public Slow slow;
	public Dot dot;
	public BuffStat buff;

	public int[] incomes = new int[1];

	public Transform shootObject;
	
	public float buildDuration = 1f;

	public GameObject baseConnection;
	public GameObject connectionZero;
	public GameObject connectionOne;
	public GameObject connectionTwo;
	public GameObject connectionThree;
	public GameObject connectionFour;
	public GameObject connectionCorner;

	public Transform barrelObject;
	public Transform turretObject;
	public Transform baseObject;
	public Animation turretBuildAnimationBody;

	public AnimationClip turretBuildAnimation;

	public Animation baseBuildAnimationBody;

	public AnimationClip baseBuildAnimation;

	public Animation turretFireAnimationBody;

	public AnimationClip turretFireAnimation;

	public Animation baseFireAnimationBody;

	public AnimationClip baseFireAnimation;

	public TowerStat()
	{

	} 
	
	public TowerStat Clone(){
		TowerStat towerStat = new TowerStat();
		
		// A fresh array rather than a shared reference, so changing one copy's costs cannot alter
		// another's.
		towerStat.costs = new int[costs.Length];
		for(int i=0; i<costs.Length; i++) towerStat.costs[i]=costs[i];
		
		towerStat.damage=damage;
		towerStat.cooldown=cooldown;
		towerStat.clipSize=clipSize;
		towerStat.reloadDuration=reloadDuration;
		towerStat.range=range;
		towerStat.damageRange=damageRange;
		towerStat.minRange=minRange;
		towerStat.aoeRadius=aoeRadius;
		towerStat.stunDuration=stunDuration;
		
		// Each effect has its own Clone, which gives the copy separate effect objects.
		towerStat.slow = slow.Clone();
		towerStat.dot = dot.Clone();
		towerStat.buff = buff.Clone();
		
		towerStat.incomes = new int[incomes.Length];
		for(int i=0; i<incomes.Length; i++) towerStat.incomes[i]=incomes[i];
		
		towerStat.buildDuration=buildDuration;
		
		return towerStat;
	}

}
