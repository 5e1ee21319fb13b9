using UnityEngine;

/// <summary>
/// The enums the data-check and action nodes are written with, and the interfaces they call.
/// </summary>
public static class adv_DialogueNodeStructs
{
	public enum Operator { EQUAL, NOT_EQUAL, GREATER_EQUAL, LESS_EQUAL, GREATER_THAN, LESS_THAN, COUNT }

	public enum ValueTypes { BOOL, STRING, INT, FLOAT, COUNT }

	/// <summary> One value per interface class. </summary>
	public enum InterfaceTypes { DIALOGUE, COUNT }

	public static InterfaceTypes GetInterfaceType(string a_Name)
	{
		for (int i = 0; i < (int)InterfaceTypes.COUNT; i++)
		{
			if (((InterfaceTypes)i).ToString("f") == a_Name)
			{
				return (InterfaceTypes)i;
			}
		}
		Debug.LogWarning("Unknown dialogue interface [" + a_Name + "], " + ((InterfaceTypes)0).ToString("f") + " is used.");
		return (InterfaceTypes)0;
	}

	/// <summary> The interface object of that type, made on first use. </summary>
	public static adv_DialogueNodeInterface GetInterface(InterfaceTypes a_Type)
	{
		switch (a_Type)
		{
			case InterfaceTypes.DIALOGUE:
				// Bound to the current manager: a new one (after a reload) gets a new interface.
				if (adv_DialogueDialogueInterface.m_DlgInterface == null || adv_DialogueDialogueInterface.m_DlgInterface.m_InterfaceObject != (object)adv_DialogueManager.m_DialogueManager)
				{
					new adv_DialogueDialogueInterface();
				}
				return adv_DialogueDialogueInterface.m_DlgInterface;
		}
		return null;
	}
}
