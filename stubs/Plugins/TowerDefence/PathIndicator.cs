// Replacement for the tower-defence toolkit's PathIndicator: the height of the path marker above the path.
using UnityEngine;

public class PathIndicator : MonoBehaviour
{
	public float heightOffset = 0.5f;
}
