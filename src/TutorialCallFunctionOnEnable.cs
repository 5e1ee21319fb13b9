/*
 * Sends the named message to m_Target every time this component is enabled.
 */
using UnityEngine;

public class TutorialCallFunctionOnEnable : MonoBehaviour {
	
	public GameObject m_Target;
	public string m_FunctionToCall;
	
	void OnEnable() {
		m_Target.SendMessage(m_FunctionToCall);
	}
}
