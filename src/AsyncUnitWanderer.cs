/*
 * Moves a decorative unit between random waypoints in a wait-then-walk loop and wobbles it around
 * z while it walks. Update drives the two states. Waiting counts a random delay down and then
 * picks a new target. Walking steps toward the target at constant speed until it is close enough,
 * which starts a new wait. Target picking skips the current waypoint, null waypoints and any pair
 * listed in m_InvalidWaypointConnections. Time comes from scrTimeKeeper rather than Unity's Time.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An unordered pair of waypoints the unit may not walk between; both orders are matched.
/// </summary>
[System.Serializable]
public class TransformPair
{
	public Transform m_Transform1 = null;
	public Transform m_Transform2 = null;
}

public class AsyncUnitWanderer : MonoBehaviour
{
	public Transform m_UnitTransform = null;
	public Transform m_UnitRotationTransform = null;
	public float m_MinWaitTime = 1f;
	public float m_MaxWaitTime = 3f;
	public float m_ZRotationAmount = 10f;
	public float m_ZRotationDuration = 0.5f;	// seconds
	private float m_ZRotationTimeElapsed = 0f;
	public float m_MoveSpeed = 1f;	// units per second
	/// <summary>
	/// Compared against squared distance, so the arrival radius is sqrt(0.0025) = 0.05 units.
	/// </summary>
	private float m_MinDistance = 0.0025f;
	
	public Transform[] m_Waypoints = null;
	
	public List<TransformPair> m_InvalidWaypointConnections = null;

	/// <summary>
	/// Index into m_Waypoints of the last chosen target; -1 before any pick.
	/// </summary>
	private int m_CurrentTransformIndex = -1;
	private Transform m_CurrentTargetTransform = null;
	/// <summary>
	/// Seconds left to wait while Waiting.
	/// </summary>
	private float m_TimeToWaitFor = -1f;
	
	public enum AsyncUnitState
	{
		Waiting,
		Walking,
	}
	
	public AsyncUnitState m_State = AsyncUnitState.Waiting;
	
	public UILabel m_CountLabel = null;
	
	protected void Start()
	{
		ResetPosition();
	}
	
	public void Activate()
	{
		// Only resets when switching the object on; an already active unit keeps its position.
		if ( !gameObject.activeSelf )
		{
			gameObject.SetActive( true );
			ResetPosition();
		}
	}
	
	public void Deactivate()
	{
		gameObject.SetActive( false );
	}
		
	private void ResetPosition()
	{
		// Avoid index -1 means no waypoint is excluded; the unit teleports to the chosen waypoint
		// and then enters Waiting.
		m_CurrentTargetTransform = GetRandomTransform( -1 );
		m_UnitTransform.position = m_CurrentTargetTransform.position;
		
		OnReachedTargetPoint();
	}
	
	protected void Update()
	{
		float dt = scrTimeKeeper.Instance.f_deltaTime;

		if ( m_State == AsyncUnitState.Walking )
		{
			// A missing or destroyed target ends the walk and starts a wait.
			if ( m_CurrentTargetTransform == null )
			{
				OnReachedTargetPoint();
			}
			else
			{
				Vector3 directionToMove = m_CurrentTargetTransform.position - m_UnitTransform.position;
				directionToMove.Normalize();
				
				// Constant speed: with m_MoveSpeed 1 and dt 0.02, the unit moves 0.02 units that
				// frame.
				Vector3 movementDelta = Vector3.ClampMagnitude( directionToMove * dt * m_MoveSpeed, Vector3.Distance( m_CurrentTargetTransform.position, m_UnitTransform.position ) );
				m_UnitTransform.position += movementDelta; 
	
				m_ZRotationTimeElapsed += dt;
				
				SetZRotation();
				
				if ( Vector3.SqrMagnitude( m_CurrentTargetTransform.position - m_UnitTransform.position ) <= m_MinDistance )
				{
					OnReachedTargetPoint();
				}
			}
		}
		else if ( m_State == AsyncUnitState.Waiting )
		{
			m_TimeToWaitFor -= dt;
			if ( m_TimeToWaitFor <= 0 )
			{
				StartMovingToNewPoint();
			}
		}
	}
	
	private void StartMovingToNewPoint()
	{
		m_State = AsyncUnitState.Walking;
		m_CurrentTargetTransform = GetRandomTransform();
		// Turns the whole unit toward the target; the wobble is applied separately to
		// m_UnitRotationTransform.
		m_UnitTransform.LookAt( m_CurrentTargetTransform );
	}
	
	/// <summary>
	/// Resets the wobble to time zero so the unit stands untilted, then waits a random time between
	/// m_MinWaitTime and m_MaxWaitTime.
	/// </summary>
	private void OnReachedTargetPoint()
	{
		m_CurrentTargetTransform = null;
		m_ZRotationTimeElapsed = 0f;
		SetZRotation();
        m_TimeToWaitFor = Random.Range( m_MinWaitTime, m_MaxWaitTime );
		m_State = AsyncUnitState.Waiting;	
	}
	
	public void SetAlpha( float a_Alpha )
	{
		m_CountLabel.alpha = a_Alpha;
	}
	
	public void SetCountLabel( int a_Count )
	{
		SetCountLabel( a_Count.ToString() );
	}
	
	public void SetCountLabel( string a_Count )
	{
		m_CountLabel.text = a_Count;
	}
	
	/// <summary>
	/// Maps elapsed time to a triangle wave between +amount and -amount with period
	/// m_ZRotationDuration, shifted a quarter period so it starts at zero tilt. For example, with
	/// duration 0.5 and elapsed 0, the slice is 0.125 and t is 0.25; PingPong gives 0.25, doubled
	/// to 0.5, so Lerp gives 0. With elapsed 0.125, t reaches 1, giving -amount. A duration of 0
	/// holds the tilt at 0.
	/// </summary>
	private void SetZRotation()
	{
		float timeSlice = m_ZRotationTimeElapsed;
		if ( m_ZRotationDuration != 0 )
		{
			timeSlice += ( m_ZRotationDuration/4f );
			while ( timeSlice > m_ZRotationDuration )
				timeSlice -= m_ZRotationDuration;
		}
		 
		float t = 0.25f;
		if ( m_ZRotationDuration != 0 )
		{
			t = timeSlice / m_ZRotationDuration;
		}
		 
		t = Mathf.PingPong( t, 0.5f );
		t = t * 2f;
				
		Vector3 localRotation = m_UnitRotationTransform.eulerAngles;
		localRotation.z = Mathf.Lerp( m_ZRotationAmount, -m_ZRotationAmount, t );
		m_UnitRotationTransform.eulerAngles = localRotation;
	}
	
	private Transform GetRandomTransform()
	{
		return GetRandomTransform( m_CurrentTransformIndex );
	}
	
	/// <summary>
	/// Collects candidate indexes, skipping the avoided index, null waypoints and blocked pairs
	/// from the avoided waypoint; an out-of-range avoid index gives a null from-waypoint. With no
	/// candidates it returns this object's own transform and leaves m_CurrentTransformIndex
	/// unchanged.
	/// </summary>
	private Transform GetRandomTransform( int a_AvoidIndex )
	{
		List<int> availableIndexes = new List<int>();
		for ( int i = 0; i < m_Waypoints.Length; i++ )
		{
			if ( i == a_AvoidIndex )
				continue;
			
			if ( m_Waypoints[i] == null )
				continue;
			
			bool isValid = true;

			Transform fromWaypoint = null;
			if ( a_AvoidIndex >= 0 && a_AvoidIndex < m_Waypoints.Length )
				fromWaypoint = m_Waypoints[a_AvoidIndex];
				
			Transform toWaypoint = m_Waypoints[i];
			
			foreach ( TransformPair pair in m_InvalidWaypointConnections )
			{
				// Only check if the point is valid, invalid waypoints are deactivated.
				if ( ( pair.m_Transform1 == fromWaypoint && pair.m_Transform2 == toWaypoint ) || 
					( pair.m_Transform2 == fromWaypoint && pair.m_Transform1 == toWaypoint ) )
				{
					isValid = false;
					break;
				}
			}
			
			if ( isValid )
				availableIndexes.Add( i );
		}
		
		if ( availableIndexes.Count == 0 )
		{
			Debug.LogWarning( "No transforms available!" );
			return transform;
		}
		
		// Move the pointer to the next random index and return it. Note this isnt an array index.
		int pointer = Random.Range( 0, availableIndexes.Count );
		
		pointer = Mathf.Clamp( pointer, 0, availableIndexes.Count );
		// Recorded so the next parameterless call avoids this waypoint.
		m_CurrentTransformIndex = availableIndexes[pointer];
		
		return m_Waypoints[availableIndexes[pointer]];
	}
}
