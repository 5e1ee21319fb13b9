/*
 * Each frame calls Called count times, either through SendMessage or through GetComponent, to
 * compare their cost.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
	public bool msg = false;
	
	public int count = 100;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(msg)
		{
			for(int i = 0; i < count; i++)
				gameObject.SendMessage("Called", 1);
		}
		else
		{
			for(int i = 0; i < count; i++)
				((Test)gameObject.GetComponent(typeof(Test))).Called(1);
		}
	}
	
	void Called (int num)
	{
		num = 0;
	}
}
