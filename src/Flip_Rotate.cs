/*
 * Over a base duration of 500, only the new page is drawn. Each unit spins one full turn about the
 * screen's z axis while its alpha rises from 0 to 1.
 */
using Tao.OpenGl;
using SdlDotNet.Graphics;

namespace SPS2
{
    /// <summary>
    /// Flip_Rotate
    /// Flips-Rotate
    /// </summary>
	
	public class Flip_Rotate : Flip
	{
		public override string Description { 
			get { return "ahyahyhya"; }
		}

		public override string Name { 
			get { return "Rotate"; }
		}

		// コンストラクタ
		public Flip_Rotate (Display d, Flip_Parameter m) : base(d, m, true, 500)
		{
			// DO_NOTHING
		}

		public override void Draw()
		{
			float angle = ScaleFactor(  0.0f, 360.0f);
			float alpha = ScaleFactor(  0.0f  , 1.0f );

			Parameter.Scene_after.Draw(this.Display,
				delegate(DrawUnit u)
				{
					Gl.glPushMatrix();
					Gl.glColor4f(1,1,1, alpha);
					// No half-sprite offset is added here, unlike DrawUnit.Draw, so each sprite
					// rotates about this translated point.
					Gl.glTranslatef(
						u.X - this.Display.Width/2,
						u.Y - this.Display.Height/2,
						0);

					// The rotation follows the translation, so each unit turns in place rather
					// than orbiting the display centre.
					Gl.glRotatef(angle, 0, 0, 1);
					u.Sprite.Draw();
					Gl.glPopMatrix();
				}
			);
		}

	}
}
