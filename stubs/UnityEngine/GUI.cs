// Stand-in for the Unity engine's immediate-mode GUI, GUI elements and Gizmos: nothing is drawn; a button answers true once for the label the host clicked.
namespace UnityEngine
{
	public class GUIStyle
	{
		public int fontSize;
		public GUIStyle() { }
		public GUIStyle(GUIStyle a_Other) { fontSize = a_Other.fontSize; }
	}

	public class GUIContent
	{
		public string text = "", tooltip = "";
		public Texture image;
		public GUIContent() { }
		public GUIContent(string a_Text) { text = a_Text; }
		public GUIContent(Texture a_Image) { image = a_Image; }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle();
	}

	public sealed class GUILayoutOption { }

	public class GUI
	{
		public static Color color = Color.white;
		internal static string s_Clicked;

		internal static bool Clicked(string a_Text)
		{
			if (a_Text != s_Clicked)
				return false;
			s_Clicked = null;
			return true;
		}

		public static void Label(Rect a_Position, string a_Text) { }
		public static void Label(Rect a_Position, string a_Text, GUIStyle a_Style) { }
		public static bool Button(Rect a_Position, string a_Text) { return Clicked(a_Text); }
		public static bool Button(Rect a_Position, string a_Text, GUIStyle a_Style) { return Clicked(a_Text); }
	}

	public class GUILayout
	{
		public static void Label(string a_Text, params GUILayoutOption[] a_Options) { }
		public static void Label(Texture a_Image, params GUILayoutOption[] a_Options) { }
		public static bool Button(string a_Text, params GUILayoutOption[] a_Options) { return GUI.Clicked(a_Text); }
		public static void BeginHorizontal(params GUILayoutOption[] a_Options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] a_Options) { }
		public static void EndVertical() { }
	}

	public sealed class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawSphere(Vector3 a_Center, float a_Radius) { }
	}

	public class GUIElement : Behaviour { }

	public sealed class GUIText : GUIElement
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
	}

	public sealed class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}
}
