using System.Linq;
using SdlDotNet.Graphics;
using Tao.Sdl;
using Tao.OpenGl;
using SdlDotNet.Graphics.Primitives;

namespace SPS2
{
    /// <summary>
    /// 場面の状態。
    /// </summary>
    public class Scene
    {
        public Page page;
        public int pauselevel;

        public Scene()
        {
        }
        /// <summary>
        /// pauselevel is the highest draw unit level shown; page must not be null when Draw is
        /// called.
        /// </summary>
        public Scene(Page page, int pauselevel)
        {
            this.page = page;
            this.pauselevel = pauselevel;
        }
        public Scene(Scene from)
            : this(from.page, from.pauselevel)
        {
        }

        /// <summary>
        /// その場面を描画する。
        /// </summary>
        /// <param name="d"></param>
        public void Draw(Display d)
        {
            // The page's background goes under its units, as transparent as the current colour.
            float[] color = new float[4];
            Gl.glGetFloatv(Gl.GL_CURRENT_COLOR, color);
            page.DrawBG(d, color[3]);
            Gl.glColor4fv(color);
            page.Draw(d, pauselevel);
        }

        public void Draw(Display d, Page.DrawCallBack c)
        {
            page.Draw(d, pauselevel, c);
        }
    }
}
