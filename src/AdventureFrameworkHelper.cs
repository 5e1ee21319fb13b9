/// <summary> State the game's menus share with the adventure framework. </summary>
public static class AdventureFrameworkHelper
{
	/// <summary> True while a dialogue (or the vote panel) is up: pausing and the in-game menu are blocked. </summary>
	public static bool m_IsShowingDialogue = false;
}
