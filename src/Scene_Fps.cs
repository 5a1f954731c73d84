/*
 * Shows a frame rate in a corner box. Each Draw counts a frame; once more than m_Interval_ms has
 * passed, the rate is recomputed and its text is rendered into a new GL surface that replaces the
 * old one. Nothing is drawn until the first interval ends.
 */
using System;
using SdlDotNet.Graphics;
using SdlDotNet.Core;
using Tao.OpenGl;

namespace SPS2
{
	public class Scene_Fps : SceneBase
	{
		private DateTime	m_Last;
		private int		m_Frames;
		private double		m_Fps;
		private SurfaceGl	m_Surface;
		private int		m_Interval_ms = 800;

		public Scene_Fps(Display d)
			: base(d)
		{
			m_Last = DateTime.Now;
			m_Fps = 0.0;
		}

		public override void Draw()
		{
			try
			{
				m_Frames ++;
				TimeSpan timer = DateTime.Now - m_Last;
				if(timer.TotalMilliseconds > m_Interval_ms)
				{
					// 45 frames over 900 ms give 45 * 1000 / 900 = 50.0 fps.
					m_Fps = m_Frames * 1000.0 / timer.TotalMilliseconds;
					string tx = m_Fps.ToString("0.0") + " fps";
					if(m_Surface != null) m_Surface.Dispose();
					m_Surface = new SurfaceGl(Display.SPS.Fonts["4"].Render(tx, System.Drawing.Color.Yellow, true));
					m_Last = DateTime.Now;
					m_Frames = 0;
				}
				if(m_Surface == null) return;
				
				Gl.glColor4f(0.0f, 0.0f, 0.0f, 0.5f);
				Gl.glDisable(Gl.GL_TEXTURE_2D);
					Gl.glPushMatrix();
					Gl.glBegin(Gl.GL_QUADS);
						Gl.glVertex2f(Display.Width / 2f - m_Surface.Surface.Width, -Display.Height / 2f);
						Gl.glVertex2f(Display.Width / 2f, -Display.Height / 2f);
						Gl.glVertex2f(Display.Width / 2f, -Display.Height / 2f + m_Surface.Surface.Height);
						Gl.glVertex2f(Display.Width / 2f - m_Surface.Surface.Width, -Display.Height / 2f + m_Surface.Surface.Height);
					Gl.glEnd();
					Gl.glPopMatrix();
				Gl.glEnable(Gl.GL_TEXTURE_2D);
				Gl.glColor4f(1.0f, 1.0f, 1.0f, 1.0f);
				m_Surface.Draw(Display.Width / 2f - m_Surface.Surface.Width, -Display.Height / 2f);
			}
			finally
			{
				// Restores opaque white even if drawing throws, so later sprites are not left
				// tinted.
				Gl.glColor4f(1.0f, 1.0f, 1.0f, 1.0f);
			}
		}
	}
}
