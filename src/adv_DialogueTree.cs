using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A dialogue: a list of nodes, started at node 0. Nodes are built in code and added in order.
/// </summary>
[AddComponentMenu("Adventure Framework/Dialogue/Dialogue Tree")]
public class adv_DialogueTree : MonoBehaviour
{
	/// <summary> The character this tree belongs to ("#Self" in its speeches). </summary>
	public adv_NonPlayerCharacter m_Owner;

	private List<adv_DialogueNode> m_Nodes = new List<adv_DialogueNode>();

	private void Awake()
	{
		if (m_Owner == null)
		{
			m_Owner = GetComponent<adv_NonPlayerCharacter>();
		}
	}

	public int NodeCount
	{
		get { return m_Nodes.Count; }
	}

	/// <summary> Adds a node and returns its index. </summary>
	public int AddNode(adv_DialogueNode a_Node)
	{
		m_Nodes.Add(a_Node);
		return m_Nodes.Count - 1;
	}

	/// <summary> The node at that index, or null when out of range. </summary>
	public adv_DialogueNode GetNode(int a_Index)
	{
		if (a_Index < 0 || a_Index >= m_Nodes.Count)
		{
			return null;
		}
		return m_Nodes[a_Index];
	}

	public void ResetNodes()
	{
		for (int i = 0; i < m_Nodes.Count; i++)
		{
			m_Nodes[i].Reset();
		}
	}

	/// <summary> The tree's nodes as XML, in index order. </summary>
	public string ToXML()
	{
		string ret = "<dialogue name = \"" + System.Security.SecurityElement.Escape(name) + "\">\n";
		for (int i = 0; i < m_Nodes.Count; i++)
		{
			ret += m_Nodes[i].ToXML();
		}
		ret += "</dialogue>\n";
		return ret;
	}
}
