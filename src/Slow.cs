/*
 * Holds a slow effect's duration and speed factor, plus an end time that Clone also copies.
 */
using System;

[System.Serializable]
public class Slow{
	public float duration=3f;
	public float slowFactor=0.5f;
	
	private float timeEnd;
	public float GetTimeEnd(){return timeEnd;}
	public void SetTimeEnd(float val){timeEnd=val;}
	
	public Slow Clone() {
		return new Slow{slowFactor=slowFactor, duration=duration, timeEnd=timeEnd};
	}
}
