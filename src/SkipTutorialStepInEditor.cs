/*
 * Only holds inspector references to a tutorial manager and an async manager.
 */
using UnityEngine;

public class SkipTutorialStepInEditor : MonoBehaviour {
	
	public MultiplayerTutorialManager m_TutorialManager;
	public GameLevelAsyncManager m_AsyncManager;
}
