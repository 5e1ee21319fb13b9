/*
 * Only stores three inspector values; Start and Update are empty, so nothing here acts on them.
 */
using UnityEngine;

public class TeleportWaypoint : MonoBehaviour 
{
	public float m_InvincibleForSeconds = 0;
	public float m_FreezeForSeconds = 0;
	
	public bool m_Teleport = true;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
