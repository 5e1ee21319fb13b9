/*
 * Only exposes an inspector array of shoot-point transforms.
 */
using UnityEngine;

public class TurretObject : MonoBehaviour 
{
	public Transform[] shootPoint;
}
