// Stand-in for the Unity engine's cameras, renderers, materials, shaders, textures and meshes: plain data, simple projections, real mesh combining.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public int cullingMask = -1;
		public float depth;
		public RenderTexture targetTexture;

		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		// the first enabled camera of an active object tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.tag == "MainCamera")
						return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.activeInHierarchy)
						list.Add(c);
				}
				return list.ToArray();
			}
		}

		public void Render() { }

		// half extents of the view at distance a_Z along the forward axis
		Vector2 HalfView(float a_Z)
		{
			float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * a_Z;
			return new Vector2(h * aspect, h);
		}

		public Vector3 WorldToViewportPoint(Vector3 a_P)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (a_P - transform.position);
			Vector2 h = HalfView(l.z);
			if (Mathf.Abs(h.y) < 1e-6f)
				h = new Vector2(1e-6f * aspect, 1e-6f);
			return new Vector3(l.x / (2f * h.x) + 0.5f, l.y / (2f * h.y) + 0.5f, l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 a_V)
		{
			Vector2 h = HalfView(a_V.z);
			Vector3 l = new Vector3((a_V.x - 0.5f) * 2f * h.x, (a_V.y - 0.5f) * 2f * h.y, a_V.z);
			return transform.position + transform.rotation * l;
		}

		public Vector3 WorldToScreenPoint(Vector3 a_P) { Vector3 v = WorldToViewportPoint(a_P); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 a_P) { return ViewportToWorldPoint(ScreenToViewportPoint(a_P)); }
		public Vector3 ScreenToViewportPoint(Vector3 a_P) { return new Vector3(a_P.x / pixelWidth, a_P.y / pixelHeight, a_P.z); }

		public Ray ViewportPointToRay(Vector3 a_V)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(a_V.x, a_V.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 a_P) { return ViewportPointToRay(ScreenToViewportPoint(a_P)); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] m_Materials = new Material[0];
		[NonSerialized] Material m_Instance;
		[NonSerialized] bool m_AllInstanced;

		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_AllInstanced = false; } }
		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}

		// Unity hands out this renderer's own copy of the shared material, made on first use
		public Material material
		{
			get
			{
				Material s = sharedMaterial;
				if (s == null || !ReferenceEquals(s, m_Instance))
				{
					m_Instance = s == null ? new Material(Shader.Find("Diffuse")) : new Material(s);
					sharedMaterial = m_Instance;
				}
				return m_Instance;
			}
			set { sharedMaterial = value; m_Instance = value; }
		}

		public Material[] materials
		{
			get
			{
				if (!m_AllInstanced)
				{
					for (int i = 0; i < m_Materials.Length; i++)
						if (m_Materials[i] != null && (i > 0 || !ReferenceEquals(m_Materials[i], m_Instance)))
							m_Materials[i] = new Material(m_Materials[i]);
					m_Instance = sharedMaterial;
					m_AllInstanced = true;
				}
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; m_AllInstanced = true; m_Instance = sharedMaterial; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		public Mesh sharedMesh;
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		Shader() { }

		// one object per name, as Unity's shaders are assets
		public static Shader Find(string a_Name)
		{
			lock (s_Shaders)
			{
				Shader s;
				if (!s_Shaders.TryGetValue(a_Name, out s))
				{
					s = new Shader();
					s.name = a_Name;
					s_Shaders[a_Name] = s;
				}
				return s;
			}
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public int renderQueue = 2000;
		Dictionary<string, object> m_Props = new Dictionary<string, object>();

		Material() : this(Shader.Find("Diffuse")) { }
		public Material(Shader a_Shader) { shader = a_Shader; m_Props["_Color"] = Color.white; m_Props["_MainTex"] = null; }
		public Material(Material a_Source)
		{
			shader = a_Source.shader;
			renderQueue = a_Source.renderQueue;
			m_Props = new Dictionary<string, object>(a_Source.m_Props);
			name = a_Source.name;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_ST_Offset", Vector2.zero); } set { m_Props["_MainTex_ST_Offset"] = value; } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_ST_Scale", Vector2.one); } set { m_Props["_MainTex_ST_Scale"] = value; } }

		T Get<T>(string a_Name, T a_Default) { object v; return m_Props.TryGetValue(a_Name, out v) && v is T ? (T)v : a_Default; }

		public bool HasProperty(string a_Name) { return m_Props.ContainsKey(a_Name); }
		public Color GetColor(string a_Name) { return Get(a_Name, Color.clear); }
		public void SetColor(string a_Name, Color a_Color) { m_Props[a_Name] = a_Color; }
		public float GetFloat(string a_Name) { return Get(a_Name, 0f); }
		public void SetFloat(string a_Name, float a_Value) { m_Props[a_Name] = a_Value; }
		public Texture GetTexture(string a_Name) { return Get<Texture>(a_Name, null); }
		public void SetTexture(string a_Name, Texture a_Texture) { m_Props[a_Name] = a_Texture; }
	}

	public class Texture : Object
	{
		protected int m_Width, m_Height;
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public int anisoLevel = 1;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public sealed class Texture2D : Texture
	{
		Color[] m_Pixels;
		public TextureFormat format = TextureFormat.ARGB32;

		Texture2D() : this(2, 2) { }
		public Texture2D(int a_Width, int a_Height) : this(a_Width, a_Height, TextureFormat.ARGB32, true) { }
		public Texture2D(int a_Width, int a_Height, TextureFormat a_Format, bool a_MipMap)
		{
			format = a_Format;
			Resize(a_Width, a_Height);
		}

		public override int width { get { return m_Width; } set { } }
		public override int height { get { return m_Height; } set { } }

		static Texture2D s_White;
		public static Texture2D whiteTexture { get { if (s_White == null) { s_White = new Texture2D(4, 4); for (int i = 0; i < 16; i++) s_White.SetPixel(i % 4, i / 4, Color.white); } return s_White; } }

		public bool Resize(int a_Width, int a_Height)
		{
			m_Width = Math.Max(a_Width, 0);
			m_Height = Math.Max(a_Height, 0);
			m_Pixels = new Color[m_Width * m_Height];
			return true;
		}
		public bool Resize(int a_Width, int a_Height, TextureFormat a_Format, bool a_MipMap) { format = a_Format; return Resize(a_Width, a_Height); }

		int Index(int a_X, int a_Y) { return Mathf.Clamp(a_Y, 0, m_Height - 1) * m_Width + Mathf.Clamp(a_X, 0, m_Width - 1); }
		public Color GetPixel(int a_X, int a_Y) { return m_Pixels.Length == 0 ? Color.clear : m_Pixels[Index(a_X, a_Y)]; }
		public void SetPixel(int a_X, int a_Y, Color a_Color) { if (a_X >= 0 && a_Y >= 0 && a_X < m_Width && a_Y < m_Height) m_Pixels[a_Y * m_Width + a_X] = a_Color; }
		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
		public void SetPixels(Color[] a_Colors) { Array.Copy(a_Colors, m_Pixels, Math.Min(a_Colors.Length, m_Pixels.Length)); }
		public void Apply() { }
		public void Apply(bool a_UpdateMipmaps) { }
		public void Apply(bool a_UpdateMipmaps, bool a_MakeNoLongerReadable) { }

		// the screen holds nothing drawn: the read area becomes opaque black
		public void ReadPixels(Rect a_Source, int a_DestX, int a_DestY)
		{
			for (int y = 0; y < (int)a_Source.height; y++)
				for (int x = 0; x < (int)a_Source.width; x++)
					SetPixel(a_DestX + x, a_DestY + y, Color.black);
		}
		public void ReadPixels(Rect a_Source, int a_DestX, int a_DestY, bool a_RecalculateMipMaps) { ReadPixels(a_Source, a_DestX, a_DestY); }

		// lays the textures side by side in one row (scaled down to a_MaxSize); one uv Rect per texture
		public Rect[] PackTextures(Texture2D[] a_Textures, int a_Padding, int a_MaxSize, bool a_MakeNoLongerReadable)
		{
			int total = 0, tall = 1;
			foreach (Texture2D t in a_Textures)
				if (t != null)
				{
					total += t.width + a_Padding;
					tall = Math.Max(tall, t.height);
				}
			total = Math.Max(total, 1);
			Resize(Math.Min(total, a_MaxSize), Math.Min(tall, a_MaxSize));
			Rect[] rects = new Rect[a_Textures.Length];
			int x = 0;
			for (int i = 0; i < a_Textures.Length; i++)
			{
				if (a_Textures[i] == null)
					continue;
				rects[i] = new Rect((float)x / total, 0f, (float)a_Textures[i].width / total, (float)a_Textures[i].height / tall);
				x += a_Textures[i].width + a_Padding;
			}
			return rects;
		}

		// a real RGBA PNG of the pixels (top row first)
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int y = m_Height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < m_Width; x++)
					{
						Color32 c = m_Pixels[y * m_Width + x];
						z.WriteByte(c.r); z.WriteByte(c.g); z.WriteByte(c.b); z.WriteByte(c.a);
					}
				}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, (uint)m_Width);
			BigEndian(ihdr, 4, (uint)m_Height);
			ihdr[8] = 8;
			ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] a_Buf, int a_At, uint a_V)
		{
			a_Buf[a_At] = (byte)(a_V >> 24); a_Buf[a_At + 1] = (byte)(a_V >> 16); a_Buf[a_At + 2] = (byte)(a_V >> 8); a_Buf[a_At + 3] = (byte)a_V;
		}

		static void Chunk(Stream a_Out, string a_Type, byte[] a_Data)
		{
			byte[] head = new byte[8];
			BigEndian(head, 0, (uint)a_Data.Length);
			for (int i = 0; i < 4; i++)
				head[4 + i] = (byte)a_Type[i];
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + a_Data.Length; i++)
			{
				crc ^= i < 8 ? head[i] : a_Data[i - 8];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] tail = new byte[4];
			BigEndian(tail, 0, ~crc);
			a_Out.Write(head, 0, 8);
			a_Out.Write(a_Data, 0, a_Data.Length);
			a_Out.Write(tail, 0, 4);
		}
	}

	public sealed class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;
		public RenderTextureFormat format;

		RenderTexture() : this(256, 256, 0) { }
		public RenderTexture(int a_Width, int a_Height, int a_Depth) : this(a_Width, a_Height, a_Depth, RenderTextureFormat.Default) { }
		public RenderTexture(int a_Width, int a_Height, int a_Depth, RenderTextureFormat a_Format) { m_Width = a_Width; m_Height = a_Height; depth = a_Depth; format = a_Format; }

		public bool Create() { return true; }
		public void Release() { }
	}

	public struct BoneWeight
	{
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0, weight1, weight2, weight3;
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0], m_Uv2 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		BoneWeight[] m_BoneWeights = new BoneWeight[0];
		Matrix4x4[] m_Bindposes = new Matrix4x4[0];
		int[][] m_SubMeshes = { new int[0] };
		public Bounds bounds;

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
		public Vector2[] uv2 { get { return (Vector2[])m_Uv2.Clone(); } set { m_Uv2 = (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])value.Clone(); } }
		public BoneWeight[] boneWeights { get { return (BoneWeight[])m_BoneWeights.Clone(); } set { m_BoneWeights = (BoneWeight[])value.Clone(); } }
		public Matrix4x4[] bindposes { get { return (Matrix4x4[])m_Bindposes.Clone(); } set { m_Bindposes = (Matrix4x4[])value.Clone(); } }
		public int vertexCount { get { return m_Vertices.Length; } }

		public int subMeshCount
		{
			get { return m_SubMeshes.Length; }
			set { int[][] s = new int[Math.Max(value, 1)][]; for (int i = 0; i < s.Length; i++) s[i] = i < m_SubMeshes.Length ? m_SubMeshes[i] : new int[0]; m_SubMeshes = s; }
		}

		public int[] triangles
		{
			get { List<int> all = new List<int>(); foreach (int[] t in m_SubMeshes) all.AddRange(t); return all.ToArray(); }
			set { m_SubMeshes = new int[][] { (int[])value.Clone() }; }
		}
		public int[] GetTriangles(int a_SubMesh) { return (int[])m_SubMeshes[a_SubMesh].Clone(); }
		public void SetTriangles(int[] a_Triangles, int a_SubMesh) { int[][] s = (int[][])m_SubMeshes.Clone(); s[a_SubMesh] = (int[])a_Triangles.Clone(); m_SubMeshes = s; }

		public void Clear()
		{
			m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Uv = new Vector2[0]; m_Uv2 = new Vector2[0];
			m_Colors = new Color[0]; m_BoneWeights = new BoneWeight[0]; m_SubMeshes = new int[][] { new int[0] };
		}

		public void RecalculateBounds()
		{
			bounds = new Bounds(m_Vertices.Length > 0 ? m_Vertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in m_Vertices)
				bounds.Encapsulate(v);
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			int[] t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 f = Vector3.Cross(m_Vertices[t[i + 1]] - m_Vertices[t[i]], m_Vertices[t[i + 2]] - m_Vertices[t[i]]);
				n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
			}
			for (int i = 0; i < n.Length; i++)
				n[i].Normalize();
			m_Normals = n;
		}

		public void CombineMeshes(CombineInstance[] a_Combine) { CombineMeshes(a_Combine, true, true); }
		public void CombineMeshes(CombineInstance[] a_Combine, bool a_MergeSubMeshes) { CombineMeshes(a_Combine, a_MergeSubMeshes, true); }

		// concatenates the instances' vertices (moved by their matrices), uvs, colours, weights and their chosen sub-mesh's triangles
		public void CombineMeshes(CombineInstance[] a_Combine, bool a_MergeSubMeshes, bool a_UseMatrices)
		{
			List<Vector3> verts = new List<Vector3>(), norms = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>(), uv2 = new List<Vector2>();
			List<Color> cols = new List<Color>();
			List<BoneWeight> weights = new List<BoneWeight>();
			List<int[]> subs = new List<int[]>();
			List<int> merged = new List<int>();
			foreach (CombineInstance ci in a_Combine)
			{
				Mesh m = ci.mesh;
				if (m == null)
					continue;
				int start = verts.Count, n = m.m_Vertices.Length;
				for (int i = 0; i < n; i++)
				{
					verts.Add(a_UseMatrices ? ci.transform.MultiplyPoint(m.m_Vertices[i]) : m.m_Vertices[i]);
					Vector3 nv = i < m.m_Normals.Length ? m.m_Normals[i] : Vector3.zero;
					norms.Add(a_UseMatrices ? ci.transform.MultiplyVector(nv).normalized : nv);
					uv.Add(i < m.m_Uv.Length ? m.m_Uv[i] : Vector2.zero);
					uv2.Add(i < m.m_Uv2.Length ? m.m_Uv2[i] : Vector2.zero);
					cols.Add(i < m.m_Colors.Length ? m.m_Colors[i] : Color.white);
					weights.Add(i < m.m_BoneWeights.Length ? m.m_BoneWeights[i] : new BoneWeight());
				}
				int[] tris = m.m_SubMeshes[Mathf.Clamp(ci.subMeshIndex, 0, m.m_SubMeshes.Length - 1)];
				int[] moved = new int[tris.Length];
				for (int i = 0; i < tris.Length; i++)
					moved[i] = tris[i] + start;
				if (a_MergeSubMeshes)
					merged.AddRange(moved);
				else
					subs.Add(moved);
			}
			Clear();
			m_Vertices = verts.ToArray();
			m_Normals = norms.ToArray();
			m_Uv = uv.ToArray();
			m_Uv2 = uv2.ToArray();
			m_Colors = cols.ToArray();
			m_BoneWeights = weights.ToArray();
			m_SubMeshes = a_MergeSubMeshes || subs.Count == 0 ? new int[][] { merged.ToArray() } : subs.ToArray();
			RecalculateBounds();
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] Mesh m_Instance;

		// Unity hands out this filter's own copy of the shared mesh, made on first use
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null || !ReferenceEquals(sharedMesh, m_Instance))
				{
					m_Instance = sharedMesh == null ? new Mesh() : (Mesh)Instantiate(sharedMesh);
					sharedMesh = m_Instance;
				}
				return m_Instance;
			}
			set { sharedMesh = value; m_Instance = value; }
		}
	}

	public sealed class StaticBatchingUtility
	{
		public static void Combine(GameObject a_Root) { }
		public static void Combine(GameObject[] a_Objects, GameObject a_Root) { }
	}

	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
	}
}
