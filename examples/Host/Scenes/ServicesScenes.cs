// The platform-service objects: the main menu's Game Center and Google Play buttons and names, links, ad and page view; the store (GFInventory and its debug GUI) over the stand-in inventory server.
using UnityEngine;

public static class ServicesScenes
{
	public const string SCENE_STORE = "scStore";

	// The stand-in inventory web API (stubs/Server, its default HTTP port).
	public static string m_InventoryURL = "http://127.0.0.1:54380/";

	public static void Register()
	{
		EngineHost.RegisterScene(SCENE_STORE, BuildStore);
	}

	// The store: the inventory client with its debug GUI; the hosting page answers credit orders.
	public static void BuildStore()
	{
		WebStorePage.Attach();
		GameObject go = new GameObject(WebStorePage.m_ObjectName);
		GFInventory inventory = go.AddComponent<GFInventory>();
		inventory.path = m_InventoryURL;
		inventory.testServerURL = m_InventoryURL;
		inventory.debug = true;
		go.AddComponent<TestInventory>();
	}

	// The main menu's service objects, under a_Parent: "GameCenterButton" and "GoogleGamesButton" sign in (or show
	// achievements), their name labels, "HelpButton" and "ReviewButton" open pages; the ad and the page view.
	public static GameObject BuildMainMenuServices(GameObject a_Parent)
	{
		GameObject root = Child(a_Parent, "Services");
		root.SetActive(false);
		GameObject gcButton = Child(root, "GameCenterButton");
		gcButton.AddComponent<BoxCollider>();
		gcButton.AddComponent<GameCenterButton>().m_GCButton = Child(gcButton, "Sprite").AddComponent<UISprite>();
		root.AddComponent<GameCenterNameUpdater>().m_GameCenterNameLabel = Child(root, "GameCenterName").AddComponent<UILabel>();

		GameObject gpgButton = Child(root, "GoogleGamesButton");
		gpgButton.AddComponent<BoxCollider>();
		gpgButton.AddComponent<GoogleGamesButton>().m_GCButton = Child(gpgButton, "Sprite").AddComponent<UISprite>();
		root.AddComponent<GoogleGamesNameUpdater>().m_NameLabel = Child(root, "GoogleGamesName").AddComponent<UILabel>();

		OpenUrl help = Button(root, "HelpButton", "OnBtnClick").AddComponent<OpenUrl>();
		help.m_Url = "http://www.example.com/help";
		OpenReview review = Button(root, "ReviewButton", "OnBtnClick").AddComponent<OpenReview>();
		review.m_PackageNameAndroid = "com.example.game";

		Child(root, "Ad").AddComponent<ShowOpenClikOnEnable>();
		root.AddComponent<GAPageView>().pageView = "/MainMenu";
		root.SetActive(true);
		return root;
	}

	static GameObject Child(GameObject a_Parent, string a_Name)
	{
		return SceneParts.Obj(a_Name, a_Parent);
	}

	// A tappable NGUI button that sends a_Function to its own object.
	static GameObject Button(GameObject a_Parent, string a_Name, string a_Function)
	{
		GameObject go = Child(a_Parent, a_Name);
		go.AddComponent<BoxCollider>();
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = go;
		message.functionName = a_Function;
		return go;
	}
}
