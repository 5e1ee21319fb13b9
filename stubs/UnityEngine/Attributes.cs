// Stand-in for the Unity engine's script attributes: markers only (SerializeField is read by Instantiate's field copy).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string a_Menu) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type a_Type) { m_Type0 = a_Type; }
		public RequireComponent(Type a_Type, Type a_Type2) { m_Type0 = a_Type; m_Type1 = a_Type2; }
		public RequireComponent(Type a_Type, Type a_Type2, Type a_Type3) { m_Type0 = a_Type; m_Type1 = a_Type2; m_Type2 = a_Type3; }
	}
}
