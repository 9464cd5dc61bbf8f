// Replacement for the Coco makeup paint kit: paints brush stamps into canvas layers and shows the
// layers, over the original texture or alone, as a texture on the target's material.
using System;
using System.Collections.Generic;
using UnityEngine;

// Mixes one stamped pixel into the layer: layer pixel, canvas mask alpha, brush alpha, brush
// pixel, pattern pixel.
public delegate Color32 PaintPixelFunc(Color32 layer, byte maskA, byte brushA, Color32 brushMix, Color32 pattern);

public class CocoMakeupPaintKit
{
	private const int DefaultCanvasSize = 512;

	private GameObject m_Target;
	private string m_MaterialProperty;
	private Dictionary<int, Color32[]> m_Layers = new Dictionary<int, Color32[]>();
	private int m_CurrentLayer;
	private bool m_MixOrigin = true;
	private Color32[] m_Origin;
	private Color32[] m_Output;
	private Texture2D m_Canvas;
	private int m_Width;
	private int m_Height;
	private bool m_InStroke;
	private Vector2 m_LastUV;

	public CocoMakeupPaintKit() : this(null, null)
	{
	}

	public CocoMakeupPaintKit(GameObject target, string materialProperty)
	{
		m_Target = target;
		m_MaterialProperty = string.IsNullOrEmpty(materialProperty) ? "_MainTex" : materialProperty;
		CurrentBrush = new CocoMakeupBrush(null);
		PaintPixelFunc = MixPixel;
	}

	public PaintPixelFunc PaintPixelFunc { get; set; }

	public CocoMakeupBrush CurrentBrush { get; set; }

	// Null paints the brush's own colour.
	public CocoMakeupPattern CurrentPattern { get; set; }

	public bool IsEraseMode { get; set; }

	// Limits where paint lands (its alpha); null lets paint land anywhere.
	public Texture2D CanvasMask { get; set; }

	public void SetCurrentCanvasLayer(int layer)
	{
		m_CurrentLayer = layer;
		m_InStroke = false;
	}

	public void SetMixMode(CCPaintMode mode)
	{
		m_MixOrigin = mode == CCPaintMode.MixOrigin;
		Compose(0, 0, m_Width - 1, m_Height - 1);
	}

	// Stamps the brush at uv; within a stroke, stamps also fill the gap from the previous point.
	public void Paint(Vector2 uv)
	{
		InitCanvas();
		Color32[] layer;
		if (!m_Layers.TryGetValue(m_CurrentLayer, out layer))
		{
			layer = new Color32[m_Width * m_Height];
			m_Layers[m_CurrentLayer] = layer;
		}

		int radius = Math.Max(1, (int)Math.Round(CurrentBrush.Size));
		float dx = (uv.x - m_LastUV.x) * m_Width;
		float dy = (uv.y - m_LastUV.y) * m_Height;
		int steps = m_InStroke ? Math.Clamp((int)(Math.Sqrt(dx * dx + dy * dy) / Math.Max(1, radius / 2)), 1, 64) : 1;
		Color32[] mask = CanvasMask != null ? CanvasMask.GetPixels32() : null;
		int xMin = m_Width, yMin = m_Height, xMax = -1, yMax = -1;
		for (int s = 1; s <= steps; s++)
		{
			float t = (float)s / steps;
			int cx = (int)(uv.x * m_Width - (1f - t) * dx);
			int cy = (int)(uv.y * m_Height - (1f - t) * dy);
			Stamp(layer, mask, cx, cy, radius);
			xMin = Math.Min(xMin, cx - radius);
			yMin = Math.Min(yMin, cy - radius);
			xMax = Math.Max(xMax, cx + radius);
			yMax = Math.Max(yMax, cy + radius);
		}
		m_InStroke = true;
		m_LastUV = uv;
		Compose(xMin, yMin, xMax, yMax);
	}

	public void PaintEnd()
	{
		m_InStroke = false;
	}

	public void Reset()
	{
		m_Layers.Clear();
		m_InStroke = false;
		Compose(0, 0, m_Width - 1, m_Height - 1);
	}

	public void ResetCurrentLayer()
	{
		m_Layers.Remove(m_CurrentLayer);
		m_InStroke = false;
		Compose(0, 0, m_Width - 1, m_Height - 1);
	}

	private void Stamp(Color32[] layer, Color32[] mask, int cx, int cy, int radius)
	{
		Color32 white = new Color32(255, 255, 255, 255);
		float diameter = radius * 2f;
		for (int y = Math.Max(0, cy - radius); y < Math.Min(m_Height, cy + radius); y++)
		{
			for (int x = Math.Max(0, cx - radius); x < Math.Min(m_Width, cx + radius); x++)
			{
				float u = (x - cx + radius + 0.5f) / diameter;
				float v = (y - cy + radius + 0.5f) / diameter;
				Color32 brush = CurrentBrush.Sample(u, v);
				if (brush.a == 0)
				{
					continue;
				}
				int i = y * m_Width + x;
				if (IsEraseMode)
				{
					layer[i].a = (byte)Math.Max(0, layer[i].a - brush.a);
					continue;
				}
				Color32 pattern = white;
				if (CurrentPattern != null)
				{
					pattern = CurrentPattern.PatternFillMode == CocoMakeupPattern.FillMode.BrushArea
						? CurrentPattern.Sample(u, v)
						: CurrentPattern.Sample((x + 0.5f) / m_Width, (y + 0.5f) / m_Height);
				}
				byte maskA = 255;
				if (mask != null)
				{
					int mx = x * CanvasMask.width / m_Width;
					int my = y * CanvasMask.height / m_Height;
					maskA = mask[my * CanvasMask.width + mx].a;
				}
				layer[i] = PaintPixelFunc(layer[i], maskA, brush.a, brush, pattern);
			}
		}
	}

	// Default mix: the pattern, tinted by the brush colour, laid over the layer with the brush and
	// mask strength.
	private static Color32 MixPixel(Color32 layer, byte maskA, byte brushA, Color32 brushMix, Color32 pattern)
	{
		int a = pattern.a * brushA / 255 * maskA / 255;
		Color32 paint = new Color32((byte)(pattern.r * brushMix.r / 255), (byte)(pattern.g * brushMix.g / 255), (byte)(pattern.b * brushMix.b / 255), (byte)a);
		return Over(layer, paint);
	}

	private static Color32 Over(Color32 below, Color32 above)
	{
		if (above.a == 0)
		{
			return below;
		}
		if (above.a == 255 || below.a == 0)
		{
			return above;
		}
		int keep = below.a * (255 - above.a) / 255;
		int a = above.a + keep;
		return new Color32(
			(byte)((above.r * above.a + below.r * keep) / a),
			(byte)((above.g * above.a + below.g * keep) / a),
			(byte)((above.b * above.a + below.b * keep) / a),
			(byte)a);
	}

	// The canvas takes the size of the target's texture when it has one; it is shown on the
	// target's material from the first stroke on.
	private void InitCanvas()
	{
		if (m_Canvas != null)
		{
			return;
		}
		Renderer renderer = m_Target != null ? m_Target.GetComponent<Renderer>() : null;
		Texture2D origin = renderer != null ? renderer.material.GetTexture(m_MaterialProperty) as Texture2D : null;
		m_Width = origin != null ? origin.width : DefaultCanvasSize;
		m_Height = origin != null ? origin.height : DefaultCanvasSize;
		m_Origin = origin != null ? origin.GetPixels32() : new Color32[m_Width * m_Height];
		m_Output = (Color32[])m_Origin.Clone();
		m_Canvas = new Texture2D(m_Width, m_Height, TextureFormat.RGBA32, false);
		m_Canvas.name = m_MaterialProperty;
		if (renderer != null)
		{
			renderer.material.SetTexture(m_MaterialProperty, m_Canvas);
		}
	}

	// Rebuilds the shown pixels of a rectangle: the original (or nothing), then each layer in order.
	private void Compose(int xMin, int yMin, int xMax, int yMax)
	{
		if (m_Canvas == null)
		{
			return;
		}
		List<int> order = new List<int>(m_Layers.Keys);
		order.Sort();
		for (int y = Math.Max(0, yMin); y <= Math.Min(m_Height - 1, yMax); y++)
		{
			for (int x = Math.Max(0, xMin); x <= Math.Min(m_Width - 1, xMax); x++)
			{
				int i = y * m_Width + x;
				Color32 c = m_MixOrigin ? m_Origin[i] : new Color32(0, 0, 0, 0);
				foreach (int layer in order)
				{
					c = Over(c, m_Layers[layer][i]);
				}
				m_Output[i] = c;
			}
		}
		m_Canvas.SetPixels32(m_Output);
		m_Canvas.Apply();
	}
}
