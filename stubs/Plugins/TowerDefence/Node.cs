// Replacement for the tower-defence toolkit's Node: one build cell of a platform's grid, with its neighbours.
using UnityEngine;

public class Node
{
	public Vector3 pos;
	public int index;
	public bool occupied;

	public Node m_NodeAbove;
	public Node m_NodeBelow;
	public Node m_NodeToLeft;
	public Node m_NodeToRight;

	public Node(Vector3 p, int i)
	{
		pos = p;
		index = i;
	}
}
