/*
 * On enable, branches the tutorial: it jumps to one step if the given zone belongs to m_ZoneOwner,
 * and to another step otherwise.
 */
using UnityEngine;

public class TutorialCheckZoneOwner : MonoBehaviour {

	public TutorialInstructionSteps m_InstructionsSteps;
	
	public int m_ZoneIndexToCheck;
	public int m_ZoneOwner;
	
	public int m_JumpToStepOnTrue = 2;
	public int m_JumpToStepOnFalse = 1;
	
	private void OnEnable() {
		
		AsyncZoneData zone = GameLevelAsyncManager.m_AsyncGameData.GetLiveZoneData(m_ZoneIndexToCheck);
		
		// A missing zone takes the false branch.
		if (zone != null && zone.m_OwnerID == m_ZoneOwner) {
			m_InstructionsSteps.JumpToStep(m_JumpToStepOnTrue);
		} else {
			m_InstructionsSteps.JumpToStep(m_JumpToStepOnFalse);
		}
	}
}
