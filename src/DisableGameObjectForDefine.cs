/*
 * Deactivates this object on enable when whether any listed build define is present equals
 * m_DisableIfHasDefine; an empty list counts as none present.
 */
using UnityEngine;

public class DisableGameObjectForDefine : MonoBehaviour
{
	public string[] m_DefinesToDisableOn;
	public bool m_DisableIfHasDefine = true;

	void OnEnable()
	{
		bool disable = false;
		
		foreach(string define in m_DefinesToDisableOn)
		{
			if(jalvibexBuildHelper.HasDefine(define))
			{
				disable = true;
				break;
			}
		}
		
		if(disable == m_DisableIfHasDefine) gameObject.SetActive(false);
	}
}
