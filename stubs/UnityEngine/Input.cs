// Stand-in for the Unity engine's Input: touches, mouse and keys as state the host or a test sets (idle by default).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public sealed class Input
	{
		static readonly object s_Lock = new object();
		static Touch[] s_Touches = new Touch[0];
		static Vector3 s_MousePosition;
		static bool s_Mouse0, s_Mouse0Down, s_Mouse0Up;
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

		// test setters
		public static void SetTouches(params Touch[] a_Touches) { lock (s_Lock) s_Touches = a_Touches == null ? new Touch[0] : a_Touches; }

		public static void SetMouse(Vector3 a_Position, bool a_Button0Down)
		{
			lock (s_Lock)
			{
				s_MousePosition = a_Position;
				if (a_Button0Down && !s_Mouse0)
					s_Mouse0Down = true;
				if (!a_Button0Down && s_Mouse0)
					s_Mouse0Up = true;
				s_Mouse0 = a_Button0Down;
			}
		}

		public static void SetKey(KeyCode a_Key, bool a_Down)
		{
			lock (s_Lock)
			{
				if (a_Down && s_Held.Add(a_Key))
					s_Down.Add(a_Key);
				if (!a_Down && s_Held.Remove(a_Key))
					s_Up.Add(a_Key);
			}
		}

		// edges last one frame
		internal static void EndFrame()
		{
			lock (s_Lock)
			{
				s_Down.Clear();
				s_Up.Clear();
				s_Mouse0Down = s_Mouse0Up = false;
			}
		}

		internal static void Reset()
		{
			lock (s_Lock)
			{
				s_Touches = new Touch[0];
				s_MousePosition = Vector3.zero;
				s_Mouse0 = s_Mouse0Down = s_Mouse0Up = false;
				s_Held.Clear();
				s_Down.Clear();
				s_Up.Clear();
			}
		}

		public static int touchCount { get { lock (s_Lock) return s_Touches.Length; } }
		public static Touch[] touches { get { lock (s_Lock) return (Touch[])s_Touches.Clone(); } }
		public static Touch GetTouch(int a_Index) { lock (s_Lock) return s_Touches[a_Index]; }
		public static Vector3 mousePosition { get { lock (s_Lock) return s_MousePosition; } }
		public static bool GetMouseButton(int a_Button) { lock (s_Lock) return a_Button == 0 && s_Mouse0; }
		public static bool GetMouseButtonDown(int a_Button) { lock (s_Lock) return a_Button == 0 && s_Mouse0Down; }
		public static bool GetMouseButtonUp(int a_Button) { lock (s_Lock) return a_Button == 0 && s_Mouse0Up; }
		public static bool GetKey(KeyCode a_Key) { lock (s_Lock) return s_Held.Contains(a_Key); }
		public static bool GetKeyDown(KeyCode a_Key) { lock (s_Lock) return s_Down.Contains(a_Key); }
		public static bool GetKeyUp(KeyCode a_Key) { lock (s_Lock) return s_Up.Contains(a_Key); }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }
	}
}
