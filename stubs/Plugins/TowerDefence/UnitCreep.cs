// Replacement for the tower-defence toolkit's UnitCreep: walks its path, takes damage and effects, dies or scores.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitCreep : Unit
{
	public static event Action<UnitCreep> onScoreE;

	// The creeps alive in the level, for towers to pick targets from.
	public static List<UnitCreep> s_Active = new List<UnitCreep>();

	public float moveSpeed = 3f;
	public bool flying;
	public int[] value = new int[] { 5, 0 };
	[HideInInspector] public int waveID;

	private PathTD m_Path;
	private int m_WaypointIndex;
	private bool m_Done;
	private float m_SlowFactor = 1f;
	private float m_SlowEnd;
	private float m_StunEnd;

	public float GetMoveSpeed()
	{
		return moveSpeed;
	}

	public void SetMoveSpeed(float speed)
	{
		moveSpeed = speed;
	}

	public void Init(PathTD path, int wave, float overrideHP, float overrideMoveSpd)
	{
		m_Path = path;
		waveID = wave;
		m_WaypointIndex = 1;
		m_Done = false;
		m_SlowEnd = m_StunEnd = 0f;
		if (overrideHP > 0)
			fullHP = overrideHP;
		if (overrideMoveSpd > 0)
			moveSpeed = overrideMoveSpd;
		HP = fullHP;
		if (path != null && path.waypoints.Length > 0)
			transform.position = path.waypoints[0].position;
	}

	void OnEnable()
	{
		if (!s_Active.Contains(this))
			s_Active.Add(this);
	}

	void OnDisable()
	{
		s_Active.Remove(this);
	}

	void Update()
	{
		if (m_Done || m_Path == null || Time.time < m_StunEnd)
			return;
		if (m_WaypointIndex >= m_Path.waypoints.Length)
		{
			Score();
			return;
		}
		float speed = moveSpeed * (Time.time < m_SlowEnd ? m_SlowFactor : 1f);
		Vector3 target = m_Path.waypoints[m_WaypointIndex].position;
		transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
		if ((transform.position - target).magnitude < 0.01f)
			m_WaypointIndex++;
	}

	public void ApplyDamage(float damage, int damageType)
	{
		if (m_Done)
			return;
		HP -= damage;
		if (HP <= 0)
		{
			m_Done = true;
			RaiseDead(this);
			ObjectPoolManager.Unspawn(gameObject);
		}
	}

	public void ApplySlow(Slow slow)
	{
		m_SlowFactor = 1f - slow.slowFactor;
		m_SlowEnd = Time.time + slow.duration;
	}

	public void ApplyStun(float duration)
	{
		m_StunEnd = Mathf.Max(m_StunEnd, Time.time + duration);
	}

	public void ApplyDot(Dot dot)
	{
		StartCoroutine(DotRoutine(dot.Clone()));
	}

	private System.Collections.IEnumerator DotRoutine(Dot dot)
	{
		int ticks = (int)Mathf.Round(dot.duration / dot.interval);
		for (int i = 1; i <= ticks && !m_Done; i++)
		{
			yield return new WaitForSeconds(dot.interval);
			ApplyDamage(dot.SampleDamage(i), 0);
		}
	}

	private void Score()
	{
		m_Done = true;
		if (onScoreE != null)
			onScoreE(this);
		ObjectPoolManager.Unspawn(gameObject);
	}
}
