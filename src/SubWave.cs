/*
 * Holds one spawn group's settings for a wave: which unit to spawn, how many, the spacing and
 * first delay, the path, and optional HP and move-speed overrides.
 */
using UnityEngine;

[System.Serializable]
public class SubWave
{
	/* reference to unit */
	public GameObject unit;
	
	/* max_count of said unit to spawn */
	public int count;
	
	/* interval between spawning each */
	public float interval = 1.0f;
	
	/* initial delay before spawning the first */
	public float delay;

	/* path to spawn this unit on */
	public PathTD path;

	[HideInInspector]
	public bool spawned;

	/* if we want to specifically override the hp of that monster*/
	public float overrideHP;
	
	/* if we want to specifically override the moveSpd of that monster*/
	public float overrideMoveSpd;

	/// <summary>
	/// Builds a new instance field by field, including the hidden spawned flag, so resetting
	/// spawned on the copy leaves the source untouched; unit still points at the same GameObject.
	/// </summary>
	public static SubWave DeepCopy(SubWave objectToCopy)
	{
		SubWave copy;
		copy = new SubWave();
		copy.unit = objectToCopy.unit;
		copy.count = objectToCopy.count;
		copy.interval = objectToCopy.interval;
		copy.delay = objectToCopy.delay;
		copy.path = objectToCopy.path;
		copy.overrideHP = objectToCopy.overrideHP;
		copy.overrideMoveSpd = objectToCopy.overrideMoveSpd;
		copy.spawned = objectToCopy.spawned;
		
		return copy;
	}
}
