/*
 * Registers the camera widget with the UInGUI manager on Awake and resets the camera on click.
 */
using UnityEngine;

public class ResetCameraButton : MonoBehaviour
{
	public UInGUI m_UINGuiManager;
	public UIWidget m_CameraWidget;
	
	void Awake()
	{
		m_UINGuiManager.RegisterNewPauseButtonWidget( m_CameraWidget );
	}
	
	void OnClick()
	{
		CameraControl.ResetCamera();
	}
}
