/*
 * Runs a dialogue node that passes each stored action string, one at a time, to a named method on
 * an interface object, then tells the dialogue manager to continue. Initialise copies the action
 * array and resolves the interface type from its name and then the interface object from that
 * type. Process uses that resolved object; SetInterfaceType changes the stored type, which ToXML
 * writes out, and resolves the object again. The accessors let the action list be resized and
 * edited in place, and ToXML writes the node with its action count and next index.
 */
using UnityEngine;

/// <summary>
/// Action.
/// </summary>
public class adv_DialogueAction : adv_DialogueNode
{

    /// <summary>
    /// The interface containing our parameters.
    /// </summary>
    private adv_DialogueNodeStructs.InterfaceTypes m_Interface;

    /// <summary>
    /// The method to invoke.
    /// </summary>
    private string m_MethodToInvoke;

    /// <summary>
    /// The interface object.
    /// </summary>
    private adv_DialogueNodeInterface m_InterfaceObject;

    /// <summary>
    /// Process this node.
    /// </summary>
    public override void Process()
    {
        // The calls are made in array order, one per entry; an empty array makes no calls, but the
        // node still goes on to the continue check.
        for (int i = 0; i < m_ActionString.Length; i++)
        {
            m_InterfaceObject.CallAction(m_MethodToInvoke, m_ActionString[i]);
        }
		      
        // The node calls Continue for every method except one named exactly "Switch Dialogue" (the
        // match is case-sensitive); for that one the manager is not advanced from here.
        if (m_MethodToInvoke != "Switch Dialogue")
        {
            adv_DialogueManager.m_DialogueManager.Continue();
        }
    }
		   
    /// <summary>
    /// The action string to be be passed into the method.
    /// </summary>
    private string[] m_ActionString;

    /// <summary>
    /// Initialise the specified a_Interface, a_MethodToInvoke, a_ActionString and a_Tree.
    /// </summary>
    /// <param name='a_Interface'>
    /// A_ interface.
    /// </param>
    /// <param name='a_MethodToInvoke'>
    /// A_ method to invoke.
    /// </param>
    /// <param name='a_ActionString'>
    /// A_ action string.
    /// </param>
    /// <param name='a_Tree'>
    /// A_ tree.
    /// </param>
    public void Initialise(string a_Interface, string a_MethodToInvoke, string[] a_ActionString, adv_DialogueTree a_Tree)
    {
        this.m_Tree = a_Tree;
        // The array is copied element by element into a new array, so later SetAction edits do not
        // reach the caller's array and caller edits do not reach this node.
        this.m_ActionString = new string[a_ActionString.Length];
        this.m_MethodToInvoke = a_MethodToInvoke;
        for (int i = 0; i < a_ActionString.Length; i++)
        {
            this.m_ActionString[i] = a_ActionString[i];
        }

        // The type has to be resolved first because GetInterface looks the object up by type, not
        // by name.
        this.m_Interface = adv_DialogueNodeStructs.GetInterfaceType(a_Interface);
        this.m_InterfaceObject = adv_DialogueNodeStructs.GetInterface(m_Interface);
    }

    /// <summary>
    /// To xml.
    /// </summary>
    /// <returns>
    /// The xml.
    /// </returns>
    public override string ToXML()
    {
        string ret = string.Empty;
        ret += "	" + "<node type = \"action\">\n";
        ret += "		" + "<interface>" + m_Interface.ToString("f") + "</interface>\n";
        ret += "		" + "<function>" + System.Security.SecurityElement.Escape(m_MethodToInvoke) + "</function>\n";
        // The count attribute records the array length ahead of the action elements, so a reader
        // can size its array before reading them.
        ret += "		" + "<actions count = \"" + m_ActionString.Length.ToString() + "\">\n";
        for (int i = 0; i < m_ActionString.Length; i++)
        {
            ret += "			" + "<action>" + System.Security.SecurityElement.Escape(m_ActionString[i]) + "</action>\n";
        }
        ret += "		" + "</actions>\n";
        // m_Sibling holds the index of the node that follows this one.
        ret += "		" + "<next>" + m_Sibling.ToString() + "</next>\n";
        ret += "	" + "</node>\n";
        return ret;
    }

    /// <summary>
    /// Gets the interface type.
    /// </summary>
    /// <returns>
    /// The interface type.
    /// </returns>
    public adv_DialogueNodeStructs.InterfaceTypes GetInterfaceType()
    {
        return m_Interface;
    }

    /// <summary>
    /// Sets the type of the interface.
    /// </summary>
    /// <param name='a_Type'>
    /// A_ type.
    /// </param>
    public void SetInterfaceType(adv_DialogueNodeStructs.InterfaceTypes a_Type)
    {
        m_Interface = a_Type;
        m_InterfaceObject = adv_DialogueNodeStructs.GetInterface(m_Interface);
    }

    /// <summary>
    /// Gets the method.
    /// </summary>
    /// <returns>
    /// The method.
    /// </returns>
    public string GetMethod()
    {
        return m_MethodToInvoke;
    }

    /// <summary>
    /// Sets the method.
    /// </summary>
    /// <param name='a_Method'>
    /// A_ method.
    /// </param>
    public void SetMethod(string a_Method)
    {
        m_MethodToInvoke = a_Method;
    }

    /// <summary>
    /// Gets the length of the actions.
    /// </summary>
    /// <returns>
    /// The actions length.
    /// </returns>
    public int GetActionsLength()
    {
        return m_ActionString.Length;
    }

    /// <summary>
    /// Sets the length of the actions.
    /// </summary>
    /// <param name='a_Length'>
    /// A_ length.
    /// </param>
    public void SetActionsLength(int a_Length)
    {
        // Zero or negative lengths are ignored, so this method never empties the list. Example:
        // resizing 3 to 5 keeps entries 0 to 2 and fills 3 and 4; resizing 5 to 2 keeps only
        // entries 0 and 1.
        if (a_Length > 0)
        {
            string[] t_ActionString = m_ActionString;
            m_ActionString = new string[a_Length];
            for (int i = 0, il = Mathf.Min(a_Length, t_ActionString.Length); i < il; i++)
            {
                m_ActionString[i] = t_ActionString[i];
            }

            // New slots exist only when growing, and they get string.Empty rather than null, so
            // Process and ToXML always see a string.
            if (t_ActionString.Length < a_Length)
            {
                for (int i = t_ActionString.Length; i < a_Length; i++)
                {
                    m_ActionString[i] = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Gets the action.
    /// </summary>
    /// <returns>
    /// The action.
    /// </returns>
    /// <param name='a_Index'>
    /// A_ index.
    /// </param>
    public string GetAction(int a_Index)
    {
        // An out-of-range index returns an empty string instead of throwing; SetAction ignores
        // such an index in the same way.
        if (a_Index < m_ActionString.Length && a_Index > -1)
        {
            return m_ActionString[a_Index];
        }
        return string.Empty;
    }

    /// <summary>
    /// Sets the action.
    /// </summary>
    /// <param name='a_Index'>
    /// A_ index.
    /// </param>
    /// <param name='a_Action'>
    /// A_ action.
    /// </param>
    public void SetAction(int a_Index, string a_Action)
    {
        if (a_Index < m_ActionString.Length && a_Index > -1)
        {
            m_ActionString[a_Index] = a_Action;
        }
    }
}
