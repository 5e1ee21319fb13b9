/// <summary>
/// A node of a dialogue tree. Nodes are referred to by their index in the tree; a negative next
/// index ends the dialogue.
/// </summary>
public abstract class adv_DialogueNode
{
	/// <summary> The tree this node belongs to. </summary>
	protected adv_DialogueTree m_Tree;

	/// <summary> The index of the node that follows this one. </summary>
	protected int m_Sibling = -1;

	public adv_DialogueNode()
	{
	}

	public int GetNext()
	{
		return m_Sibling;
	}

	public void SetNext(int a_Next)
	{
		m_Sibling = a_Next;
	}

	/// <summary> Runs this node once. </summary>
	public abstract void Process();

	public abstract string ToXML();

	/// <summary> Whether the manager may move on to the next node. </summary>
	public virtual bool FinishedProcessing()
	{
		return true;
	}

	/// <summary> Makes the node ready to run from its start. </summary>
	public virtual void Reset()
	{
	}
}
