/*
 * Orbits a camera around the world origin while keeping it aimed at a target, driven by one-finger
 * or mouse drags and two-finger pinches. LateUpdate first applies this frame's rotation and zoom
 * amounts, using the decaying Last values as momentum when there is no fresh input. It then
 * re-aims the camera, pulls it within a height-based distance, zooms, and only afterwards reads
 * input to set the amounts for the next frame. Because the amounts are zeroed between those two
 * halves, input takes effect one frame later. All motion uses real delta time.
 */
using UnityEngine;
/***********************************************************************
 * class: scrOrbitCameraTouchController
 * This camera controller attaches to the camera and keeps it looking at the target
 * while orbiting around it. Enables the player to zoom in/out 
 * using pinch gesture on touchscreens. 
 * 
 * Steps taken to move camera around screen.
 * 1. Move the camera using RotateAround the center of the Racetrack.
 * 2. Here the camera rotates in place by looking at the target and zooming along a vector towards it. 
 * 
 ***********************************************************************/
public class scrOrbitCameraTouchController : MonoBehaviour
{
	public Camera gameCamera;
	private Vector3 oneFingerSwipe = Vector3.zero;
	private Vector3 twoFingerSwipe = Vector3.zero;
	protected Vector3 rotAxis = Vector3.up;
	
	/// <summary>
	/// A one-finger press sets orbitCamBegin, and a landing second finger sets zoomCamBegin; while
	/// zoomCamBegin holds, single-finger input is skipped.
	/// </summary>
	private bool oneFingerSwiping = false;
	private bool orbitCamBegin = false;
	private bool zoomCamBegin = false;
	private bool dragging = false;
	
	/// <summary>
	/// Input sets the per-frame amounts, which are reset every frame; the matching Last fields keep
	/// momentum that takes over when no input arrives. YaxisAmountLast starts at 1, so the camera
	/// spins slowly before any touch.
	/// </summary>
	protected float YaxisAmount;
	protected float YaxisAmountLast = 1.0f;
	protected float XZaxisAmount;
	protected float XZaxisAmountLast;
	protected float zoomAmount;
	protected float zoomAmountLast;
	
	public float spinFactor = 1f;
	public float minSpinFactor = 5.0f;
	
	public Transform target;
	public float poleDistance = 50f;
	
	protected float minGroundHeight = 5f;
	
	protected float distToTarget = 0f;			// the distance that the camera calculates
	/// <summary>
	/// Compared against squared distances; Awake overwrites maxZoom with 2·maxCamY², which is 7200
	/// for the default 60.
	/// </summary>
	public float minZoom = 200f;
	public float maxZoom = 1700f;
	         public float maxCamY = 60f;                    // max cam height = 60
	protected float tempmaxCamY;
	public float minCamY = 45f;
	
	private float fadeTime = 1f;
	
	
	private scrTimeKeeper sTK;					
	protected bool cameraTracking;
	
	protected TouchPhase iphase;				// Determines the current Input phase of the users finger[s].
	protected Vector3 ipos;						// Determines where on the device[ex. iPad] the position of the finger is at.
	
	
	protected Quaternion currAngle;
	protected Vector3 currPos;
	protected Vector3 currForward;
	protected Vector3 currUp;
	
	protected int currMask;						// Culling layers to View.
	
	protected bool doAutoAnim;
	protected bool wasPaused;

	
	protected Vector3 camUp;
	protected float mlerp;
	protected float slerp;
	
	protected float lerpPauseFactor;
	
	protected Transform oldTransform;
	protected Vector3 oldTarget;
	protected Vector3 targetGoal;
	protected bool tempTarget;
	
	protected bool inShake;
	
	
	
	Camera camera1, camera2;
	bool inProgress = false, swap = false;
	
	
	/************  start of void Awake ***********/
	
	/***********************************************************************
	 * void Awake()
	 * 
	 * Arguments : None
	 * Returns : None
	 ***********************************************************************/
	void Awake()
	{
		sTK = scrTimeKeeper.Instance;
		doAutoAnim = false;
		wasPaused  = false;
		currMask   = gameCamera.cullingMask;
		camUp      = Vector3.up;
		maxZoom    = maxCamY * maxCamY * 2f;
		targetGoal = target.position;
		distToTarget = 0f;
	} 
	
	/************  end of void Awake ***********/
	
	
	/************  start of void LateUpdate ***********/
	
	/***********************************************************************
	 * void LateUpdate()
	 * 
	 * Arguments : None
	 * Returns : None
	 ***********************************************************************/
	void LateUpdate()
	{
		if (XZaxisAmount == 0f) XZaxisAmount = XZaxisAmountLast;
		
		if(XZaxisAmount != 0f)
		{
			Vector3 tempVect = gameCamera.transform.position - target.position;
			tempVect.y = 0f;
			// Near the pole, within poleDistance of the target horizontally, a tilt of the sign
			// given by the camera's height side is dropped and its momentum is zeroed.
			if (  (gameCamera.transform.position.y > 0f && (tempVect.sqrMagnitude < poleDistance * poleDistance && XZaxisAmount < 0f ) ) ||
			     (gameCamera.transform.position.y <= 0f && (tempVect.sqrMagnitude < poleDistance * poleDistance && XZaxisAmount > 0f ) ) )
			{
				XZaxisAmountLast = 0f;
			}
			else
			{
				// The axis is the camera's screen-right direction in world space, found by
				// unprojecting two points 10 pixels apart on the bottom edge at the near plane.
				rotAxis = gameCamera.ScreenToWorldPoint(new Vector3(10f,0f,gameCamera.nearClipPlane)) - 
					gameCamera.ScreenToWorldPoint(new Vector3(0f,0f,gameCamera.nearClipPlane));
				gameCamera.transform.RotateAround(Vector3.zero,rotAxis,-XZaxisAmount * sTK.f_realDeltaTime * 1.5f);
			}
		}
		
		// rotationAmount
		if (YaxisAmount == 0f) YaxisAmount = YaxisAmountLast;
		
		if (YaxisAmount != 0f)
		{
			gameCamera.transform.RotateAround(Vector3.zero,camUp,YaxisAmount * 
			                                  sTK.f_realDeltaTime * 1.5f);
		} 
		// Momentum beyond ±minSpinFactor eases toward ±1 and stops easing once inside that band,
		// so some spin remains; for example, 20 with 0.02 s frames gives Lerp(20, 1, 0.06) =
		// 18.86.
		if (XZaxisAmountLast != 0f && XZaxisAmountLast > minSpinFactor)
		{
			XZaxisAmountLast = Mathf.Lerp(XZaxisAmountLast, 1f, sTK.f_realDeltaTime * 3f);
		}
		else if (XZaxisAmountLast != 0f && XZaxisAmountLast < -minSpinFactor)
		{
			XZaxisAmountLast = Mathf.Lerp(XZaxisAmountLast, -1f, sTK.f_realDeltaTime * 3f);
		}
		
		// Horizontal momentum eases the same way, at a third of the rate.
		if (YaxisAmountLast > minSpinFactor)
		{
			YaxisAmountLast = Mathf.Lerp(YaxisAmountLast, 1f, sTK.f_realDeltaTime * 1f);
		}
		else if (YaxisAmountLast < -minSpinFactor)
		{
			YaxisAmountLast = Mathf.Lerp(YaxisAmountLast, -1f, sTK.f_realDeltaTime * 1f);
		}
		
		// lerpPauseFactor climbs toward 10.1 below, so aiming blends through Slerp until the
		// factor passes 10, which takes about 1.7 s at steady frame rates; after that the camera
		// snaps to the target every frame.
		if (lerpPauseFactor < 10f)
		{
			Quaternion s_rot = gameCamera.transform.rotation;
			gameCamera.transform.LookAt(target.position,camUp);
			Quaternion t_rot = gameCamera.transform.rotation;
			gameCamera.transform.rotation = Quaternion.Slerp(s_rot,t_rot,sTK.f_realDeltaTime * lerpPauseFactor);
		}
		else
		{
			gameCamera.transform.LookAt(target.position,camUp);
			
		}
		lerpPauseFactor = Mathf.Lerp(lerpPauseFactor, 10.1f, sTK.f_realDeltaTime * 2.75f);
		
		// The allowed distance grows with height above the target; with the defaults, a height of
		// 30 gives 30/60·15·2+45 = 60.
		float currpoleDistance = 
			((gameCamera.transform.position.y - target.position.y)/maxCamY) * (maxCamY - minCamY) * 2f + minCamY;
		Vector3 temp = (target.transform.position - gameCamera.transform.position);
		// When the camera is farther than the limit, it moves forward by the excess; when it is
		// fully aimed at the target, this lands exactly on the limit.
		if (temp.sqrMagnitude > (currpoleDistance * currpoleDistance))
		{
			float diff = temp.magnitude - currpoleDistance;
			gameCamera.transform.Translate(Vector3.forward * diff);
		}
		
		// zoomAmount
		if (zoomAmount == 0f) 
		{
			zoomAmount = zoomAmountLast;
		}
		
		
		// A negative pinch moves the camera back only while its squared distance is under maxZoom,
		// and a positive pinch moves it forward only while that distance exceeds minZoom, so the
		// defaults keep it about 14 to 85 units away.
		if (zoomAmount < 0f)
		{
			if ((gameCamera.transform.position - target.position).sqrMagnitude < maxZoom)
				gameCamera.transform.Translate(Vector3.forward * sTK.f_realDeltaTime * 
				                               zoomAmount * .4f);	
			
		}
		else if (zoomAmount > 0f)
		{
			if ((gameCamera.transform.position - target.position).sqrMagnitude > minZoom)
				gameCamera.transform.Translate(Vector3.forward * sTK.f_realDeltaTime * 
				                               zoomAmount * .4f);				
		}
		
		// Zoom momentum eases toward ±1.5 while outside that band, so a released pinch keeps
		// zooming slowly.
		if (zoomAmountLast != 0f && zoomAmountLast > 1.5f)
		{
			zoomAmountLast = Mathf.Lerp(zoomAmountLast, 1.5f, sTK.f_realDeltaTime * 3f);
		}
		else if (zoomAmountLast != 0f && zoomAmountLast < -1.5f)
		{
			zoomAmountLast = Mathf.Lerp(zoomAmountLast, -1.5f, sTK.f_realDeltaTime * 3f);
		}
		
		// reset amounts
		YaxisAmount = 0f;
		XZaxisAmount = 0f;
		zoomAmount = 0f;
		
		bool GetTouch;
		// Outside the iPhone player, mouse button 0 stands in for one touch, including the release
		// frame so that Ended is seen.
		if(Application.platform != RuntimePlatform.IPhonePlayer)
		{
			GetTouch = Input.GetMouseButton(0) || Input.GetMouseButtonUp(0);
		}
		else 
		{
			GetTouch = Input.touchCount == 1;
		}
		
		if (!zoomCamBegin && GetTouch)
		{
			if(Input.touchCount == 1)
			{
				Touch t0 = Input.GetTouch(0);
				ipos = t0.position;
				iphase = t0.phase;
			}
			else
			{
				ipos = new Vector3(Input.mousePosition.x,Input.mousePosition.y);
				if (Input.GetMouseButtonDown(0)) iphase = TouchPhase.Began;
				else if(Input.GetMouseButtonUp(0)) iphase = TouchPhase.Ended;			
                else iphase = TouchPhase.Moved;
			}
			
			if (iphase == TouchPhase.Began)
			{
				oneFingerSwipe = ipos;
				oneFingerSwiping = true;
				orbitCamBegin = true;
				zoomCamBegin = false;	
				dragging = false;
			}
			else if (orbitCamBegin && iphase == TouchPhase.Ended)
			{
				oneFingerSwiping = false;
				orbitCamBegin = false;	
				zoomCamBegin = false;
				if (dragging)
				{
					oneFingerSwipe = ipos - oneFingerSwipe;
				}
			}
			else if (orbitCamBegin && iphase == TouchPhase.Canceled)
			{
				oneFingerSwiping = false;
				orbitCamBegin = false;
				zoomCamBegin = false;
			}
			else if (oneFingerSwiping && orbitCamBegin && iphase == TouchPhase.Moved)
			{
				Vector3 swipeDelta = ipos - oneFingerSwipe;
				// Moves of 2 pixels or less are ignored; larger moves set this frame's amounts and
				// momentum and rebase the origin, so each frame applies only its own delta.
				if (swipeDelta.sqrMagnitude > 4f)		// 4f = dragging threshold
				{
					YaxisAmount = swipeDelta.x * spinFactor;
					XZaxisAmount = swipeDelta.y * spinFactor;
					oneFingerSwipe = ipos;	
					dragging = true;
					YaxisAmountLast = YaxisAmount;
					XZaxisAmountLast = XZaxisAmount;
				}
			}
		}
		
		if (Input.touchCount == 2)
		{
			Touch t0 = Input.GetTouch(0);
			Touch t1 = Input.GetTouch(1);
			
			// A landing second finger switches to pinch mode and clears zoom momentum, stopping
			// any one-finger orbit.
			if (t0.phase == TouchPhase.Began || t1.phase == TouchPhase.Began)
			{ 
				oneFingerSwiping = false;
				oneFingerSwipe = t0.position;
				twoFingerSwipe = t1.position;
				zoomCamBegin = true;
				orbitCamBegin = false;				
				zoomAmountLast = 0;
				
			}
			else if (zoomCamBegin && (t0.phase == TouchPhase.Ended || t1.phase == TouchPhase.Ended))
			{ 
				zoomCamBegin = orbitCamBegin = false;
			}
			else if (zoomCamBegin && (t0.phase == TouchPhase.Canceled || t1.phase == TouchPhase.Canceled))
			{ 
				zoomCamBegin = orbitCamBegin = false;
			}
			else if (zoomCamBegin && (t0.phase == TouchPhase.Moved || t1.phase == TouchPhase.Moved))
			{
				Vector3 oldDist = twoFingerSwipe - oneFingerSwipe;
				Vector3 newDist = t1.position - t0.position;
				
				// The change in finger spread since the last frame is the zoom amount; for
				// example, going from 300 to 320 pixels gives 20, which moves the camera forward
				// 20·0.4·dt on the next frame.
				zoomAmount = newDist.magnitude - oldDist.magnitude;
				zoomAmountLast = zoomAmount;
				oneFingerSwipe = t0.position;
				twoFingerSwipe = t1.position;
				
			}
		}
		return;
	}
	/************  end of void LateUpdate ***********/
}
