// Replacement for the tower-defence toolkit's Platform: a build area split into a grid of nodes centred on the object.
using UnityEngine;

public class Platform : MonoBehaviour
{
	public int columns = 3;
	public int rows = 3;
	public float gridSize = 2f;

	private Node[] m_Nodes = new Node[0];

	public void GenerateNode(float heightOffset)
	{
		Vector3 origin = transform.position - new Vector3((columns - 1) * gridSize * 0.5f, 0f, (rows - 1) * gridSize * 0.5f);
		m_Nodes = new Node[columns * rows];
		for (int r = 0; r < rows; r++)
		{
			for (int c = 0; c < columns; c++)
			{
				m_Nodes[r * columns + c] = new Node(origin + new Vector3(c * gridSize, heightOffset, r * gridSize), r * columns + c);
			}
		}
		for (int r = 0; r < rows; r++)
		{
			for (int c = 0; c < columns; c++)
			{
				Node n = m_Nodes[r * columns + c];
				n.m_NodeAbove = r < rows - 1 ? m_Nodes[(r + 1) * columns + c] : null;
				n.m_NodeBelow = r > 0 ? m_Nodes[(r - 1) * columns + c] : null;
				n.m_NodeToLeft = c > 0 ? m_Nodes[r * columns + c - 1] : null;
				n.m_NodeToRight = c < columns - 1 ? m_Nodes[r * columns + c + 1] : null;
			}
		}
	}

	public Node GetNodeFromIndex(int index)
	{
		if (index < 0 || index >= m_Nodes.Length)
			return null;
		return m_Nodes[index];
	}

	public int GetNodeCount()
	{
		return m_Nodes.Length;
	}

	// The node nearest to a world position, or null when the position is off the platform.
	public Node GetNodeNearest(Vector3 point)
	{
		Node nearest = null;
		float best = gridSize * 0.75f;
		foreach (Node n in m_Nodes)
		{
			float d = Vector2.Distance(new Vector2(n.pos.x, n.pos.z), new Vector2(point.x, point.z));
			if (d <= best)
			{
				best = d;
				nearest = n;
			}
		}
		return nearest;
	}
}
