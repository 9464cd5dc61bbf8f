// Stand-in for Unity's UI Text: holds its string and font size and estimates its laid-out height.
using System;

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		private string m_Text = "";

		public int fontSize = 14;
		public bool resizeTextForBestFit;

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }

		// No font is loaded here: a line is taken as 1.15 font sizes high, a Latin glyph as half a font size
		// wide and a CJK glyph as a full one; lines wrap at the rect width.
		public float preferredHeight
		{
			get
			{
				float width = rectTransform.rect.width;
				int lines = 0;
				foreach (string paragraph in m_Text.Split('\n'))
				{
					float lineWidth = 0f;
					lines++;
					foreach (char ch in paragraph)
					{
						float glyph = ch >= 0x2E80 ? fontSize : fontSize * 0.5f;
						if (lineWidth + glyph > width && lineWidth > 0f)
						{
							lines++;
							lineWidth = 0f;
						}
						lineWidth += glyph;
					}
				}
				return (float)Math.Round(lines * fontSize * 1.15f);
			}
		}
	}
}
