/*
 * Handles the in-game options panel: the camera reset choice, the build mode and the
 * always-show-grid checkbox. Each build-mode handler moves to a different mode, cycling DragNDrop,
 * PointNBuild, TowerNPosition and back to DragNDrop. Only the parent object matching the current
 * mode is shown.
 */
using UnityEngine;

public class InGameOptions : MonoBehaviour 
{	
	public GameObject m_DragNDropParent;
	public GameObject m_PointNBuildParent;
	public GameObject m_TowerNPositionParent;

	public UICheckbox m_AlwaysShowGridCheckbox;
	
	private void OnEnable()
	{		
		UpdateButtons();
		// Synced from the global setting on every enable, so the checkbox reflects changes made
		// elsewhere.
		m_AlwaysShowGridCheckbox.isChecked = GameControl.AlwaysShowGridMask;
	}
	
	private void OnCameraIso()
	{
		CameraControl.m_CameraResetPosition = CameraControl.CameraResetPosition.Isometric;
	}
	
	private void OnCameraTop()
	{
		CameraControl.m_CameraResetPosition = CameraControl.CameraResetPosition.TopDown;
	}
	
	private void OnCameraCurrent()
	{
		CameraControl.m_CameraResetPosition = CameraControl.CameraResetPosition.PlayerSet;
	}
	
	private void OnDragNDrop()
	{
		// The handler named for a mode selects the next mode in the cycle; here DragNDrop leads to
		// PointNBuild.
		UInGUI.CurrentBuildMode = UInGUI._BuildMode.PointNBuild;
		UpdateButtons();
		BuildModeChanged();	
	}
			
	private void OnPointNBuild()
	{
		UInGUI.CurrentBuildMode = UInGUI._BuildMode.TowerNPosition;
		UpdateButtons();
		BuildModeChanged();	
	}
	
	private void OnTowerNPosition()
	{
		UInGUI.CurrentBuildMode = UInGUI._BuildMode.DragNDrop;
		UpdateButtons();
		BuildModeChanged();	
	}
	
	private void BuildModeChanged()
	{
		// The build indicator and pending tower are cleared so that a selection made in the old
		// mode does not carry over.
		BuildManager.ClearIndicator();
		UInGUI.ResetTowerToBeBuilt();
	}

	private void UpdateButtons()
	{
		// Exactly one parent is active for any of the three modes.
		m_DragNDropParent.SetActive(UInGUI.CurrentBuildMode == UInGUI._BuildMode.DragNDrop);
		m_PointNBuildParent.SetActive(UInGUI.CurrentBuildMode == UInGUI._BuildMode.PointNBuild);
		m_TowerNPositionParent.SetActive(UInGUI.CurrentBuildMode == UInGUI._BuildMode.TowerNPosition);
	}

	private void OnCheckedAlwaysShowGrid()
	{
		GameControl.AlwaysShowGridMask = m_AlwaysShowGridCheckbox.isChecked;
	}
}
