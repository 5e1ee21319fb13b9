// Stand-in for the Unity engine's Object: destroyed objects compare equal to null; Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] string m_Name = "";

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string a_Name) { m_Name = a_Name; }

		public int GetInstanceID() { return RuntimeHelpers.GetHashCode(this); }
		public override bool Equals(object a_Other) { return ReferenceEquals(this, a_Other); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool IsNull(Object a_Obj) { return ReferenceEquals(a_Obj, null) || a_Obj.m_Destroyed; }
		public static bool operator ==(Object a_A, Object a_B)
		{
			bool aNull = IsNull(a_A), bNull = IsNull(a_B);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a_A, a_B);
		}
		public static bool operator !=(Object a_A, Object a_B) { return !(a_A == a_B); }
		public static implicit operator bool(Object a_Obj) { return !IsNull(a_Obj); }

		public static Object Instantiate(Object a_Original)
		{
			return Clone(a_Original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object a_Original, Vector3 a_Position, Quaternion a_Rotation)
		{
			return Clone(a_Original, true, a_Position, a_Rotation);
		}

		// a GameObject or a component's object is copied whole (the component's copy is returned); other assets member by member
		static Object Clone(Object a_Original, bool a_Placed, Vector3 a_Position, Quaternion a_Rotation)
		{
			GameObject go = a_Original as GameObject;
			Component c = a_Original as Component;
			if (!ReferenceEquals(go, null))
				return Cloner.CloneGameObject(go, a_Placed, a_Position, a_Rotation);
			if (!ReferenceEquals(c, null))
				return Cloner.CloneGameObject(c.gameObject, a_Placed, a_Position, a_Rotation).m_Components[c.gameObject.m_Components.IndexOf(c)];
			Object o = (Object)a_Original.MemberwiseClone();
			o.m_Name = a_Original.m_Name + "(Clone)";
			return o;
		}

		public static void Destroy(Object a_Obj) { Destroy(a_Obj, 0f); }

		public static void Destroy(Object a_Obj, float a_Delay)
		{
			if (!IsNull(a_Obj))
				World.QueueDestroy(a_Obj, a_Delay);
		}

		public static void DestroyImmediate(Object a_Obj) { World.DestroyNow(a_Obj); }
		public static void DestroyImmediate(Object a_Obj, bool a_AllowDestroyingAssets) { World.DestroyNow(a_Obj); }

		public static void DontDestroyOnLoad(Object a_Obj)
		{
			GameObject go = a_Obj as GameObject;
			if (a_Obj is Component)
				go = ((Component)a_Obj).gameObject;
			if (IsNull(go))
				return;
			go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type a_Type)
		{
			Object[] all = FindObjectsOfType(a_Type);
			return all.Length > 0 ? all[0] : null;
		}

		// Like Unity, the array's runtime type is the asked type, so `as T[]` works.
		public static Object[] FindObjectsOfType(Type a_Type)
		{
			List<Object> all = World.FindAll(a_Type);
			Object[] typed = (Object[])Array.CreateInstance(a_Type, all.Count);
			all.CopyTo(typed);
			return typed;
		}
	}

	// Unity's Instantiate: copies the serialized fields of every component and redirects references inside the copy.
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static GameObject CloneGameObject(GameObject a_Original, bool a_Placed, Vector3 a_Position, Quaternion a_Rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject root = Copy(a_Original, null, map, made);
			root.name = a_Original.name + "(Clone)";
			Transform t = root.transform, src = a_Original.transform;
			t.m_LocalPosition = a_Placed ? a_Position : src.position;
			t.m_LocalRotation = a_Placed ? a_Rotation : src.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			}
			foreach (GameObject go in made)
			{
				go.m_InScene = true;
				World.s_Objects.Add(go);
			}
			World.Sync(root);
			return root;
		}

		static GameObject Copy(GameObject a_Src, Transform a_Parent, Dictionary<Object, Object> a_Map, List<GameObject> a_Made)
		{
			GameObject go = new GameObject(a_Src.name, false);
			a_Made.Add(go);
			a_Map[a_Src] = go;
			go.m_ActiveSelf = a_Src.m_ActiveSelf;
			go.tag = a_Src.tag;
			go.layer = a_Src.layer;
			Transform st = a_Src.transform, t = go.transform;
			a_Map[st] = t;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			if (a_Parent != null)
			{
				t.m_Parent = a_Parent;
				a_Parent.m_Children.Add(t);
			}
			foreach (Component c in a_Src.m_Components)
			{
				if (c is Transform)
					continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = go;
				go.m_Components.Add(nc);
				a_Map[c] = nc;
			}
			foreach (Transform child in st.m_Children)
				Copy(child.gameObject, t, a_Map, a_Made);
			return go;
		}

		static FieldInfo[] Fields(Type a_Type)
		{
			FieldInfo[] result;
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(a_Type, out result))
					return result;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = a_Type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.FieldType.IsSubclassOf(typeof(Delegate)))
						continue;
					if (engineType || f.IsPublic || HasSerializeField(f))
						list.Add(f);
				}
			}
			result = list.ToArray();
			lock (s_Fields)
				s_Fields[a_Type] = result;
			return result;
		}

		static bool HasSerializeField(FieldInfo a_Field)
		{
			foreach (object a in a_Field.GetCustomAttributes(true))
				if (a.GetType().Name == "SerializeField" || a.GetType().Name == "SerializeFieldAttribute")
					return true;
			return false;
		}

		static bool Serializable(Type a_Type)
		{
			return a_Type.IsValueType || a_Type == typeof(string) || typeof(Object).IsAssignableFrom(a_Type) || a_Type.IsArray
				|| (a_Type.IsGenericType && a_Type.GetGenericTypeDefinition() == typeof(List<>))
				|| (a_Type.IsDefined(typeof(SerializableAttribute), false) && a_Type.Assembly != typeof(object).Assembly);
		}

		static void CopyFields(object a_Src, object a_Dst, Dictionary<Object, Object> a_Map)
		{
			foreach (FieldInfo f in Fields(a_Src.GetType()))
			{
				object v = f.GetValue(a_Src);
				if (v != null && !Serializable(v.GetType()))
					continue;
				f.SetValue(a_Dst, Convert(v, a_Map, 0));
			}
		}

		static object Convert(object a_Value, Dictionary<Object, Object> a_Map, int a_Depth)
		{
			if (a_Value == null || a_Value is string || a_Value.GetType().IsPrimitive || a_Value.GetType().IsEnum)
				return a_Value;
			Object o = a_Value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return a_Map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (a_Depth > 7 || a_Value.GetType().IsValueType)
				return a_Value;
			Array arr = a_Value as Array;
			if (arr != null)
			{
				Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++)
					copy.SetValue(Convert(arr.GetValue(i), a_Map, a_Depth + 1), i);
				return copy;
			}
			IList list = a_Value as IList;
			if (list != null)
			{
				IList copy = (IList)Activator.CreateInstance(a_Value.GetType());
				foreach (object e in list)
					copy.Add(Convert(e, a_Map, a_Depth + 1));
				return copy;
			}
			if (!Serializable(a_Value.GetType()))
				return a_Value;
			object clone = RuntimeHelpers.GetUninitializedObject(a_Value.GetType());
			for (Type t = a_Value.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(clone, Convert(f.GetValue(a_Value), a_Map, a_Depth + 1));
			return clone;
		}
	}
}
