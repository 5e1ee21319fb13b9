// Replacement for the tower-defence toolkit's ShootObject: a pooled shot that flies from its tower to the target, hits, and returns to the pool.
using System.Collections;
using UnityEngine;

public class ShootObject : MonoBehaviour
{
	public float speed = 20f;
	public float trailDuration = 0f;

	[HideInInspector] public Transform thisT;
	[HideInInspector] public Transform shootPoint;
	[HideInInspector] public Unit target;
	protected UnitTower srcTower;

	public virtual void Awake()
	{
		thisT = transform;
	}

	public void Shoot(Unit tgt, UnitTower src, Transform sp)
	{
		if (thisT == null)
			thisT = transform;
		target = tgt;
		srcTower = src;
		shootPoint = sp;
		_Shoot();
	}

	public virtual void _Shoot()
	{
		thisT.position = shootPoint.position;
		StartCoroutine(Fly());
	}

	private IEnumerator Fly()
	{
		while (target != null && target.gameObject.activeInHierarchy &&
		       (thisT.position - target.transform.position).magnitude > 0.1f)
		{
			thisT.position = Vector3.MoveTowards(thisT.position, target.transform.position, speed * Time.deltaTime);
			yield return null;
		}
		Hit();
	}

	public void Hit()
	{
		if (srcTower != null && target != null && target.gameObject.activeInHierarchy)
			srcTower.HitTarget(target);
		StartCoroutine(UnspawnAfter(trailDuration));
	}

	private IEnumerator UnspawnAfter(float duration)
	{
		if (duration > 0)
			yield return new WaitForSeconds(duration);
		ObjectPoolManager.Unspawn(gameObject);
	}
}
