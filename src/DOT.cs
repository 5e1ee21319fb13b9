/*
 * Describes a damage-over-time effect and computes its damage per tick and in total. The shape of
 * that damage is chosen by dotType together with the modifier and power settings.
 */
using System;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Dot
{
	public Dot()
	{
	}

	public bool stackable = false;

	public int dotType = 1;
	
	public float duration = 3;
	public float interval = 0.5f;

	public float modifier1 = 0.5f;
	public float modifier2 = 1;
	public float power = 2;
	
    public float GetTotalDamage(){
    	// The tick count is duration/interval, rounded. The defaults give 3/0.5 = 6 ticks, so type
    	// 1 totals 6 × 0.5 = 3.
    	int total = (int)Mathf.Round(duration/interval);
    	float damage=0;
    	for(int i=1; i<=total; i++) damage+=SampleDamage(i);
    	return damage;
    }
    
    public float SampleDamage(int i){
    	float d=0;
    	if(dotType==1)d=modifier1;
    	else if(dotType==2)d=modifier1*(i*interval)+modifier2;
    	else if(dotType==3)d=modifier1*(float)Math.Pow(i*interval, power)+modifier2;
    	else if(dotType==4){
    		int total = (int)Mathf.Round(duration/interval);
    		// Counts ticks backwards, so damage falls over time. With the defaults, tick 1 gives
    		// 0.5 × 3 + 1 = 2.5.
    		d=modifier1*((total-i+1)*interval)+modifier2;
    	}
    	else if(dotType==5){
    		int total = (int)Mathf.Round(duration/interval);
    		d=modifier1*(float)Math.Pow((total-i+1)*interval, power)+modifier2;
    	}
    	
    	return Mathf.Max(0, d);
    }
	
	public Dot Clone(){
		Dot dot = new Dot();
		dot.stackable=this.stackable;
		dot.dotType=this.dotType;
		dot.duration=this.duration;
		dot.interval=this.interval;
		dot.modifier1=this.modifier1;
		dot.modifier2=this.modifier2;
		dot.power=this.power;
		return dot;
	}
}
