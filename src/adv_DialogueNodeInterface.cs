using System;
using System.Collections.Generic;

/// <summary>
/// The base of the game-data interfaces that action and data-check nodes call by name.
/// A subclass sets the name lists and fills the dictionaries in PopulateFunctions.
/// </summary>
public class adv_DialogueNodeInterface
{
	public string[] m_AvailableVariables;
	public string[] m_VariableTypes;
	public string[] m_AvailableMethods;
	public string[] m_MethodReturnTypes;
	public string[] m_ActionList;
	public CustomWindows[] m_OpenCustomWindowM;
	public CustomWindows[] m_OpenCustomWindowA;

	/// <summary> The object the delegates are bound to. </summary>
	public object m_InterfaceObject;

	/// <summary> Whether the dictionaries are filled. </summary>
	protected bool m_Populated = false;

	protected Dictionary<string, Action<string>> m_Actions;
	protected Dictionary<string, Func<string, int>> m_IntFunctions;
	protected Dictionary<string, Func<string, bool>> m_BoolFunctions;
	protected Dictionary<string, Func<string, string>> m_StringFunctions;
	protected Dictionary<string, Func<string, float>> m_FloatFunctions;

	protected virtual void PopulateFunctions()
	{
		m_Actions = new Dictionary<string, Action<string>>();
		m_IntFunctions = new Dictionary<string, Func<string, int>>();
		m_BoolFunctions = new Dictionary<string, Func<string, bool>>();
		m_StringFunctions = new Dictionary<string, Func<string, string>>();
		m_FloatFunctions = new Dictionary<string, Func<string, float>>();
	}

	public void CallAction(string a_Method, string a_Argument)
	{
		Action<string> action = Find(m_Actions, a_Method);
		if (action != null)
		{
			action(a_Argument);
		}
	}

	public bool CallBoolFn(string a_Method, string a_Argument)
	{
		Func<string, bool> fn = Find(m_BoolFunctions, a_Method);
		return fn != null ? fn(a_Argument) : false;
	}

	public string CallStringFn(string a_Method, string a_Argument)
	{
		Func<string, string> fn = Find(m_StringFunctions, a_Method);
		return fn != null ? fn(a_Argument) : string.Empty;
	}

	public int CallIntFn(string a_Method, string a_Argument)
	{
		Func<string, int> fn = Find(m_IntFunctions, a_Method);
		return fn != null ? fn(a_Argument) : 0;
	}

	public float CallFloatFn(string a_Method, string a_Argument)
	{
		Func<string, float> fn = Find(m_FloatFunctions, a_Method);
		return fn != null ? fn(a_Argument) : 0.0f;
	}

	private T Find<T>(Dictionary<string, T> a_Functions, string a_Method) where T : class
	{
		T fn;
		if (!m_Populated || a_Method == null || !a_Functions.TryGetValue(a_Method, out fn))
		{
			UnityEngine.Debug.LogError("Dialogue interface " + GetType().Name + " has no function [" + a_Method + "].");
			return null;
		}
		return fn;
	}
}
