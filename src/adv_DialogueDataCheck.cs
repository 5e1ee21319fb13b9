/*
 * Runs a branching dialogue node: it calls a query method on an interface object, compares the
 * result with a stored value using an operator, and makes the true or false child the next node
 * before telling the manager to continue. Bool, int and float results become a float for a
 * three-way numeric comparison, while string results use a case-insensitive string compare.
 * Initialise turns operator and value-type names into enum values through two static lookup
 * tables, which the first call builds and all instances share. It also parses the comparison value
 * according to its type, and ToXML writes the node back in the same text forms. The setters let
 * each field be edited separately.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security;
using Operator = adv_DialogueNodeStructs.Operator;
using ValueTypes = adv_DialogueNodeStructs.ValueTypes;

/// <summary>
/// Adventure Kit Dialogue Data Check Node.
/// This node type performs a boolean equation (a function call) and switches to its child nodes based on the result.
/// </summary>
public class adv_DialogueDataCheck : adv_DialogueNode
{
	/// <summary>
	/// Both tables stay null until the first Initialise on any instance, so SetValueType(string)
	/// needs such a call to have happened first.
	/// </summary>
	public static Dictionary<string,Operator> m_OperatorDictionary = null;
	public static Dictionary<string,ValueTypes> m_ValueDictionary = null;

	/// <summary>
	/// The interface we are call our data from.
	/// </summary>
	private adv_DialogueNodeStructs.InterfaceTypes m_Interface;

	/// <summary>
	/// The method name to invoke.
	/// </summary>
	/// <value>
	/// The name of the method to be invoked when the node is evaluated.
	/// </value>
	private string m_MethodToInvoke;

	/// <summary>
	/// The parameters.
	/// </summary>
	private string m_Parameters;

	/// <summary>
	/// The operator used to check the value.
	/// </summary>
	private Operator m_Operator = Operator.EQUAL;

	/// <summary>
	/// The value to compare to.
	/// </summary>
	private float m_Value = 0;

	/// <summary>
	/// If our comparision is a string, set that value here
	/// </summary>
	private string m_ValueIfString;

	/// <summary>
	/// The true child.
	/// </summary>
	private int m_TrueChild;

	/// <summary>
	/// The false child.
	/// </summary>
	private int m_FalseChild;

	/// <summary>
	/// The type of the value.
	/// </summary>
	private ValueTypes m_ValueType = ValueTypes.BOOL;

	/// <summary>
	/// Whether this is a variable check.
	/// </summary>
	private bool m_IsVariableCheck = false;

	/// <summary>
	/// The interface object we are using to call the check.
	/// </summary>
	private adv_DialogueNodeInterface m_InterfaceObject;

	/// <summary>
	/// The adventure kit dialogue data check node.
	/// </summary>
	public adv_DialogueDataCheck()
	{
	}

	/// <summary>
	/// Process this node.
	/// </summary>
	public override void Process()
	{
		// Holds the numeric result for BOOL, INT and FLOAT alike, not only for bools.
		float boolvalue = 0.0f;
		string stringvalue = string.Empty;

		bool result = false;
		int compareResult = 0;

		switch(m_ValueType)
		{
			case ValueTypes.BOOL:
			bool currentvalue = m_InterfaceObject.CallBoolFn(m_MethodToInvoke, m_Parameters);
			if(currentvalue)
			{
				// Mapping true to 1 and false to 0 matches Initialise, which stores a bool
				// comparison value as 0 or 1.
				boolvalue = 1;
			}else{
				boolvalue = 0;
			}
			break;
			case ValueTypes.STRING:
			stringvalue = m_InterfaceObject.CallStringFn(m_MethodToInvoke, m_Parameters);
			break;
			case ValueTypes.INT:
			// An int result is cast to int and then held as a float for the shared numeric
			// comparison.
			boolvalue = (int)m_InterfaceObject.CallIntFn(m_MethodToInvoke, m_Parameters);
			break;
			case ValueTypes.FLOAT:
			boolvalue = m_InterfaceObject.CallFloatFn(m_MethodToInvoke, m_Parameters);
			break;
			case ValueTypes.COUNT:
			// COUNT is the enum's end marker, not a real type; it logs, and the comparison then
			// runs with a numeric result of 0.
			jalvibexDebug.Log("ValueType set to Count in check for: " + m_Interface.ToString("f") + ", " + m_MethodToInvoke, 3, "UNGROUPED");
			break;
		}
		/// Compare the result quickly with the comparitor 'value'. compareResult is a tri-state value, 1 is greater than, 0 is equal, -1 is less than.
		if(m_ValueType == ValueTypes.STRING)
		{
			// With ignoreCase true, "Door" against "door" gives 0; the result can be any negative
			// or positive number, but the operator cases below test only its sign.
			compareResult = string.Compare(stringvalue, m_ValueIfString, true);
		}else if(boolvalue > m_Value)
		{
			// Example: a result of 7 against a value of 5 gives 1, so GREATER_THAN and
			// GREATER_EQUAL are true.
			compareResult = 1;
		}else if(boolvalue < m_Value)
		{
			// Example: a result of 3 against a value of 5 gives -1, so LESS_THAN, LESS_EQUAL and
			// NOT_EQUAL are true.
			compareResult = -1;
		}else{
			compareResult = 0;
		}
		/// Using the operator, passed in result and boolean equation, determine which node to go to.
		switch(m_Operator)
		{
			case Operator.EQUAL:
			result = (compareResult == 0);
			break;
			case Operator.NOT_EQUAL:
			result = (compareResult != 0);
			break;
			case Operator.GREATER_EQUAL:
			result = (compareResult >= 0);
			break;
			case Operator.LESS_EQUAL:
			result = (compareResult <= 0);
			break;
			case Operator.GREATER_THAN:
			result = (compareResult > 0);
			break;
			case Operator.LESS_THAN:
			result = (compareResult < 0);
			break;
			case Operator.COUNT:
			// With COUNT, result stays false, so the false child is taken.
			jalvibexDebug.Log("Operator set to Count in check for: " + m_Interface.ToString("f") + ", " + m_MethodToInvoke, 3, "UNGROUPED");
				break;
		}

		if(result) /// True
		{
			// The next index is overwritten on every run, so it always reflects the most recent
			// evaluation.
			m_Sibling = m_TrueChild;
		}else{		/// False
			m_Sibling = m_FalseChild;
		}
		
		// The branch is set before Continue, so it is already in place when the manager moves on.
		adv_DialogueManager.m_DialogueManager.Continue();
	}

	/// <summary>
	/// Initialise the specified node parameters
	/// </summary>
	/// <param name='a_Interface'>
	/// A_ interface.
	/// </param>
	/// <param name='a_Method'>
	/// A_ method.
	/// </param>
	/// <param name='a_Parameters'>
	/// A_ parameters.
	/// </param>
	/// <param name='a_Operator'>
	/// A_ operator.
	/// </param>
	/// <param name='a_ValueType'>
	/// A_ value type.
	/// </param>
	/// <param name='a_Value'>
	/// A_ value.
	/// </param>
	/// <param name='a_TrueChild'>
	/// A_ true child.
	/// </param>
	/// <param name='a_FalseChild'>
	/// A_ false child.
	/// </param>
	/// <param name='a_Tree'>
	/// A_ parent tree.
	/// </param>
	public void Initialise(string a_Interface, bool _IsVariableCheck, string a_Method, string a_Parameters, string a_Operator, string a_ValueType, string a_Value, int a_TrueChild, int a_FalseChild, adv_DialogueTree a_Tree)
	{
		if(m_OperatorDictionary == null)
		{
			m_OperatorDictionary = new Dictionary<string,adv_DialogueNodeStructs.Operator>();
			// Keys are the enum names as written by ToString("f"), e.g. "EQUAL". The loop covers
			// every value from EQUAL up to but not including COUNT, which relies on those values
			// being consecutive integers.
			for(int i = (int)Operator.EQUAL; i < (int)Operator.COUNT; i ++)
			{
				m_OperatorDictionary.Add(((Operator)i).ToString("f"), (Operator)i);
			}
		}
		if(m_ValueDictionary == null)
		{
			m_ValueDictionary = new Dictionary<string,adv_DialogueNodeStructs.ValueTypes>();
			for(int i = (int)ValueTypes.BOOL; i <(int) ValueTypes.COUNT; i ++)
			{
				m_ValueDictionary.Add(((ValueTypes)i).ToString("f"), (ValueTypes)i);
			}
		}
		m_IsVariableCheck = _IsVariableCheck;
		m_Tree = a_Tree;
		m_MethodToInvoke = a_Method;
		m_Parameters = a_Parameters;
		m_TrueChild = a_TrueChild;
		m_FalseChild = a_FalseChild;
		
		// If the name is not found, TryGetValue sets m_Operator to the enum's zero value rather
		// than keeping the field's initial value; the same holds for m_ValueType below.
		m_OperatorDictionary.TryGetValue(a_Operator, out m_Operator);
		m_ValueDictionary.TryGetValue(a_ValueType, out m_ValueType);
		
		switch(m_ValueType)
		{
			case ValueTypes.BOOL:
			// Only the exact text "false" gives 0; anything else, including "False" or an empty
			// string, counts as true.
			if(a_Value == "false")
			{
				m_Value = 0;
			}else{
				m_Value = 1;
			}
			break;
			case ValueTypes.STRING:
			m_ValueIfString = a_Value;
			break;
			case ValueTypes.INT:
			int intValue;
			// If parsing fails, m_Value keeps its previous value, which is 0 on a new node.
			if(!int.TryParse(a_Value,out intValue))
			{
				jalvibexDebug.LogError("Int Parse failed!", 3, "UNGROUPED");
			}else{
				m_Value = intValue;
			}
			break;
			case ValueTypes.FLOAT:
			// float.TryParse uses the current culture and writes 0 into m_Value when it fails.
			if(!float.TryParse(a_Value, out m_Value))
			{
				jalvibexDebug.LogError("Float Parse failed!", 3, "UNGROUPED");
			}
			break;
		}
		
		m_Interface = adv_DialogueNodeStructs.GetInterfaceType(a_Interface);
		m_InterfaceObject = adv_DialogueNodeStructs.GetInterface(m_Interface);
	}

	/// <summary>
	/// Return the current node as XML.
	/// </summary>
	/// <returns>
	/// The current node as XML.
	/// </returns>
	public override string ToXML ()
	{
		string ret = string.Empty;
		ret += "	" + "<node type = \"datacheck\">\n";
		ret += "		" + "<interface>" + m_Interface.ToString("f") + "</interface>\n";
		// Written as lower-case "true" or "false".
		ret += "		" + "<isVariableCheck>" + m_IsVariableCheck.ToString().ToLower() + "</isVariableCheck>\n";
		ret += "		" + "<function>" + SecurityElement.Escape(m_MethodToInvoke) + "</function>\n";
		ret += "		" + "<parameters>" + SecurityElement.Escape(m_Parameters) + "</parameters>\n";
		ret += "		" + "<operator>" + m_Operator.ToString("f") + "</operator>\n";
		ret += "		" + "<valuetype>" + m_ValueType.ToString("f") + "</valuetype>\n";
		string converted_value = string.Empty;
		switch(m_ValueType)
		{
			case ValueTypes.BOOL:
			// Only exactly 0 is written as "false", which matches how Initialise reads it back.
			if(m_Value == 0)
			{
				converted_value = "false";
			}else{
				converted_value = "true";
			}
			break;
			case ValueTypes.FLOAT:
			// INT and FLOAT both write the stored float, e.g. 7 becomes "7"; the number format
			// follows the current culture.
			converted_value = m_Value.ToString();
			break;
			case ValueTypes.INT:
			converted_value = m_Value.ToString();
			break;
			case ValueTypes.STRING:
			converted_value = m_ValueIfString;
			break;
		}
		ret += "		" + "<value>" + SecurityElement.Escape(converted_value) + "</value>\n";
		ret += "		" + "<truechild>" + m_TrueChild.ToString() + "</truechild>\n";
		ret += "		" + "<falsechild>" + m_FalseChild.ToString() + "</falsechild>\n";
		ret += "	" + "</node>\n";
		return ret;
	}

	/// <summary>
	/// Gets the interface.
	/// </summary>
	/// <returns>
	/// The interface.
	/// </returns>
	public adv_DialogueNodeStructs.InterfaceTypes GetInterface()
	{
		return m_Interface;
	}

	/// <summary>
	/// Sets the type of the interface.
	/// </summary>
	/// <param name='a_InterfaceType'>
	/// A_ interface type.
	/// </param>
	public void SetInterface(adv_DialogueNodeStructs.InterfaceTypes a_InterfaceType)
	{
		m_Interface = a_InterfaceType;
		m_InterfaceObject = adv_DialogueNodeStructs.GetInterface(m_Interface);
	}

	/// <summary>
	/// Gets the operator.
	/// </summary>
	/// <returns>
	/// The operator.
	/// </returns>
	public Operator GetOperator()
	{
		return m_Operator;
	}

	/// <summary>
	/// Sets the operator.
	/// </summary>
	/// <param name='a_Operator'>
	/// A_ operator.
	/// </param>
	public void SetOperator(Operator a_Operator)
	{
		m_Operator = a_Operator;
	}

	/// <summary>
	/// Gets the type of the value.
	/// </summary>
	/// <returns>
	/// The value type.
	/// </returns>
	public ValueTypes GetValueType()
	{
		return m_ValueType;
	}

	/// <summary>
	/// Sets the type of the value.
	/// </summary>
	/// <param name='a_ValueType'>
	/// A_ value type.
	/// </param>
	public void SetValueType(ValueTypes a_ValueType)
	{
		m_ValueType = a_ValueType;
	}

	/// <summary>
	/// Sets the type of the value.
	/// </summary>
	/// <param name='a_ValueType'>
	/// A_ value type.
	/// </param>
	public void SetValueType(string a_ValueType)
	{
		// A name that is not found logs an error and resets the type to the enum's zero value.
		bool retval = m_ValueDictionary.TryGetValue(a_ValueType, out m_ValueType);
		if(!retval)
		{
			jalvibexDebug.LogError("Failed to get return type!", 3, "UNGROUPED");
		}
	}

	/// <summary>
	/// Gets the value IF string.
	/// </summary>
	/// <returns>
	/// The value IF string.
	/// </returns>
	public string GetValueIfString()
	{
		return m_ValueIfString;
	}

	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <returns>
	/// The value.
	/// </returns>
	public float GetValue()
	{
		return m_Value;
	}

	/// <summary>
	/// Gets the value as bool.
	/// </summary>
	/// <returns>
	/// The value as bool.
	/// </returns>
	public bool GetValueAsBool()
	{
		// Any nonzero value, not only 1, counts as true.
		if(m_Value == 0)
		{
			return false;
		}else{
			return true;
		}
	}
	
	/// <summary>
	/// Sets the value.
	/// </summary>
	/// <param name='a_Value'>
	/// A_ value.
	/// </param>
	public void SetValue(string a_Value)
	{
		// Only the string comparison value changes; the numeric value and the value type stay as
		// they are.
		m_ValueIfString = a_Value;
	}

	/// <summary>
	/// Sets the value.
	/// </summary>
	/// <param name='a_Value'>
	/// A_ value.
	/// </param>
	public void SetValue(int a_Value)
	{
		m_Value = a_Value;
	}

	/// <summary>
	/// Sets the value.
	/// </summary>
	/// <param name='a_Value'>
	/// A_ value.
	/// </param>
	public void SetValue(float a_Value)
	{
		m_Value = a_Value;
	}

	/// <summary>
	/// Sets the value.
	/// </summary>
	/// <param name='a_Value'>
	/// A_ value.
	/// </param>
	public void SetValue(bool a_Value)
	{
		if(a_Value)
		{
			m_Value = 1;
		}else{
			m_Value = 0;
		}
	}

	/// <summary>
	/// Gets if is variable check.
	/// </summary>
	/// <returns>
	/// The is variable check.
	/// </returns>
	public bool GetIsVariableCheck()
	{
		return m_IsVariableCheck;
	}
	
	/// <summary>
	/// Sets if is variable check.
	/// </summary>
	/// <param name='a_IsVariableCheck'>
	/// Is variable check.
	/// </param>
	public void SetIsVariableCheck(bool a_IsVariableCheck)
	{
		m_IsVariableCheck = a_IsVariableCheck;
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
	/// Gets the index of the node to jump to if this node returns true.
	/// </summary>
	/// <returns>
	/// The index.
	/// </returns>
	public int GetTrueChild()
	{
		return m_TrueChild;
	}

	/// <summary>
	/// Sets the index of the node to jump to if this node returns true.
	/// </summary>
	/// <param name='a_TrueChild'>
	/// A_ true child index.
	/// </param>
	public void SetTrueChild(int a_TrueChild)
	{
		m_TrueChild = a_TrueChild;
	}

	/// <summary>
	/// Gets the index of the node to jump to if this node returns false.
	/// </summary>
	/// <returns>
	/// The index.
	/// </returns>
	public int GetFalseChild()
	{
		return m_FalseChild;
	}

	/// <summary>
	/// Sets the index of the node to jump to if this node returns false.
	/// </summary>
	/// <param name='a_FalseChild'>
	/// A_ false child.
	/// </param>
	public void SetFalseChild(int a_FalseChild)
	{
		m_FalseChild = a_FalseChild;
	}
}
