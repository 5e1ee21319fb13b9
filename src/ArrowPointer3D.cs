/*
 * Shows a 3D arrow at the start of a path for a limited time, then hides or destroys it. Show aims
 * the arrow from the first waypoint toward the second and arms a timer. Update advances that timer
 * with scrTimeKeeper's delta time. It then either turns the arrow toward the camera
 * (m_AnimateOnly) or slides it back and forth along the path while spinning m_RotaterTransform.
 * Hide clears every timer, so the arrow stays hidden until Show runs again.
 */
using UnityEngine;

public class ArrowPointer3D : MonoBehaviour
{
	#region Configs
	
	public float m_InitialPositionOffset = 8;
    public float m_PointDistance = 2;
	public float m_PointDuration = 2;
	public float m_RotationAmount = 1;
	public float m_YValue = 1.5f;

    public Transform m_RotaterTransform;

    public bool m_AnimateOnly = false;
	
	#endregion
	
	#region Internal properties
	
	private float m_TimeToShowFor = 0;
	private float m_TimeShownForCurrently = 0;
	
	private float m_PointTimer = 0;
	private Vector3 m_StartPosition;
	private Vector3 m_Direction;

    [HideInInspector] public bool m_DestroyWhenHiding = false;

    #endregion

    #region Unity events

    private void Awake()
    {
        // Starting hidden with m_TimeToShowFor at zero keeps the object inactive until Show is
        // called.
        Hide();
    }

    private void Update()
    {
        m_TimeShownForCurrently += scrTimeKeeper.Instance.f_deltaTime;
        if(m_TimeShownForCurrently >= m_TimeToShowFor)
        {
            Hide(m_DestroyWhenHiding);
            return;
        }

        if (m_AnimateOnly)
        {
            Vector3 directionFromCamera = Camera.mainCamera.transform.position - transform.position;
            directionFromCamera.y = 0;
            transform.forward = directionFromCamera;
            return;
        }
        
        m_PointTimer += scrTimeKeeper.Instance.f_deltaTime;
        
        // Wraps the timer into [0, m_PointDuration); the positive check keeps a zero or negative
        // duration from looping forever.
        while (m_PointDuration > 0 && m_PointTimer >= m_PointDuration)
        {
            m_PointTimer -= m_PointDuration;
        }

        if (m_PointDuration > 0 && m_PointDistance != 0)
        {
            Vector3 pointA = m_StartPosition + (m_Direction * m_PointDistance);
            Vector3 pointB = m_StartPosition - (m_Direction * m_PointDistance);
            // PingPong of timer*2/duration runs 0 to 1 and back to 0 once per duration, so the
            // arrow goes from pointA to pointB and back; with duration 2, timer 1 gives 1 (at
            // pointB) and timer 0.5 gives 0.5 (midway).
            Vector3 currentPosition = Vector3.Lerp(pointA, pointB, Mathf.PingPong(m_PointTimer * 2f / m_PointDuration, 1));

            transform.position = currentPosition;
        }
        
        // Spins the child by m_RotationAmount degrees each frame; the amount is not scaled by
        // time.
        m_RotaterTransform.Rotate(0, m_RotationAmount, 0);
    }

    #endregion

    #region Public interface

    public void Hide(bool a_Destroy = false)
    {
        gameObject.SetActive(false);

        m_TimeToShowFor = 0;
        m_TimeShownForCurrently = 0;
        m_PointTimer = 0;
        if (a_Destroy) Destroy(gameObject); 
    }

    public void Show(PathTD a_Path, float a_TimeToShowFor = 5.0f)
    {
        m_TimeToShowFor = a_TimeToShowFor;
        m_TimeShownForCurrently = 0;
        m_PointTimer = 0;

        // With fewer than two waypoints only a warning is logged, and the arrow is still activated
        // with its previous position and direction.
        if (a_Path.waypoints == null || a_Path.waypoints.Length < 2)
        {
            Debug.LogWarning("Path ["+a_Path+"] doesnt have enough waypoionts to draw an arrow properly!", a_Path);
        }else{
            Transform firstWaypoint = a_Path.waypoints[0];
            Transform secondWaypoint = a_Path.waypoints[1];
            m_Direction = secondWaypoint.position - firstWaypoint.position;
            m_Direction.y = 0;
            m_Direction.Normalize();
            
            m_StartPosition = firstWaypoint.position + (m_Direction * m_InitialPositionOffset);

            PathIndicator myPathIndicator = a_Path.gameObject.GetComponent<PathIndicator>();
            if(myPathIndicator != null)
            {
                // Height is m_YValue above the second waypoint plus the indicator's heightOffset;
                // without an indicator it is m_YValue in world space.
                m_StartPosition.y = m_YValue + myPathIndicator.heightOffset + secondWaypoint.position.y;
            }
            else
            {
                m_StartPosition.y = m_YValue;
            }
            
            if (m_AnimateOnly)
            {
                Animation animationComp = GetComponentInChildren<Animation>();
                transform.position = m_StartPosition;
                animationComp.Play();
            }
            else
            {
                Vector3 pointA = m_StartPosition + (m_Direction * m_PointDistance);
                Vector3 pointB = m_StartPosition - (m_Direction * m_PointDistance);
                Vector3 currentPosition = Vector3.Lerp(pointA, pointB, Mathf.PingPong(scrTimeKeeper.Instance.f_realTime * 1.5f, 1));
                transform.position = currentPosition;

                // The arrow faces back toward the first waypoint, opposite the path direction.
                transform.forward = -m_Direction;
            }
        }
        
        gameObject.SetActive(true);
    }

    #endregion
}
