// Replacement for the tower-defence toolkit's PathTD: the ordered waypoints creeps walk along.
using UnityEngine;

public class PathTD : MonoBehaviour
{
	public Transform[] waypoints;
}
