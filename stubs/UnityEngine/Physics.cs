// Stand-in for the Unity engine's colliders, rigidbodies and Physics: plain data; there is no physics world, so raycasts hit nothing.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds { get { float d = radius * 2f * transform.lossyScale.x; return new Bounds(transform.TransformPoint(center), new Vector3(d, d, d)); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
	}

	public sealed class Physics
	{
		public const int kDefaultRaycastLayers = -5;

		public static bool Raycast(Vector3 a_Origin, Vector3 a_Direction, float a_Distance = Mathf.Infinity, int a_LayerMask = kDefaultRaycastLayers) { return false; }
		public static bool Raycast(Vector3 a_Origin, Vector3 a_Direction, out RaycastHit a_Hit, float a_Distance = Mathf.Infinity, int a_LayerMask = kDefaultRaycastLayers) { a_Hit = new RaycastHit(); return false; }
		public static bool Raycast(Ray a_Ray, float a_Distance = Mathf.Infinity, int a_LayerMask = kDefaultRaycastLayers) { return false; }
		public static bool Raycast(Ray a_Ray, out RaycastHit a_Hit, float a_Distance = Mathf.Infinity, int a_LayerMask = kDefaultRaycastLayers) { a_Hit = new RaycastHit(); return false; }
	}
}
