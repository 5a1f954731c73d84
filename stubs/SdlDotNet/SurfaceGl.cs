// Stand-in for SdlDotNet's SurfaceGl class (SDL.NET, which no package registry serves): only the
// members that src/ calls, handing the work on to SDL 1.2 and OpenGL through Tao.Sdl and Tao.OpenGl.
using Tao.Sdl;
using Tao.OpenGl;

namespace SdlDotNet.Graphics
{
    /// <summary>
    /// A surface drawn as an OpenGL texture. The texture is made on the first Draw, when a GL
    /// context is current.
    /// </summary>
    public class SurfaceGl
    {
        private Surface m_Surface;
        private bool m_LinearFilter;
        private int m_Texture;

        public SurfaceGl(Surface surface)
            : this(surface, false)
        {
        }

        /// <summary>
        /// With linearFilter the texture is sampled smoothly when it is drawn scaled.
        /// </summary>
        public SurfaceGl(Surface surface, bool linearFilter)
        {
            m_Surface = surface;
            m_LinearFilter = linearFilter;
        }

        public Surface Surface
        {
            get { return m_Surface; }
        }

        /// <summary>
        /// Copies the surface into a new RGBA surface and hands its pixels to OpenGL.
        /// </summary>
        private void Load()
        {
            int w = m_Surface.Width, h = m_Surface.Height;
            Surface rgba = m_Surface.CopyRgba();
            Surface.Header head = rgba.Head;

            int filter = m_LinearFilter ? Gl.GL_LINEAR : Gl.GL_NEAREST;
            Gl.glGenTextures(1, out m_Texture);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, m_Texture);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, filter);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, filter);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_S, Gl.GL_CLAMP_TO_EDGE);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_T, Gl.GL_CLAMP_TO_EDGE);
            Gl.glPixelStorei(Gl.GL_UNPACK_ROW_LENGTH, head.pitch / 4);
            Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0, Gl.GL_RGBA, w, h, 0,
                Gl.GL_RGBA, Gl.GL_UNSIGNED_BYTE, head.pixels);
            Gl.glPixelStorei(Gl.GL_UNPACK_ROW_LENGTH, 0);
            Sdl.SDL_FreeSurface(rgba.Handle);
        }

        /// <summary>
        /// Deletes the texture and frees the surface.
        /// </summary>
        public void Dispose()
        {
            if (m_Texture != 0) Gl.glDeleteTextures(1, ref m_Texture);
            Sdl.SDL_FreeSurface(m_Surface.Handle);
        }

        /// <summary>
        /// Draws the texture with its top-left corner at x, y of the current matrix (y grows
        /// downward), tinted by the current colour.
        /// </summary>
        public void Draw(float x, float y)
        {
            if (m_Texture == 0) Load();
            float w = m_Surface.Width, h = m_Surface.Height;
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, m_Texture);
            Gl.glBegin(Gl.GL_QUADS);
            Gl.glTexCoord2f(0, 0); Gl.glVertex2f(x, y);
            Gl.glTexCoord2f(1, 0); Gl.glVertex2f(x + w, y);
            Gl.glTexCoord2f(1, 1); Gl.glVertex2f(x + w, y + h);
            Gl.glTexCoord2f(0, 1); Gl.glVertex2f(x, y + h);
            Gl.glEnd();
        }
    }
}
