/*
 * Runs a dialogue node that picks the next node index at random from an inclusive range, sets it
 * as the next node and lets the dialogue continue. The bounds start at 1 and 2 and are replaced by
 * Initialise or the setters. ToXML writes only the two bounds, with no next element.
 */
using UnityEngine;

/// <summary>
/// Random choice.
/// </summary>
public class adv_DialogueRandomChoice : adv_DialogueNode
{

	/// <summary>
	/// The lowest index.
	/// </summary>
	private int m_LowestIndex = 1;
	
	/// <summary>
	/// The highest index.
	/// </summary>
	private int m_HighestIndex = 2;
	
	/// <summary>
	/// Process this node.
	/// </summary>
	public override void Process ()
	{
		// Unity's integer Random.Range excludes its maximum, so adding 1 makes the highest index
		// reachable; bounds 1 and 3 give 1, 2 or 3 with equal chance.
		int randomIndex = Random.Range(m_LowestIndex, m_HighestIndex + 1);
		/// Just in case the Random.Range() function is a bit broken, clamp it.
		randomIndex = Mathf.Clamp(randomIndex, m_LowestIndex, m_HighestIndex);
		// The pick is stored through the base class before Continue, so the manager moves on to
		// the chosen node.
		SetNext(randomIndex);
		adv_DialogueManager.m_DialogueManager.Continue();
	}

	/// <summary>
	/// Initialise the specified a_LowestIndex, a_HighestIndex and a_Tree.
	/// </summary>
	/// <param name='a_LowestIndex'>
	/// A_ lowest index.
	/// </param>
	/// <param name='a_HighestIndex'>
	/// A_ highest index.
	/// </param>
	/// <param name='a_Tree'>
	/// A_ tree.
	/// </param>
	public void Initialise(int a_LowestIndex, int a_HighestIndex, adv_DialogueTree a_Tree)
	{
		m_LowestIndex = a_LowestIndex;
		m_HighestIndex = a_HighestIndex;
		m_Tree = a_Tree;
	}

	/// <summary>
	/// To xml.
	/// </summary>
	/// <returns>
	/// The xml.
	/// </returns>
	public override string ToXML ()
	{
		string ret = string.Empty;
		ret += "	" + "<node type = \"randomchoice\">\n";
		// The bounds are written as plain integers through string concatenation.
		ret += "		" + "<lowestIndex>" + m_LowestIndex + "</lowestIndex>\n";
		ret += "		" + "<highestIndex>" + m_HighestIndex + "</highestIndex>\n";
		ret += "	" + "</node>\n";
		return ret;
	}
	
	/// <summary>
	/// Gets the lowest index.
	/// </summary>
	/// <returns>
	/// The lowest index.
	/// </returns>
	public int GetLowestIndex()
	{
		return m_LowestIndex;
	}
	
	/// <summary>
	/// Sets the lowest index.
	/// </summary>
	/// <param name='a_LowestIndex'>
	/// A_ lowest index.
	/// </param>
	public void SetLowestIndex(int a_LowestIndex)
	{
		m_LowestIndex = a_LowestIndex;
	}
	
	/// <summary>
	/// Gets the highest index.
	/// </summary>
	/// <returns>
	/// The highest index.
	/// </returns>
	public int GetHighestIndex()
	{
		return m_HighestIndex;
	}
	
	/// <summary>
	/// Sets the highest index.
	/// </summary>
	/// <param name='a_HighestIndex'>
	/// A_ highest index.
	/// </param>
	public void SetHighestIndex(int a_HighestIndex)
	{
		m_HighestIndex = a_HighestIndex;
	}
}
