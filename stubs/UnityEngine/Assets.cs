// A stand-in for the Unity engine: assets. They keep the values they are given and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		internal Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	// A movie plays for its length of game time; a blank one has length zero.
	public class MovieTexture : Texture
	{
		public float duration;
		float startTime = -1;

		public bool isPlaying { get { return startTime >= 0 && Time.timeSinceLevelLoad - startTime < duration; } }
		public bool isReadyToPlay { get { return true; } }
		// The movie's own sound track, if the host gave one.
		public AudioClip audioClip;

		public void Play() { startTime = Time.timeSinceLevelLoad; }
		public void Stop() { startTime = -1; }
	}

	public class WWW
	{
		public WWW(string url) { this.url = url; }

		public string url;
		// The movie at the url, if the host registered one under its file name; else blank.
		public MovieTexture movie
		{
			get
			{
				// The url is never fetched. Unity's WWW downloads it, but this takes the text
				// after the last slash or backslash and clones the movie registered under that
				// name, or a blank one.
				string file = url.Substring(url.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
				MovieTexture m = Host.Find(file) as MovieTexture;
				if (m == null) { m = new MovieTexture(); m.name = file; }
				return (MovieTexture)Object.Instantiate(m);
			}
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// A shader is made for any name, whereas Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
		public static void SetGlobalFloat(string name, float value) { }
		public static void SetGlobalVector(string name, Vector4 value) { }
		public static void WarmupAllShaders() { }
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		public int renderQueue = 2000;
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		/// <summary>
		/// Vectors set with SetVector are not copied, while Unity's copy constructor takes every
		/// property of the source.
		/// </summary>
		public Material(Material source)
		{
			shader = source.shader;
			mainTexture = source.mainTexture;
			color = source.color;
			renderQueue = source.renderQueue;
			name = source.name;
		}

		public void SetVector(string name, Vector4 value) { vectors[name] = value; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public Color32[] colors32 = new Color32[0];
		public int[] triangles = new int[0];
		public int subMeshCount = 1;
		public Bounds bounds;
		List<string> blendShapes = new List<string>();
		Dictionary<int, int[]> subMeshes = new Dictionary<int, int[]>();

		public int vertexCount { get { return vertices.Length; } }
		public int blendShapeCount { get { return blendShapes.Count; } }
		public string GetBlendShapeName(int i) { return blendShapes[i]; }
		// The host names the blend shapes of a model's mesh.
		public void AddBlendShape(string name) { blendShapes.Add(name); }

		public int[] GetTriangles(int submesh)
		{
			int[] t;
			return submesh == 0 ? triangles : (subMeshes.TryGetValue(submesh, out t) ? t : new int[0]);
		}

		public void SetTriangles(int[] t, int submesh)
		{
			if (submesh == 0) triangles = t;
			else subMeshes[submesh] = t;
		}

		public void Optimize() { }

		/// <summary>
		/// Triangles of submeshes other than 0 are kept, whereas Unity's Clear removes all triangle
		/// indices.
		/// </summary>
		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			colors32 = new Color32[0];
			triangles = new int[0];
		}

		public void MarkDynamic() { }

		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices)
			{
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}

	// A blank clip is one second of silence.
	public class AudioClip : Object
	{
		public float length = 1.0f;
		public int frequency = 44100;
		public int samples { get { return (int)(length * frequency); } }

		/// <summary>
		/// The whole array is zeroed whatever the offset, where Unity fills it with the clip's
		/// samples starting from that offset.
		/// </summary>
		public bool GetData(float[] data, int offset)
		{
			Array.Clear(data, 0, data.Length);
			return true;
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes = new byte[0];
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	// A font whose glyphs are all half as wide as their size.
	public class Font : Object
	{
		public delegate void FontTextureRebuildCallback();

		public Material material;
		public FontTextureRebuildCallback textureRebuildCallback;

		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }

		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			info = new CharacterInfo();
			info.width = size * 0.5f;
			info.vert = new Rect(0, 0, size * 0.5f, -size);
			info.uv = new Rect(0, 0, 1, 1);
			return true;
		}
	}

	// A glyph of a font.
	public struct CharacterInfo
	{
		public Rect uv;
		public Rect vert;
		public float width;
		public bool flipped;
	}

	public enum WrapMode { Once = 1, Loop = 2 }

	public class AnimationEvent
	{
		public float time;
		public string functionName = string.Empty;
		public string stringParameter = string.Empty;
	}

	// A clip runs for its length; as its time passes each event, the event is sent to the object.
	public class AnimationClip : Object
	{
		public float length = 1.0f;
		public WrapMode wrapMode = WrapMode.Once;
		internal List<AnimationEvent> eventList = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent e) { eventList.Add(e); }
	}

	public class LightmapData
	{
		public Texture2D lightmapFar;
		public Texture2D lightmapNear;
	}

	public class LightProbes : Object
	{
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
		public static LightProbes lightProbes;
	}

	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static float fogStartDistance;
		public static float fogEndDistance = 300;
		public static Color ambientLight;
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class SystemInfo
	{
		public static string graphicsDeviceVendor { get { return "None"; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static bool supportsRenderTextures { get { return false; } }
		public static bool supportsRenderToCubemap { get { return false; } }
	}

	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
		public static void Blit(Texture source, RenderTexture dest) { }
	}

	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor
	{
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
	}
}
