/*
 * Hides the object's renderer once at Start while leaving the object itself active.
 */
using UnityEngine;

public class DisableMeshRenderer : MonoBehaviour 
{
	void Start () 
    {
        gameObject.renderer.enabled = false;
	}
	
	void Update () 
    {
	    
	}
}
