// The scenes the game loads by name, each built in code as the editor would have laid it out.
public static class SceneBuilders
{
	public static void RegisterAll()
	{
		StartScenes.Register();
		GameplayScenes.Register();
		ServicesScenes.Register();
		DialogueScenes.Register();
		MultiplayerScenes.Register();
	}
}
