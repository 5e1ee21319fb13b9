/*
 * On Start, reparents this object under m_NewParent, if one is set, and snaps it to the parent's
 * origin at unit scale.
 */
using UnityEngine;

public class ChangeParentOnStart : MonoBehaviour {
	
	public Transform m_NewParent;
	
	// Use this for initialization
	void Start () {
		
		if (m_NewParent != null) {
			transform.parent = m_NewParent;
			transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero;
		}
	}
}
