/*
 * Watches one CameraControl total-movement counter. Once the camera has moved by m_FireAfterAmount
 * in total since this was enabled, it sends m_FunctionToCall to the target GameObject once.
 */
using UnityEngine;

public class TutorialCallFunctionCamera : MonoBehaviour {
	
	public enum CameraMotion {
		Pan,	
		Zoom, 
		Rotate,
	}

	public CameraControl m_CameraControl;
	public CameraMotion m_CameraMotion;
	
	private float m_AmountChanged;
	private float m_LastValue;
	
	public GameObject m_TargetGameObject;
	public float m_FireAfterAmount = 1.0f;
	public string m_FunctionToCall = "OnNextButtonPressed";
	
	private bool m_FiredEvent;
	
	void OnEnable() {
		m_AmountChanged = 0.0f;
		// The baseline is taken on enable, so movement before this step does not count.
		m_LastValue = GetCurrentValue();
		m_FiredEvent = false;
	}
	
	// Update is called once per frame
	void Update () {
		float currentValue = GetCurrentValue();
		// Adds the absolute change, so back-and-forth motion builds up. For example, values 0,
		// 0.6, 0.2 add 0.6 + 0.4 = 1.0, which reaches the default threshold.
		m_AmountChanged += Mathf.Abs(m_LastValue - currentValue);
		m_LastValue = currentValue;
		
		if (m_AmountChanged >= m_FireAfterAmount) {
			FireEvent();
		}
	}
	
	private void FireEvent() {
		
		// m_FiredEvent limits the message to one send per enable, even though Update keeps calling
		// this. With no target nothing is sent, and the flag stays false.
		if (!m_FiredEvent && m_TargetGameObject != null) {
			m_FiredEvent = true;
			m_TargetGameObject.SendMessage(m_FunctionToCall);
		}
		
	}
	
	
	private float GetCurrentValue() {
		
		switch (m_CameraMotion) {
			case CameraMotion.Pan:
				return GetCurrentPanValue();		
			case CameraMotion.Rotate:
				return GetCurrentRotateValue();		
			case CameraMotion.Zoom:
				return GetCurrentZoomValue();			
		}
		return 0.0f;
	}
	
	private float GetCurrentPanValue() {
		return m_CameraControl.PanTotalMovement;
	}
	
	private float GetCurrentRotateValue() {
		return m_CameraControl.RotateTotalMovement;
	}
	
	private float GetCurrentZoomValue() {
		return m_CameraControl.ZoomTotalMovement;
	}
}
