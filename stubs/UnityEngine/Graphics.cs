// Stand-in for Unity's textures, sprites, materials, shaders, meshes and renderers: they hold what is set and draw nothing;
// Texture2D keeps a real pixel buffer and reads and writes real PNG files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public enum RenderTextureFormat { Default = 7 }

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		protected Texture() { }

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		private Color32[] m_Pixels;
		private TextureFormat m_Format;

		// A blank asset, as Resources.Load hands out: 2x2 white.
		internal Texture2D() : this(2, 2)
		{
			for (int i = 0; i < m_Pixels.Length; i++)
				m_Pixels[i] = new Color32(255, 255, 255, 255);
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = height;
			m_Format = format;
			m_Pixels = new Color32[width * height];
		}

		// Coordinates out of range repeat, as with Unity's default wrap mode.
		private int Index(int x, int y)
		{
			x = ((x % m_Width) + m_Width) % m_Width;
			y = ((y % m_Height) + m_Height) % m_Height;
			return y * m_Width + x;
		}

		private Color32 Store(Color32 c)
		{
			if (m_Format == TextureFormat.RGB24)
				c.a = 255;
			return c;
		}

		public Color GetPixel(int x, int y) { return m_Pixels[Index(x, y)]; }

		public void SetPixel(int x, int y, Color color) { m_Pixels[Index(x, y)] = Store(color); }

		public Color[] GetPixels() { return GetPixels(0, 0, m_Width, m_Height); }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] colors = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					colors[j * blockWidth + i] = m_Pixels[(y + j) * m_Width + x + i];
			return colors;
		}

		public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }

		public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					m_Pixels[(y + j) * m_Width + x + i] = Store(colors[j * blockWidth + i]);
		}

		public void SetPixels32(Color32[] colors)
		{
			if (colors.Length < m_Pixels.Length)
				throw new ArgumentException("Array size must be at least width*height");
			for (int i = 0; i < m_Pixels.Length; i++)
				m_Pixels[i] = Store(colors[i]);
		}

		/// <summary>
		/// Empty, unlike Unity, which uploads the pixels to the GPU.
		/// </summary>
		public void Apply() { }

		// Nothing is rendered here, so the active render target reads blank.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
					SetPixel(destX + i, destY + j, Color.clear);
		}

		public bool Resize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color32[width * height];
			return true;
		}

		public byte[] EncodeToPNG()
		{
			bool alpha = m_Format != TextureFormat.RGB24;
			int channels = alpha ? 4 : 3;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + m_Width * channels];
				for (int y = m_Height - 1; y >= 0; y--)	// PNG rows run top down, texture rows bottom up
				{
					int k = 1;
					for (int x = 0; x < m_Width; x++)
					{
						Color32 c = m_Pixels[y * m_Width + x];
						row[k++] = c.r;
						row[k++] = c.g;
						row[k++] = c.b;
						if (alpha)
							row[k++] = c.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			PutInt(header, 0, m_Width);
			PutInt(header, 4, m_Height);
			header[8] = 8;
			header[9] = (byte)(alpha ? 6 : 2);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Decodes an 8-bit, non-interlaced grey, grey+alpha, RGB or RGBA PNG.
		public bool LoadImage(byte[] data)
		{
			// Only PNG is read; JPG data, which Unity's LoadImage accepts, returns false here.
			if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71)
				return false;
			int w = 0, h = 0, colorType = 0, channels = 0;
			MemoryStream idat = new MemoryStream();
			int pos = 8;
			while (pos + 8 <= data.Length)
			{
				int len = GetInt(data, pos);
				string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				int body = pos + 8;
				if (body + len > data.Length)
					return false;
				if (type == "IHDR")
				{
					w = GetInt(data, body);
					h = GetInt(data, body + 4);
					colorType = data[body + 9];
					if (data[body + 8] != 8 || data[body + 12] != 0)
						return false;
					channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
					if (channels == 0)
						return false;
				}
				else if (type == "IDAT")
					idat.Write(data, body, len);
				else if (type == "IEND")
					break;
				pos = body + len + 4;
			}
			if (w <= 0 || h <= 0)
				return false;
			int stride = w * channels;
			byte[] pixels = new byte[stride * h];
			try
			{
				idat.Position = 0;
				using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
				{
					byte[] prev = new byte[stride];
					byte[] cur = new byte[stride];
					for (int y = 0; y < h; y++)
					{
						int filter = z.ReadByte();
						z.ReadExactly(cur, 0, stride);
						Unfilter(filter, cur, prev, channels);
						Buffer.BlockCopy(cur, 0, pixels, y * stride, stride);
						byte[] t = prev; prev = cur; cur = t;
					}
				}
			}
			catch (Exception)
			{
				return false;
			}
			m_Width = w;
			m_Height = h;
			m_Format = colorType == 2 ? TextureFormat.RGB24 : TextureFormat.RGBA32;
			m_Pixels = new Color32[w * h];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					int k = y * stride + x * channels;
					Color32 c;
					if (channels <= 2)
						c = new Color32(pixels[k], pixels[k], pixels[k], channels == 2 ? pixels[k + 1] : (byte)255);
					else
						c = new Color32(pixels[k], pixels[k + 1], pixels[k + 2], channels == 4 ? pixels[k + 3] : (byte)255);
					m_Pixels[(h - 1 - y) * w + x] = c;
				}
			return true;
		}

		private static void Unfilter(int filter, byte[] cur, byte[] prev, int bpp)
		{
			for (int i = 0; i < cur.Length; i++)
			{
				int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
				int add;
				switch (filter)
				{
					case 0: add = 0; break;
					case 1: add = a; break;
					case 2: add = b; break;
					case 3: add = (a + b) / 2; break;
					case 4:
						int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
						add = pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
						break;
					default: throw new InvalidDataException("bad PNG filter");
				}
				cur[i] = (byte)(cur[i] + add);
			}
		}

		private static uint[] s_CrcTable;

		private static uint Crc(byte[] bytes, uint crc)
		{
			if (s_CrcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				s_CrcTable = table;
			}
			foreach (byte b in bytes)
				crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc;
		}

		private static void WriteChunk(Stream s, string type, byte[] body)
		{
			byte[] head = new byte[8];
			PutInt(head, 0, body.Length);
			byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
			Array.Copy(typeBytes, 0, head, 4, 4);
			s.Write(head, 0, 8);
			s.Write(body, 0, body.Length);
			byte[] crc = new byte[4];
			PutInt(crc, 0, (int)(Crc(body, Crc(typeBytes, 0xFFFFFFFFu)) ^ 0xFFFFFFFFu));
			s.Write(crc, 0, 4);
		}

		private static void PutInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		private static int GetInt(byte[] b, int at)
		{
			return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		internal RenderTexture() : this(256, 256, 24) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			// Depth and format are ignored and no buffer is made.
			m_Width = width;
			m_Height = height;
		}

		public void Release() { }
	}

	public class Sprite : Object
	{
		private Texture2D m_Texture;
		private Rect m_Rect;

		// A blank asset wraps a blank texture.
		internal Sprite() : this(new Texture2D(), new Rect(0f, 0f, 2f, 2f)) { }

		private Sprite(Texture2D texture, Rect rect)
		{
			m_Texture = texture;
			m_Rect = rect;
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// The pivot is ignored here; Unity keeps it on the sprite.
			return new Sprite(texture, rect);
		}
	}

	public class Shader : Object
	{
		internal Shader() { }

		public static Shader Find(string name)
		{
			// Any name gives a new shader; Unity returns null for a name it cannot find.
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Material : Object
	{
		// Kept in lists rather than a dictionary so that Instantiate gives the copy its own properties.
		private List<string> m_Names = new List<string>();
		private List<object> m_Values = new List<object>();

		internal Material() : this((Shader)null) { }

		public Material(Shader shader)
		{
			this.shader = shader;
			Set("_Color", Color.white);
			Set("_MainTex", null);
		}

		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			name = source.name;
			m_Names = new List<string>(source.m_Names);
			m_Values = new List<object>(source.m_Values);
		}

		public Shader shader;
		public int renderQueue = 2000;

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		protected void Set(string name, object value)
		{
			int i = m_Names.IndexOf(name);
			if (i < 0)
			{
				m_Names.Add(name);
				m_Values.Add(value);
			}
			else
				m_Values[i] = value;
		}

		private object Get(string name)
		{
			int i = m_Names.IndexOf(name);
			return i < 0 ? null : m_Values[i];
		}

		/// <summary>
		/// True for _Color, _MainTex and any name set so far; Unity asks the shader.
		/// </summary>
		public bool HasProperty(string name) { return m_Names.Contains(name); }

		public void SetColor(string name, Color value) { Set(name, value); }
		public Color GetColor(string name) { object v = Get(name); return v is Color ? (Color)v : default(Color); }

		public void SetTexture(string name, Texture value) { Set(name, value); }
		public Texture GetTexture(string name) { return Get(name) as Texture; }
	}

	// Substance material (removed from later Unity): keeps the procedural inputs, builds no textures.
	public class ProceduralMaterial : Material
	{
		internal ProceduralMaterial() { }

		public void SetProceduralColor(string inputName, Color value) { Set(inputName, value); }
		public void SetProceduralFloat(string inputName, float value) { Set(inputName, value); }
		public void RebuildTextures() { }
		public void RebuildTexturesImmediately() { }
	}

	public class Mesh : Object
	{
		public Mesh() { }

		public int blendShapeCount;
	}

	public class Renderer : Component
	{
		private Material[] m_Materials = new Material[0];

		public bool enabled = true;

		public Material[] materials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }

		// A renderer without materials gets a blank one on first use instead of failing.
		public Material material
		{
			// Returns the stored material itself; Unity's getter hands out a copy, so edits here
			// also reach renderers holding the same material.
			get
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				if (m_Materials[0] == null)
					m_Materials[0] = new Material((Shader)null);
				return m_Materials[0];
			}
			set
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		private List<float> m_BlendShapeWeights = new List<float>();

		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;

		// The meshes here hold no vertices: the posed copy is an empty mesh with the same shapes.
		public void BakeMesh(Mesh mesh)
		{
			mesh.blendShapeCount = sharedMesh != null ? sharedMesh.blendShapeCount : 0;
		}

		public void SetBlendShapeWeight(int index, float value)
		{
			while (m_BlendShapeWeights.Count <= index)
				m_BlendShapeWeights.Add(0f);
			m_BlendShapeWeights[index] = value;
		}
	}
}
