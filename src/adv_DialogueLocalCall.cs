/*
 * Runs a dialogue node that sends a Unity message with one string parameter to a scene object
 * found by name, then lets the dialogue continue. If the object is flagged as already in the
 * scene, it is found once in Initialise and cached; otherwise it is searched for by name on every
 * run. A missing object only logs a warning and the dialogue still goes on. ToXML writes the flag,
 * the name, the method, the parameters and the next index.
 */
using UnityEngine;

/// <summary>
/// Local call.
/// </summary>
public class adv_DialogueLocalCall : adv_DialogueNode
{
	
	/// <summary>
	/// The game object's name.
	/// </summary>
	private string m_GameObjectName;
	
	/// <summary>
	/// The game object.
	/// </summary>
	private GameObject m_GameObject = null;

	/// <summary>
	/// The name of the method to be invoked.
	/// </summary>
	private string m_MethodToInvoke;

	/// <summary>
	/// The parameters.
	/// </summary>
	private string m_Parameters;

	/// <summary>
	/// Is the object already in the scene.
	/// </summary>
	private bool m_ObjectInScene = false;
	
	/// <summary>
	/// The interface object to call.
	/// </summary>
	private adv_DialogueNodeInterface m_InterfaceObject = null;
	
	/// <summary>
	/// Process this node.
	/// </summary>
	public override void Process ()
	{
		// Without the flag, the object is looked up on each run, so an object created after
		// Initialise can still be found; GameObject.Find returns only active objects.
		if(!m_ObjectInScene)
		{
			m_GameObject = GameObject.Find(m_GameObjectName);
		}
		if(m_GameObject != null)
		{
			// SendMessage invokes every method with this name on the object's components, passing
			// the parameter string.
			m_GameObject.SendMessage(m_MethodToInvoke, m_Parameters);
		}else{
			jalvibexDebug.LogWarning("Local Call Error! Object: " + m_GameObjectName + " not found!", 3, "UNGROUPED");
		}
		
		// Continue runs whether or not the object was found.
		adv_DialogueManager.m_DialogueManager.Continue();
	}

	/// <summary>
	/// Initialise the specified a_ObjectName, a_ObjectInScene, a_Method, a_Parameters and a_Tree.
	/// </summary>
	/// <param name='a_ObjectName'>
	/// A_ object name.
	/// </param>
	/// <param name='a_ObjectInScene'>
	/// A_ object in scene.
	/// </param>
	/// <param name='a_Method'>
	/// A_ method.
	/// </param>
	/// <param name='a_Parameters'>
	/// A_ parameters.
	/// </param>
	/// <param name='a_Tree'>
	/// A_ tree.
	/// </param>
	public void Initialise(string a_ObjectName, bool a_ObjectInScene, string a_Method, string a_Parameters, adv_DialogueTree a_Tree)
	{
		m_ObjectInScene = a_ObjectInScene;
		m_Tree = a_Tree;
		m_MethodToInvoke = a_Method;
		m_GameObjectName = a_ObjectName;
		if(m_ObjectInScene)
		{
			// The object is cached only when the flag is set; if that object is later destroyed,
			// Process warns instead of searching again.
			m_GameObject = GameObject.Find(a_ObjectName);
		}
		m_Parameters = a_Parameters;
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
		ret += "	" + "<node type = \"localcall\">\n";
		ret += "		" + "<objectIn>" + m_ObjectInScene.ToString().ToLower() + "</objectIn>\n";
		ret += "		" + "<gameobject>" + System.Security.SecurityElement.Escape(m_GameObjectName) + "</gameobject>\n";
		ret += "		" + "<function>" + System.Security.SecurityElement.Escape(m_MethodToInvoke) + "</function>\n";
		ret += "		" + "<parameters>" + System.Security.SecurityElement.Escape(m_Parameters) + "</parameters>\n";
		ret += "		" + "<next>" + m_Sibling.ToString() + "</next>\n";
		ret += "	" + "</node>\n";
		return ret;
	}

	/// <summary>
	/// Gets the game object.
	/// </summary>
	/// <returns>
	/// The game object.
	/// </returns>
	public GameObject GetGameObject()
	{
		return m_GameObject;
	}

	/// <summary>
	/// Sets the game object.
	/// </summary>
	/// <param name='a_GO'>
	/// A_Go.
	/// </param>
	public void SetGameObject(GameObject a_GO)
	{
		// The name is kept in step with the object; passing null empties the name, so a later
		// search looks for an empty name.
		m_GameObject = a_GO;
		if(m_GameObject == null)
		{
			m_GameObjectName = string.Empty;
		}else{
			
			m_GameObjectName = m_GameObject.name;
		}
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
	/// Gets the name of the game object.
	/// </summary>
	/// <returns>
	/// The game object name.
	/// </returns>
	public string GetGameObjectName()
	{
		return m_GameObjectName;
	}
	
	/// <summary>
	/// Sets the name of the game object.
	/// </summary>
	/// <param name='a_Name'>
	/// A_ name.
	/// </param>
	public void SetGameObjectName(string a_Name)
	{
		// Only the name changes; with the flag set, Process keeps using the cached object.
		m_GameObjectName = a_Name;
	}


	/// <summary>
	/// Gets the parameters.
	/// </summary>
	/// <returns>
	/// The parameters.
	/// </returns>
	public string GetParameters()
	{
		return m_Parameters;
	}
	
	/// <summary>
	/// Sets the parameters.
	/// </summary>
	/// <param name='a_Params'>
	/// A_ parameters.
	/// </param>
	public void SetParameters(string a_Params)
	{
		m_Parameters = a_Params;
	}
	
	/// <summary>
	/// Gets if object in.
	/// </summary>
	/// <returns>
	/// The object in.
	/// </returns>
	public bool GetObjectIn()
	{
		return m_ObjectInScene;
	}
	
	/// <summary>
	/// Sets if object in.
	/// </summary>
	/// <param name='a_Set'>
	/// If set to <c>true</c> a_ set.
	/// </param>
	public void SetObjectIn(bool a_Set)
	{
		// Switching the flag on does not search; Process then uses whatever m_GameObject holds at
		// that point.
		m_ObjectInScene = a_Set;
	}
}
