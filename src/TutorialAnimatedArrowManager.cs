/*
 * Pools tutorial arrows and places them over UI or 3D targets. Two pools, clickable and
 * information, are filled lazily from their prefabs, and a pooled arrow counts as free when its
 * GameObject is inactive. ShowArrowForTarget takes a free arrow, picks the target camera, sets an
 * offset and rotation for the direction, then activates the arrow. HideArrowFortarget deactivates
 * every arrow following a target and clears its target, which returns it to the pool. The province
 * variants first map an index to a marker transform.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialAnimatedArrowManager : MonoBehaviour {
	
	public Camera m_3DWorldCamrea;
	public Camera m_GUICamera;
	
	/// <summary>
	/// Indexed by province number in the province show and hide methods; an out-of-range index only
	/// logs a warning.
	/// </summary>
	public Transform[] m_ProvinceMarkerTransforms;
	
	public ArrowPointer m_ClickableArrowPrefab;
	public ArrowPointer m_InformationArrowPrefab;
	
	/// <summary>
	/// Which way the arrow points toward its target. ShowArrowForTarget places the arrow on the
	/// opposite side; for example, Up puts it below the target with no rotation.
	/// </summary>
	public enum ArrowPointerDirection {
		Down,		// Marking a point above something
		Left,		// Marking something on your RIGHT, which is to your left
		Right,		// Marking something on your LEFT, which is to your right
		Up,			// Marking a point below something
	}
	
	/// <summary>
	/// Both pools keep every arrow ever created; active arrows are in use, and inactive ones are
	/// free to reuse.
	/// </summary>
	private List<ArrowPointer> m_AvailableClickableArrowPointers = 
		new List<ArrowPointer>();
	
	private List<ArrowPointer> m_AvailableInformationArrowPointers = 
		new List<ArrowPointer>();
	
	/// <summary>
	/// Linear search for the first arrow following a_Target, whether active or not; a null target
	/// never matches. Arrows hidden through HideArrow have their target cleared, so they do not
	/// match.
	/// </summary>
	public ArrowPointer GetExistingClickableArrowPointerForTarget(Transform a_Target) {
		
		foreach (ArrowPointer arrow in m_AvailableClickableArrowPointers) {
			if (a_Target != null && arrow != null &&
				arrow.m_FollowTransform != null && 
			    arrow.m_FollowTransform.m_TargetTransform == a_Target) {
				return arrow;
			}
		}
		
		return null;
	}
	
	public ArrowPointer GetExistingInformationArrowPointerForTarget(Transform a_Target) {
		
		foreach (ArrowPointer arrow in m_AvailableInformationArrowPointers) {
			if (a_Target != null && arrow != null &&
				arrow.m_FollowTransform != null && 
			    arrow.m_FollowTransform.m_TargetTransform == a_Target) {
				return arrow;
			}
		}
		
		return null;
	}
	
	public ArrowPointer InstantiateNewClickableArrow() {
		return InstantiateNewArrowPointer(m_ClickableArrowPrefab);
	}
	
	public ArrowPointer InstantiateNewInformationArrow() {
		return InstantiateNewArrowPointer(m_InformationArrowPrefab);
	}
	
	/// <summary>
	/// The copy is parented under this manager at its origin with identity rotation and unit scale,
	/// and both of its cameras start as the GUI camera. The prefab needs an ArrowPointer with a
	/// follow component, because neither is null-checked.
	/// </summary>
	public ArrowPointer InstantiateNewArrowPointer(ArrowPointer a_Pointer) {
		GameObject newGO = Instantiate(a_Pointer.gameObject) as GameObject;
		newGO.transform.parent = transform;
		newGO.transform.localPosition = Vector3.zero;
		newGO.transform.localRotation = Quaternion.identity;
		newGO.transform.localScale = Vector3.one;
		ArrowPointer pointer = newGO.GetComponent<ArrowPointer>();
		pointer.m_FollowTransform.m_ViewCamera = m_GUICamera;
		pointer.m_FollowTransform.m_TargetViewCamera = m_GUICamera;
		return pointer;
	}
	
	/// <summary>
	/// Returns the first inactive pooled arrow. When all are active, it creates one and adds it to
	/// the pool, so each pool grows to the largest number of arrows shown at once.
	/// </summary>
	public ArrowPointer GetFreeClickableArrowPointer() {				
		foreach (ArrowPointer arrow in m_AvailableClickableArrowPointers) {
			if (!arrow.gameObject.activeSelf) {
				return arrow;
			}
		}
		ArrowPointer newArrow = InstantiateNewClickableArrow();
		m_AvailableClickableArrowPointers.Add(newArrow);
		return newArrow;
	}
	
	public ArrowPointer GetFreeInformationArrowPointer() {
		foreach (ArrowPointer arrow in m_AvailableInformationArrowPointers) {
			if (!arrow.gameObject.activeSelf) {
				return arrow;
			}
		}
		ArrowPointer newArrow = InstantiateNewInformationArrow();
		m_AvailableInformationArrowPointers.Add(newArrow);
		return newArrow;
	}
	
	/// <summary>
	/// Passes a_IsIn3DSpace as true, so province markers are projected through the 3D world camera.
	/// </summary>
	public void ShowArrowForProvinceTarget(int a_ProvinceIndex, bool a_ClickableArrow,
		ArrowPointerDirection a_Direction = ArrowPointerDirection.Up, float a_OffsetAmount = 0.1f) {
		
		if (a_ProvinceIndex >= 0 && 
			a_ProvinceIndex < m_ProvinceMarkerTransforms.Length) {			
			Transform target = m_ProvinceMarkerTransforms[a_ProvinceIndex];
			ShowArrowForTarget(target, a_ClickableArrow, a_Direction, true, a_OffsetAmount);
		} else {
			Debug.LogWarning("Cant show arrow for province index [" + 
				a_ProvinceIndex + "] as it is out of range...");
		}
	}
	
	public void ShowArrowForTarget(Transform a_Target, bool a_ClickableArrow,
		ArrowPointerDirection a_Direction = ArrowPointerDirection.Up, 
		bool a_IsIn3DSpace = false, float a_OffsetAmount = 0.1f) {
		
		ArrowPointer newArrowPointer;
		if (a_ClickableArrow) {
			newArrowPointer = GetFreeClickableArrowPointer();
		} else {
			newArrowPointer = GetFreeInformationArrowPointer();
		}
		
		// The target camera decides how a_Target's position is projected; the arrow's own view
		// camera stays the GUI camera set at creation.
		if (a_IsIn3DSpace) {
			newArrowPointer.m_FollowTransform.m_TargetViewCamera = m_3DWorldCamrea;
		} else {
			newArrowPointer.m_FollowTransform.m_TargetViewCamera = m_GUICamera;
		}
		
		// The offset pushes the arrow to the side opposite its pointing direction. For example,
		// Left with 0.1 gives an X offset of +0.1 and a 90 degree Z rotation.
		switch (a_Direction) {
		case ArrowPointerDirection.Up:
			newArrowPointer.m_FollowTransform.m_OffsetXOverride = 0.0f;
			newArrowPointer.m_FollowTransform.m_OffsetYOverride = -a_OffsetAmount;
			newArrowPointer.m_FollowTransform.m_OffsetZOverride = 0.0f;
			newArrowPointer.transform.localEulerAngles = 
				new Vector3(0.0f, 0.0f, 0.0f);
			break;
		case ArrowPointerDirection.Left:
			newArrowPointer.m_FollowTransform.m_OffsetXOverride = a_OffsetAmount;
			newArrowPointer.m_FollowTransform.m_OffsetYOverride = 0.0f;
			newArrowPointer.m_FollowTransform.m_OffsetZOverride = 0.0f;
			newArrowPointer.transform.localEulerAngles = 
				new Vector3(0.0f, 0.0f, 90.0f);
			break;
		case ArrowPointerDirection.Down:
			newArrowPointer.m_FollowTransform.m_OffsetXOverride = 0.0f;
			newArrowPointer.m_FollowTransform.m_OffsetYOverride = a_OffsetAmount;
			newArrowPointer.m_FollowTransform.m_OffsetZOverride = 0.0f;
			newArrowPointer.transform.localEulerAngles = 
				new Vector3(0.0f, 0.0f, 180.0f);
			break;
		case ArrowPointerDirection.Right:
			newArrowPointer.m_FollowTransform.m_OffsetXOverride = -a_OffsetAmount;
			newArrowPointer.m_FollowTransform.m_OffsetYOverride = 0.0f;
			newArrowPointer.m_FollowTransform.m_OffsetZOverride = 0.0f;
			newArrowPointer.transform.localEulerAngles = 
				new Vector3(0.0f, 0.0f, 270.0f);
			break;
		default:
			Debug.LogWarning("Unknown arrow pointer direction of [" +
				a_Direction + "].");
			break;
		}
		
		newArrowPointer.m_FollowTransform.m_TargetTransform = a_Target;
		newArrowPointer.m_FollowTransform.SetTargetTransform();
		// Activation comes last, after the target and offsets are set; reactivating an inactive
		// arrow also restarts its bob through ArrowPointer.OnEnable.
		newArrowPointer.gameObject.SetActive(true);
	}
	
	public void HideArrowForProvinceTarget(int a_ProvinceIndex) {
		
		if (a_ProvinceIndex >= 0 && 
			a_ProvinceIndex < m_ProvinceMarkerTransforms.Length) {			
			Transform target = m_ProvinceMarkerTransforms[a_ProvinceIndex];
			HideArrowFortarget(target);
		} else {
			Debug.LogWarning("Cant hide arrow for province index [" + 
				a_ProvinceIndex + "] as it is out of range...");
		}
	}
	
	/// <summary>
	/// Loops because several arrows can follow the same target. Each HideArrow clears the target,
	/// so the next search finds the next arrow and the loop ends when none remain; without that
	/// clearing, the loop would never end.
	/// </summary>
	public void HideArrowFortarget(Transform a_Target) {
		
		ArrowPointer existingClickable =
			GetExistingClickableArrowPointerForTarget(a_Target);
		while (existingClickable != null) {
			HideArrow(existingClickable);
			existingClickable =
				GetExistingClickableArrowPointerForTarget(a_Target);
		}
		
		ArrowPointer existingInformation =
			GetExistingInformationArrowPointerForTarget(a_Target);
		while (existingInformation != null) {
			HideArrow(existingInformation);
			existingInformation =
				GetExistingInformationArrowPointerForTarget(a_Target);
		}
	}
	
	/// <summary>
	/// Clearing the target takes the arrow out of target lookups, and deactivating it makes it free
	/// for the get-free methods.
	/// </summary>
	public void HideArrow(ArrowPointer a_Arrow) {
		a_Arrow.m_FollowTransform.m_TargetTransform = null;
		a_Arrow.gameObject.SetActive(false);
	}
}
