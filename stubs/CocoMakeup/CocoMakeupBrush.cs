// Replacement for the Coco makeup paint kit: a brush stamp (texture and radius in canvas pixels).
using System;
using UnityEngine;

public class CocoMakeupBrush
{
	private Color32[] m_Pixels;
	private int m_Width;
	private int m_Height;

	// Radius of one stamp in canvas pixels.
	internal float Size { get; private set; }

	// Without a texture the brush is a soft white dot.
	public CocoMakeupBrush(Texture2D texture)
	{
		if (texture != null)
		{
			m_Pixels = texture.GetPixels32();
			m_Width = texture.width;
			m_Height = texture.height;
		}
		Size = texture != null ? texture.width / 2f : 16f;
	}

	public void SetSize(float size)
	{
		Size = size;
	}

	// u, v in 0..1 across the stamp.
	internal Color32 Sample(float u, float v)
	{
		if (m_Pixels == null)
		{
			float d = (float)Math.Sqrt((u - 0.5f) * (u - 0.5f) + (v - 0.5f) * (v - 0.5f)) * 2f;
			byte a = (byte)(d >= 1f ? 0 : d <= 0.5f ? 255 : (int)(255 * (1f - d) * 2f));
			return new Color32(255, 255, 255, a);
		}
		int x = Math.Clamp((int)(u * m_Width), 0, m_Width - 1);
		int y = Math.Clamp((int)(v * m_Height), 0, m_Height - 1);
		return m_Pixels[y * m_Width + x];
	}
}
