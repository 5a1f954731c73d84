/*
 * Registers each class deriving directly from Flip as a named page-transition driver, and builds
 * drivers by name. The static constructor creates each such class once with null arguments, only
 * to read its Name. CreateInstance later builds a new one with a Display and parameters. Drivers
 * draw Parameter's Scene_before and Scene_after one draw unit at a time, setting their own color
 * and matrix.
 */
using System;
using System.Collections.Generic;
using SdlDotNet.Graphics;
using Tao.OpenGl;
using System.Reflection;

namespace SPS2
{
	public abstract class Flip : Transition
	{
		private Flip_Parameter	m_Parameter;

        private class Driver
        {
            public Assembly asm;
            public string typename;
            public Driver(Assembly a, string t)
            {
                asm = a;
                typename = t;
            }
        };
		/// <summary>
		/// Keyed by lower-cased Name, so lookups ignore case. Two drivers whose names differ only
		/// in case make Add throw during type initialization.
		/// </summary>
		private static Dictionary<string, Driver> m_Drivers = new Dictionary<string, Driver>();

		public class Flip_Parameter
		{
			public Scene Scene_before;
			public Scene Scene_after;
			public object Userdata;
		}

		public abstract string Name
		{
			get;
		}
		public abstract string Description
		{
			get;
		}

		protected Flip_Parameter Parameter
		{
			get
			{
				return m_Parameter;
			}
		}
		public Flip(Display d, Flip_Parameter p, bool autofinish, int totalmsec)
			: base(d, autofinish, totalmsec)
		{
			m_Parameter = p;
		}

		static public string[] DriverNames
		{
			get
			{
				string[] names	= new string[m_Drivers.Keys.Count];
				int n			= 0;
				foreach(string key in m_Drivers.Keys)
				{
					names[n]	= key; n ++;
				}
				return names;
			}
		}

		static Flip()
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			foreach(Type t in asm.GetTypes())
			{
				if(t.BaseType == typeof(Flip))
				{
					// Each driver needs a (Display, Flip_Parameter) constructor that copes with
					// both arguments being null, since it runs here that way.
					Flip f = asm.CreateInstance(
							t.FullName,
							false,
							BindingFlags.CreateInstance,
							null,
							new object[]{null, null},
					        null,
					        null
					    ) as Flip;

					m_Drivers.Add(f.Name.ToLower(), new Driver(asm, t.FullName));
					System.Diagnostics.Debug.WriteLine(t.FullName);
				}
			}
		}
		/// <summary>
		/// Returns null for a null name or an unregistered one. Scene_TopLevel.Next then changes
		/// the page without a transition.
		/// </summary>
		static public Flip CreateInstance(string name, Display d, Flip_Parameter p)
		{
			if(name == null)	return null;
			string key	= name.ToLower();
			if(!m_Drivers.ContainsKey(key))	return null;
			Driver driver	= m_Drivers[key];
			if(driver == null)	return null;
			return driver.asm.CreateInstance(
						driver.typename,
						false,
						BindingFlags.CreateInstance,
						null,
						new object[]{d, p},
						null,
						null
					) as Flip;
		}
	}

	public class Flip_Palette : Flip
	{
		public override string Description
		{
			get
			{
				return "Forget Me Not - Palette -";
			}
		}

		public override string Name
		{
			get
			{
				return "Palette";
			}
		}

		public Flip_Palette(Display d, Flip_Parameter p)
			: base(d, p, true, 500)
		{
		}
		public override void Draw()
		{
			// The new scene is drawn plainly, then three more times under one shared alpha. Pass n
			// scales by 1 + ScaleFactor(0, 1) * n * 2, so the added scale of pass 3 is three times
			// that of pass 1.
			Parameter.Scene_after.Draw(this.Display);
			for(int n = 1; n <= 3; n ++)
			{
				Gl.glColor4f(1.0f, 1.0f, 1.0f, ScaleFactor(1.0f, 0.0f));
				float ratio	= 1.0f + ScaleFactor(0.0f, 1.0f) * n * 2;
				Parameter.Scene_after.Draw(
						this.Display,
						delegate(DrawUnit u){
							// Scaling before the translate also scales each unit's position, so
							// the whole page grows about the origin rather than each sprite about
							// its own center.
							Gl.glPushMatrix();
							Gl.glScalef(ratio, ratio, 1.0f);
							// Moves the origin to the unit's center, offset by half of Width and
							// Height, because Sprite.Draw centers the sprite on the current
							// origin.
							Gl.glTranslatef(	u.X - Width/2f + u.Sprite.Width/2f,
												u.Y - Height/2f + u.Sprite.Height/2f,
												0.0f);
							u.Sprite.Draw();
							Gl.glPopMatrix();
						}
				);
			}
		}
	}
	public class Flip_Random : Flip
	{
		private Flip m_Instance;
		public override string Description
		{
			get
			{
				return "Random";
			}
		}

		public override string Name
		{
			get
			{
				return "Random";
			}
		}

		public Flip_Random(Display d, Flip_Parameter p)
			: base(d, p, false, 1000)
		{
			// Picks a registered driver other than Random itself, then forwards Process and Draw
			// to it.
			Random rand		= new Random();
			string[] names	= Flip.DriverNames;
			string name		= null;
			while(true)
			{
				name = names[rand.Next(0, names.Length)];
				if(name.ToLower() != Name.ToLower())
				{
					break;
				}
			}
			System.Diagnostics.Debug.Assert(name != null);
			m_Instance		= Flip.CreateInstance(name, d, p);
		}

		public override void Process()
		{
			m_Instance.Process();
			// done only goes from false to true here. Once the wrapped flip is Done, it stays set.
			if(!done)
			{
				done = m_Instance.Done;
			}
		}

		public override void Draw()
		{
			m_Instance.Draw();
		}
	}
	public class Flip_Checkin : Flip
	{
		public Flip_Checkin(Display d, Flip_Parameter p)
				: base(d, p, true, 1000)
		{
		}
		public override string Name
		{
			get
			{
				return "Checkin";
			}
		}
		public override string Description
		{
			get
			{
				return "CHECKING YOU OUT!";
			}
		}

		public override void Draw()
		{
			// A front edge trails the back edge by speed ms. With Display.Width 800, TotalMsec
			// 1000 and Elapsed_ms 500, frontpos is 240 and backpos 400. Units right of 400 are not
			// drawn yet, units between 240 and 400 are lifted and enlarged, and units left of 240
			// sit in place.
			const int speed	= 200;
			int frontpos	= (int)(Display.Width * (Elapsed_ms - speed) / TotalMsec);
			int backpos		= (int)(Display.Width * (Elapsed_ms) / TotalMsec);
			Parameter.Scene_after.Draw(
					this.Display,
					delegate(DrawUnit u){
						if(u.X > backpos) return;
						Gl.glPushMatrix();
						Gl.glTranslatef(	u.X - Width/2f + u.Sprite.Width/2f,
											u.Y - Height/2f + u.Sprite.Height/2f,
											0.0f);
						if(u.X > frontpos)
						{
							// ratio runs from 0 at frontpos to 1 at backpos. In the example, a
							// unit at X 400 gets scale 3 and the full offset; one just past 240
							// gets nearly scale 1 and no offset.
							float ratio = (float)(u.X - frontpos) / (backpos - frontpos);
							Gl.glTranslatef(Width / 5f * ratio, -Height / 1f * ratio, 0.0f);
							Gl.glScalef(3 - (1.0f - ratio) * 2, 3 - (1.0f - ratio) * 2 , 1.0f);
						}
						u.Sprite.Draw();
						Gl.glPopMatrix();
					}
			);
		}
	}
	public class Flip_Troopers : Flip
	{
		public Flip_Troopers(Display d, Flip_Parameter p)
			: base(d, p, true, 1000)
		{
		}
		public override string Name
		{
			get
			{
				return "Troopers";
			}
		}
		public override string Description
		{
			get
			{
				return "beatmaniaIIDX 15 DJ Troopers' taste.";
			}
		}
		public override void Draw()
		{
			float alpha;
			{
				alpha	= ScaleFactor(1.0f, 0.0f);
				Gl.glColor4f(1.0f, 1.0f, 1.0f, alpha);
			}
			Parameter.Scene_before.Draw(this.Display,
					u=>{
						Gl.glPushMatrix();
						Gl.glTranslatef(u.X - Width/2f + u.Sprite.Width/2f, u.Y - Height/2f + u.Sprite.Height/2f, 0.0f);
						float ratio	= ScaleFactor(1.0f, 20.0f);
						Gl.glScalef(ratio, ratio, 1.0f);
						u.Sprite.Draw();
						Gl.glPopMatrix();
					});
			// From half of TotalMsec on, the new scene is drawn over the old one. Its alpha and
			// per-sprite scale are computed over the range TotalMsec / 2 to TotalMsec, and each
			// sprite is scaled about its own center.
			if(this.Elapsed_ms > this.TotalMsec / 2)
			{
				alpha	= ScaleFactor(TotalMsec / 2, TotalMsec, 0.5f, 1.0f);
				Gl.glColor4f(1.0f, 1.0f, 1.0f, alpha);
				Parameter.Scene_after.Draw(
					this.Display,
					u=>{
						Gl.glPushMatrix();
						Gl.glTranslatef(u.X - Width/2f + u.Sprite.Width/2f, u.Y - Height/2f + u.Sprite.Height/2f, 0.0f);
						float ratio	= ScaleFactor(TotalMsec / 2, TotalMsec, 10.0f, 1.0f);
						Gl.glScalef(ratio, ratio, 1.0f);
						u.Sprite.Draw();
						Gl.glPopMatrix();
					});
			}
		}
	}
	public class Flip_Fade : Flip
	{
		public Flip_Fade(Display d, Flip_Parameter p)
			: base(d, p, true, 1000)
		{
		}
		public override string Name
		{
			get
			{
				return "Fade";
			}
		}
		public override string Description
		{
			get
			{
				return "Simple FadeIn/Out transition.";
			}
		}
		public override void Draw()
		{
			Gl.glColor4f(1.0f, 1.0f, 1.0f, 1.0f);
			float alpha	= ScaleFactor(0, TotalMsec / 2, 0.0f, 1.0f);
			// The old scene is drawn in the first half and the new one in the second. Each is
			// covered by a quad whose alpha comes from ScaleFactor over that half.
			if(this.Elapsed_ms < TotalMsec / 2)
			{
				Parameter.Scene_before.Draw(this.Display);
			}
			else
			{
				Parameter.Scene_after.Draw(this.Display);
				alpha	= ScaleFactor(TotalMsec / 2, TotalMsec, 1.0f, 0.0f);
			}
			// This page is already the new one, because Scene_TopLevel.Next changes pageno before
			// it builds the flip.
			System.Drawing.Color color	= this.Display.Scene.page.setting.backcolor;
			Gl.glColor4f(color.R/255.0f, color.G/255.0f, color.B/255.0f, alpha);
			// Texturing is switched off so the quad is a flat color, then switched back on for
			// later sprite drawing.
			Gl.glDisable(Gl.GL_TEXTURE_2D);
				Gl.glPushMatrix();
				Gl.glBegin(Gl.GL_QUADS);
					Gl.glVertex2f(-Width/2.0f, -Height/2.0f);
					Gl.glVertex2f(+Width/2.0f, -Height/2.0f);
					Gl.glVertex2f(+Width/2.0f, +Height/2.0f);
					Gl.glVertex2f(-Width/2.0f, +Height/2.0f);
				Gl.glEnd();
				Gl.glPopMatrix();
			Gl.glEnable(Gl.GL_TEXTURE_2D);
		}
	}
}
