// Replacement for the tower-defence toolkit's UnitTower: built on a platform node, three levels, targets and shoots creeps, applies slow/dot/stun/aoe and support buffs.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitTower : Unit
{
	public static event Action<UnitTower> onDestroyE;
	public static event Action<UnitTower, bool> onBuildCompleteE;

	// The towers standing in the level.
	public static List<UnitTower> s_Built = new List<UnitTower>();

	public SiegecraftTowerType m_SiegecraftTowerType;
	public bool m_TowerIsAsync;
	public bool m_UpgradingForAsync;
	public string Description = string.Empty;
	public string m_IconImageName = string.Empty;
	public string m_ModelIconImageName = string.Empty;

	public _TowerType type = _TowerType.TurretTower;
	public _TargetMode targetMode = _TargetMode.Hybrid;
	public TowerStat baseStat = NewStat();
	public TowerStat[] upgradeStat = new TowerStat[0];
	public TurretObject turretObject;

	[HideInInspector] public Platform occupiedPlatform;
	[HideInInspector] public Node occupiedNode;

	private int m_Level = 1;
	private bool m_Built;
	private float m_CooldownEnd;

	public static TowerStat NewStat()
	{
		TowerStat stat = new TowerStat();
		stat.slow = new Slow();
		stat.dot = new Dot();
		stat.buff = new BuffStat();
		return stat;
	}

	public TowerStat GetBaseStat()
	{
		return baseStat;
	}

	public TowerStat GetStat()
	{
		return m_Level <= 1 ? baseStat : upgradeStat[m_Level - 2];
	}

	public int[] GetCost()
	{
		return GetStat().costs;
	}

	public int GetLevel()
	{
		return m_Level;
	}

	public bool IsBuilt()
	{
		return m_Built;
	}

	public bool IsUpgradable()
	{
		return m_Built && m_Level - 1 < upgradeStat.Length && m_Level < 3;
	}

	public int[] GetUpgradeCost()
	{
		return upgradeStat[m_Level - 1].costs;
	}

	public void InitTower(Platform platform, Node node, int level, bool instant)
	{
		occupiedPlatform = platform;
		occupiedNode = node;
		if (node != null)
			node.occupied = true;
		m_Level = Mathf.Clamp(level, 1, upgradeStat.Length + 1);
		s_Built.Add(this);
		StartCoroutine(Building(false, instant));
	}

	public void Upgrade()
	{
		m_Level++;
		m_Built = false;
		StartCoroutine(Building(true, false));
	}

	// Builds finish on real time, so a build also completes while the game is paused.
	private IEnumerator Building(bool upgrade, bool instant)
	{
		float end = Time.realtimeSinceStartup + (instant ? 0f : GetStat().buildDuration);
		while (Time.realtimeSinceStartup < end)
			yield return null;
		m_Built = true;
		if (onBuildCompleteE != null)
			onBuildCompleteE(this, upgrade);
	}

	public void DestroyTowerFromAsyncCatapultAttack()
	{
		RemoveTower();
	}

	private void RemoveTower()
	{
		if (occupiedNode != null)
			occupiedNode.occupied = false;
		s_Built.Remove(this);
		if (onDestroyE != null)
			onDestroyE(this);
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		s_Built.Remove(this);
	}

	void Update()
	{
		if (!m_Built || type == _TowerType.SupportTower || type == _TowerType.Wall || type == _TowerType.Block ||
		    type == _TowerType.Mine || type == _TowerType.ResourceTower || Time.time < m_CooldownEnd)
			return;
		UnitCreep target = FindTarget();
		if (target == null)
			return;
		TowerStat stat = GetStat();
		m_CooldownEnd = Time.time + stat.cooldown / (1f + GetBuff().cooldownBuff);
		Transform shootPoint = (turretObject != null && turretObject.shootPoint != null && turretObject.shootPoint.Length > 0) ? turretObject.shootPoint[0] : transform;
		if (stat.shootObject != null)
		{
			GameObject shot = ObjectPoolManager.Spawn(stat.shootObject.gameObject, shootPoint.position, shootPoint.rotation);
			shot.GetComponent<ShootObject>().Shoot(target, this, shootPoint);
		}
		else
		{
			HitTarget(target);
		}
	}

	private UnitCreep FindTarget()
	{
		float range = GetStat().range * (1f + GetBuff().rangeBuff);
		UnitCreep nearest = null;
		float best = float.MaxValue;
		foreach (UnitCreep c in UnitCreep.s_Active)
		{
			if ((targetMode == _TargetMode.Air && !c.flying) || (targetMode == _TargetMode.Ground && c.flying))
				continue;
			float d = (c.transform.position - transform.position).magnitude;
			if (d <= range && d >= GetStat().minRange && d < best)
			{
				best = d;
				nearest = c;
			}
		}
		return nearest;
	}

	// The summed buff of the built support towers that have this tower in range; zero when none.
	private BuffStat GetBuff()
	{
		BuffStat total = new BuffStat { damageBuff = 0, cooldownBuff = 0, rangeBuff = 0, regenHP = 0 };
		foreach (UnitTower t in s_Built)
		{
			if (t != this && t.m_Built && t.type == _TowerType.SupportTower &&
			    (t.transform.position - transform.position).magnitude <= t.GetStat().range)
			{
				total.damageBuff += t.GetStat().buff.damageBuff;
				total.cooldownBuff += t.GetStat().buff.cooldownBuff;
				total.rangeBuff += t.GetStat().buff.rangeBuff;
			}
		}
		return total;
	}

	public void HitTarget(Unit target)
	{
		TowerStat stat = GetStat();
		float damage = stat.damage * (1f + GetBuff().damageBuff);
		List<UnitCreep> hit = new List<UnitCreep>();
		if (stat.aoeRadius > 0)
		{
			foreach (UnitCreep c in UnitCreep.s_Active)
			{
				if ((c.transform.position - target.transform.position).magnitude <= stat.aoeRadius)
					hit.Add(c);
			}
		}
		else if (target is UnitCreep)
		{
			hit.Add((UnitCreep)target);
		}
		foreach (UnitCreep c in hit)
		{
			if (stat.slow != null && stat.slow.slowFactor > 0 && stat.slow.duration > 0)
				c.ApplySlow(stat.slow);
			if (stat.stunDuration > 0)
				c.ApplyStun(stat.stunDuration);
			if (stat.dot != null && stat.dot.duration > 0 && stat.dot.interval > 0 && stat.dot.GetTotalDamage() > 0)
				c.ApplyDot(stat.dot);
			c.ApplyDamage(damage, 0);
		}
	}
}
