// Stand-in for SdlDotNet's Font class and Styles flags (SDL.NET, which no package registry serves):
// only the members that src/ calls, handing the work on to SDL_ttf through Tao.Sdl.
using System;
using System.Drawing;
using Tao.Sdl;
using SdlDotNet.Core;

namespace SdlDotNet.Graphics
{
    [Flags]
    public enum Styles
    {
        Normal = SdlTtf.TTF_STYLE_NORMAL,
        Bold = SdlTtf.TTF_STYLE_BOLD,
        Italic = SdlTtf.TTF_STYLE_ITALIC,
        Underline = SdlTtf.TTF_STYLE_UNDERLINE
    }

    /// <summary>
    /// A TrueType face at one point size; index picks the face in a collection file.
    /// </summary>
    public class Font
    {
        private IntPtr m_Handle;

        public Font(string fileName, int pointSize, int index)
        {
            Subsystems.StartTtf();
            m_Handle = SdlTtf.TTF_OpenFontIndex(fileName, pointSize, index);
            if (m_Handle == IntPtr.Zero)
            {
                throw new System.IO.FileNotFoundException("TTF_OpenFontIndex: " + Sdl.SDL_GetError(), fileName);
            }
        }

        public Styles Style
        {
            set { SdlTtf.TTF_SetFontStyle(m_Handle, (int)value); }
        }

        /// <summary>
        /// Renders UTF-8 text; with antiAlias the surface has an alpha channel and smooth edges.
        /// </summary>
        public Surface Render(string text, Color color, bool antiAlias)
        {
            Sdl.SDL_Color c = new Sdl.SDL_Color(color.R, color.G, color.B);
            IntPtr s = antiAlias
                ? SdlTtf.TTF_RenderUTF8_Blended(m_Handle, text, c)
                : SdlTtf.TTF_RenderUTF8_Solid(m_Handle, text, c);
            if (s == IntPtr.Zero)
            {
                throw new InvalidOperationException("TTF_RenderUTF8: " + Sdl.SDL_GetError());
            }
            return new Surface(s);
        }
    }
}
