/*
 * Sets m_Target active when this component is enabled and inactive when it is disabled, the other
 * way round when m_Inverse is set.
 */
using UnityEngine;

public class CopyActive : MonoBehaviour 
{
    public GameObject m_Target;
    public bool m_Inverse = false;
	
	void OnEnable() 
	{
		if(m_Target != null) 
		{
            m_Target.SetActive(!m_Inverse);
		}
	}
	
	void OnDisable() 
	{
        if (m_Target != null) 
		{
            m_Target.SetActive(m_Inverse);
		}
	}
}
