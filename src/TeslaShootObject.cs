/*
 * Fires by placing the object at the shoot point, stretching and aiming it at the target with a
 * random roll, then hitting at once, with the trail lasting the lightning lifetime.
 */
using UnityEngine;

public class TeslaShootObject : ShootObject 
{
	public float m_LightningLifeTime	= 0.5f;
	public float m_LightningLength		= 5.0f;
	public override void _Shoot()
	{
		thisT.position = shootPoint.position;
		Vector3 fromPos = shootPoint.position;
		Vector3 toPos	= target.transform.position;
		Initialise(fromPos, toPos);
		trailDuration = m_LightningLifeTime;
		Hit();
	}
	
	public void Initialise(Vector3 fromPosition, Vector3 toPosition)
	{
		// Example: 10 units to the target with a length of 5 gives a uniform scale of 2.
		thisT.localScale	= Vector3.one * ((toPosition - fromPosition).magnitude / m_LightningLength);
		thisT.LookAt(toPosition, Vector3.up);
		thisT.RotateAround(thisT.forward, Random.value * 360.0f * Mathf.Deg2Rad);
	}
}
