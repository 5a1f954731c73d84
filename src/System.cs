/*
 * Holds background settings and wraps surfaces as sprites for drawing. A Sprite draws centered on
 * the current origin, so callers translate to where its center should go. RenderText makes one
 * sprite per character; a null font throws, and null text yields an empty list.
 */
using System;
using System.Collections.Generic;
using SdlDotNet.Graphics;
using SdlDotNet.Core;
using Tao.OpenGl;

namespace SPS2
{
	public class Bg
	{
		public enum	BGSTYLE
		{
			TILE,
			ZOOM,
			CENTER
		}
		public BGSTYLE	style;
		public Sprite	sprite;
		public double	alpha;
	}

	public class Sprite
	{
		private SurfaceGl	surface;

		public Sprite(Surface s)
		{
			surface = new SurfaceGl(s, true);
		}

		public void Draw()
		{
			surface.Draw(-Width / 2f, -Height / 2f);
		}

		public int Width
		{
			get
			{
				return surface.Surface.Width;
			}
		}
		public int Height
		{
			get
			{
				return surface.Surface.Height;
			}
		}

		public static Sprite RenderText(Font font, char ch, System.Drawing.Color color)
		{
			return new Sprite(font.Render(ch.ToString(), color, true));
		}

		public static List<Sprite> RenderText(Font font, string text, System.Drawing.Color color)
		{
			if (font == null)
			{
				throw new System.ArgumentNullException("font");
			}
			System.Diagnostics.Debug.Assert(text != null);
			List<Sprite> list = new List<Sprite>();
			if (text == null)
			{
				return list;
			}
			foreach (char ch in text)
			{
				list.Add(RenderText(font, ch, color));
			}
			return list;
		}
    }
}
