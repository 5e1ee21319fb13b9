// Stand-in for the Unity engine's Transform: the object tree in sibling order, local and world position, rotation, scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
		[NonSerialized] internal Vector3 m_LocalPosition = Vector3.zero;
		[NonSerialized] internal Quaternion m_LocalRotation = Quaternion.identity;
		[NonSerialized] internal Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Mul(m_Parent.lossyScale, m_LocalScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		static Vector3 Mul(Vector3 a_A, Vector3 a_B) { return new Vector3(a_A.x * a_B.x, a_A.y * a_B.y, a_A.z * a_B.z); }
		static float Div(float a_A, float a_B) { return a_B == 0f ? 0f : a_A / a_B; }
		static Vector3 Div(Vector3 a_A, Vector3 a_B) { return new Vector3(Div(a_A.x, a_B.x), Div(a_A.y, a_B.y), Div(a_A.z, a_B.z)); }

		public Vector3 TransformPoint(Vector3 a_P) { return position + rotation * Mul(lossyScale, a_P); }
		public Vector3 InverseTransformPoint(Vector3 a_P) { return Div(Quaternion.Inverse(rotation) * (a_P - position), lossyScale); }
		public Vector3 TransformDirection(Vector3 a_D) { return rotation * a_D; }

		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (ReferenceEquals(value, m_Parent))
					return;
				for (Transform t = value; t != null; t = t.m_Parent)
					if (ReferenceEquals(t, this))
						return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				bool wasLive = m_GameObject.IsLive;
				if (m_Parent != null)
					m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if (value != null)
					value.m_Children.Add(this);
				position = p;
				rotation = r;
				m_LocalScale = value == null ? s : Div(s, value.lossyScale);
				if (value != null && !value.m_GameObject.m_InScene && m_GameObject.m_InScene)
					World.MoveOutOfScene(m_GameObject);
				if (wasLive != m_GameObject.IsLive)
					World.Sync(m_GameObject);
			}
		}

		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public int childCount { get { return m_Children.Count; } }
		public int GetChildCount() { return m_Children.Count; }
		public Transform GetChild(int a_Index) { return m_Children[a_Index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(m_Children).GetEnumerator(); }

		// in the object's own space, as Unity's default Space.Self
		public void Translate(Vector3 a_Delta) { position = position + TransformDirection(a_Delta); }
		public void Translate(float a_X, float a_Y, float a_Z) { Translate(new Vector3(a_X, a_Y, a_Z)); }
		public void Rotate(Vector3 a_Euler) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(a_Euler); }
		public void Rotate(float a_X, float a_Y, float a_Z) { Rotate(new Vector3(a_X, a_Y, a_Z)); }
		public void Rotate(Vector3 a_Axis, float a_Angle) { m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(a_Angle, a_Axis); }

		public void RotateAround(Vector3 a_Point, Vector3 a_Axis, float a_Angle)
		{
			Quaternion q = Quaternion.AngleAxis(a_Angle, a_Axis);
			position = a_Point + q * (position - a_Point);
			rotation = q * rotation;
		}

		// Unity 4's obsolete forms take radians
		public void RotateAround(Vector3 a_Axis, float a_Angle) { rotation = Quaternion.AngleAxis(a_Angle * Mathf.Rad2Deg, a_Axis) * rotation; }
		public void RotateAroundLocal(Vector3 a_Axis, float a_Angle) { m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(a_Angle * Mathf.Rad2Deg, a_Axis); }

		public void LookAt(Transform a_Target) { LookAt(a_Target.position, Vector3.up); }
		public void LookAt(Transform a_Target, Vector3 a_Up) { LookAt(a_Target.position, a_Up); }
		public void LookAt(Vector3 a_Target) { LookAt(a_Target, Vector3.up); }
		public void LookAt(Vector3 a_Target, Vector3 a_Up)
		{
			Vector3 dir = a_Target - position;
			if (dir.sqrMagnitude > 1e-10f)
				rotation = Quaternion.LookRotation(dir, a_Up);
		}
	}
}
