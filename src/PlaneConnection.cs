/*
 * Holds two plane transforms, connection and alignment flags, and overlap points.
 */
using UnityEngine;

[System.Serializable]
public class PlaneConnection : MonoBehaviour { 
	
	public Transform plane1;
	public Transform plane2;
	public bool isConnected;
	public bool isAligned;
	public Vector3[] overlapPoint;
}
