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
		go.AddComponent<TestInventory>();
	}

	// The main menu's service objects, under a_Root.
	public static void BuildMainMenuServices(GameObject a_Root)
	{
		GameObject gcButton = Child(a_Root, "GameCenterButton");
		gcButton.AddComponent<BoxCollider>();
		gcButton.AddComponent<GameCenterButton>().m_GCButton = Child(gcButton, "Sprite").AddComponent<UISprite>();
		a_Root.AddComponent<GameCenterNameUpdater>().m_GameCenterNameLabel = Child(a_Root, "GameCenterName").AddComponent<UILabel>();

		GameObject gpgButton = Child(a_Root, "GoogleGamesButton");
		gpgButton.AddComponent<BoxCollider>();
		gpgButton.AddComponent<GoogleGamesButton>().m_GCButton = Child(gpgButton, "Sprite").AddComponent<UISprite>();
		a_Root.AddComponent<GoogleGamesNameUpdater>().m_NameLabel = Child(a_Root, "GoogleGamesName").AddComponent<UILabel>();

		OpenUrl help = Button(a_Root, "HelpButton", "OnBtnClick").AddComponent<OpenUrl>();
		help.m_Url = "http://www.example.com/help";
		OpenReview review = Button(a_Root, "ReviewButton", "OnBtnClick").AddComponent<OpenReview>();
		review.m_PackageNameAndroid = "com.example.game";

		Child(a_Root, "Ad").AddComponent<ShowOpenClikOnEnable>();
		a_Root.AddComponent<GAPageView>().pageView = "/MainMenu";
		Child(a_Root, "Camera").AddComponent<CaptureFrame>();
	}

	static GameObject Child(GameObject a_Parent, string a_Name)
	{
		GameObject go = new GameObject(a_Name);
		go.transform.parent = a_Parent.transform;
		return go;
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
