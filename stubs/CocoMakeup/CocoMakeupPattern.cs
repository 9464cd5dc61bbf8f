// Replacement for the Coco makeup paint kit: the colour source of a stroke, laid over the brush
// stamp or over the whole canvas.
using System;
using UnityEngine;

public class CocoMakeupPattern
{
	public enum FillMode
	{
		BrushArea,
		CanvasArea
	}

	private Color32[] m_Pixels;
	private int m_Width;
	private int m_Height;

	public CocoMakeupPattern(Texture2D texture, FillMode fillMode)
	{
		m_Pixels = texture.GetPixels32();
		m_Width = texture.width;
		m_Height = texture.height;
		PatternFillMode = fillMode;
	}

	public FillMode PatternFillMode { get; private set; }

	// u, v in 0..1 across the stamp (BrushArea) or the canvas (CanvasArea).
	internal Color32 Sample(float u, float v)
	{
		int x = Math.Clamp((int)(u * m_Width), 0, m_Width - 1);
		int y = Math.Clamp((int)(v * m_Height), 0, m_Height - 1);
		return m_Pixels[y * m_Width + x];
	}
}
