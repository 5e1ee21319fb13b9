/*
 * Moves this object around a node grid with the arrow keys, for testing. Start asks the platform
 * to generate nodes, picks node index 0 and snaps there. Each frame, an arrow press steps to that
 * neighbour only if one exists, otherwise the key is ignored, and the position is re-snapped to
 * the current node.
 */
using UnityEngine;

public class NodeTester : MonoBehaviour 
{
	
	public Platform m_Platform;
	
	public Node m_CurrentNode;
	
	// Use this for initialization
	void Start () 
	{
		m_Platform.GenerateNode(0.1f);	
		
		m_CurrentNode = m_Platform.GetNodeFromIndex(0);
		
		MoveToNode();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.UpArrow) && m_CurrentNode.m_NodeAbove != null)
		{
			m_CurrentNode = m_CurrentNode.m_NodeAbove;
		}
		if(Input.GetKeyDown(KeyCode.DownArrow) && m_CurrentNode.m_NodeBelow != null)
		{
			m_CurrentNode = m_CurrentNode.m_NodeBelow;
		}
		if(Input.GetKeyDown(KeyCode.LeftArrow) && m_CurrentNode.m_NodeToLeft != null)
		{
			m_CurrentNode = m_CurrentNode.m_NodeToLeft;
		}
		if(Input.GetKeyDown(KeyCode.RightArrow) && m_CurrentNode.m_NodeToRight != null)
		{
			m_CurrentNode = m_CurrentNode.m_NodeToRight;
		}
		
		MoveToNode();
	}
	
	
	private void MoveToNode()
	{
		transform.position = m_CurrentNode.pos;
	}
	
	
	void OnDrawGizmos() 
    {
        Gizmos.DrawSphere(transform.position, 0.45f);
    }
}
