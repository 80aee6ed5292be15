// Stand-ins for Unity's rendering types (renderers, particles, materials, shaders, textures, meshes, lights, quality and render settings): inert holders, written from src/'s calls.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material mat;

		/// <summary>
		/// Unity's material getter gives the renderer its own copy of the shared material, but here
		/// it is the same object as sharedMaterial, created blank when none is set.
		/// </summary>
		public Material material { get { return mat ??= new Material((Shader)null); } set { mat = value; } }
		public Material sharedMaterial { get { return mat; } set { mat = value; } }
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Unity reports whether any camera sees the renderer, but here it only mirrors enabled.
		/// </summary>
		public bool isVisible { get { return enabled; } }
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
	}

	public class MeshRenderer : Renderer { }

	public class ParticleRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];

		public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class ParticleSystem : Component
	{
		public bool loop { get; set; } = true;
		public Color startColor { get; set; } = Color.white;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { isPlaying = false; }
		/// <summary>
		/// No particles are produced here, unlike Unity's Emit.
		/// </summary>
		public void Emit(int count) { }
	}

	public class Shader : Object
	{
		public static int globalMaximumLOD { get; set; } = int.MaxValue;

		/// <summary>
		/// Unity returns null for a shader name it cannot find, but here every name gives a new
		/// Shader.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		System.Collections.Generic.Dictionary<string, Texture> textures;

		public Material(Shader shader) { this.shader = shader; }

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);

		public void SetTexture(string propertyName, Texture texture) { (textures ??= new System.Collections.Generic.Dictionary<string, Texture>())[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return textures != null && textures.TryGetValue(propertyName, out var t) ? t : null; }
	}

	public enum TextureFormat { DXT1 }

	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>
		/// Unlike Unity, which decodes PNG and JPG data into pixels, this only checks for a PNG
		/// signature and reads width and height from the header, so JPG data returns false.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P')
				return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }

		public void Release() { }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];

		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { return sharedMesh ??= new Mesh(); } set { sharedMesh = value; } }
	}

	public enum LightType { Spot, Directional, Point }

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
		public LightType type { get; set; } = LightType.Point;
	}

	public static class QualitySettings
	{
		static int level = 3;

		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int vSyncCount { get; set; }
		public static int pixelLightCount { get; set; } = 2;
		public static int antiAliasing { get; set; }

		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
	}
}
