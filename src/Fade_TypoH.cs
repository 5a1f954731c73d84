/*
 * Horizontal page transition with a base duration of 1000. Lines of the old page slide off
 * sideways while lines of the new page slide in from the sides. The direction alternates by line
 * parity. Both scenes use the same centre-offset placement as DrawUnit.Draw, plus an extra
 * horizontal shift.
 */
using Tao.OpenGl;
using SdlDotNet.Graphics;

namespace SPS2
{
    /// <summary>
    /// Fade_TypoH
    /// Line Slide(Horizontal)
    /// </summary>
	
	public class Fade_TypoH : Flip
	{
		public override string Description { 
			get { return "Line Slide(Horizontal)."; }
		}

		public override string Name { 
			get { return "TypoH"; }
		}

		// Constructor
		public Fade_TypoH(Display d ,Flip_Parameter p)
			: base(d, p, true, 1000)
		{
		}

		public override void Draw()
		{
			{
				// Grows from 0 to the full width, pushing the old page's lines off screen.
				int slide = (int)(this.Width * ScaleFactor(0.0f, 1.0f));

				// 展開前
				Parameter.Scene_before.Draw(this.Display,
					delegate(DrawUnit u)
					{
						Gl.glPushMatrix();
						Gl.glTranslatef(
							u.X - this.Width/2  + u.Sprite.Width /2,
							u.Y - this.Height/2 + u.Sprite.Height/2, 0);
						// A line number of 0 gives -(1-0) = -1, so the line moves left; 1 gives
						// -(1-2) = +1, so it moves right. Only non-negative line numbers give ±1,
						// because C# % keeps the sign.
						int sgn = -(1-u.lineno%2*2);
						Gl.glTranslatef(slide*sgn, 0, 0);
						u.Sprite.Draw();
						Gl.glPopMatrix();
					}
				);
			}

			{
				// Shrinks from full width to 0, so each new line ends at its own position.
				int slide = (int)(this.Width * ScaleFactor(1.0f, 0.0f));

				// 展開後
				Parameter.Scene_after.Draw(this.Display,
					delegate(DrawUnit u)
					{
						Gl.glPushMatrix();
						Gl.glTranslatef(
							u.X - this.Width/2  + u.Sprite.Width /2,
							u.Y - this.Height/2 + u.Sprite.Height/2, 0);
						// Even lines start one width to the right and odd lines one width to the
						// left. Even lines therefore move leftward in both scenes, as do odd lines
						// rightward.
						int sgn = (1-u.lineno%2*2);
						Gl.glTranslatef(slide * sgn, 0, 0);
						u.Sprite.Draw();
						Gl.glPopMatrix();
					}
				);
			}
		}
	}
}
