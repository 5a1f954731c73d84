// Stand-in for SdlDotNet's Surface class (SDL.NET, which no package registry serves): only the
// members that src/ calls, handing the work on to SDL 1.2, SDL_image and SDL_gfx through Tao.Sdl.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Tao.Sdl;
using SdlDotNet.Graphics.Primitives;

namespace SdlDotNet.Graphics
{
    /// <summary>
    /// An SDL surface. New surfaces are 32-bit RGBA, the byte order OpenGL takes.
    /// </summary>
    public class Surface
    {
        internal const int RMASK = 0xFF, GMASK = 0xFF00, BMASK = 0xFF0000;
        internal const uint AMASK = 0xFF000000;

        // The head of SDL 1.2's SDL_Surface; Tao's own struct has wrong offsets on 64-bit.
        [StructLayout(LayoutKind.Sequential)]
        internal struct Header
        {
            public uint flags;
            public IntPtr format;
            public int w;
            public int h;
            public ushort pitch;
            public IntPtr pixels;
        }

        private IntPtr m_Handle;

        internal Surface(IntPtr handle)
        {
            m_Handle = handle;
        }

        public Surface(int width, int height)
            : this(Sdl.SDL_CreateRGBSurface(Sdl.SDL_SWSURFACE, width, height, 32, RMASK, GMASK, BMASK, AMASK))
        {
        }

        /// <summary>
        /// Reads an image file (PNG, JPEG, BMP, ...) through SDL_image.
        /// </summary>
        public Surface(string file)
            : this(SdlImage.IMG_Load(file))
        {
            if (m_Handle == IntPtr.Zero)
            {
                throw new System.IO.FileNotFoundException("IMG_Load: " + Sdl.SDL_GetError(), file);
            }
        }

        internal IntPtr Handle
        {
            get { return m_Handle; }
        }

        internal Header Head
        {
            get { return (Header)Marshal.PtrToStructure(m_Handle, typeof(Header)); }
        }

        public int Width
        {
            get { return Head.w; }
        }

        public int Height
        {
            get { return Head.h; }
        }

        public void Fill(Color color)
        {
            Sdl.SDL_Rect r = Box.Whole(Width, Height);
            Sdl.SDL_FillRect(m_Handle, ref r,
                Sdl.SDL_MapRGBA(Head.format, color.R, color.G, color.B, color.A));
        }

        /// <summary>
        /// A new 32-bit RGBA surface holding this one's pixels, alpha copied, not blended.
        /// </summary>
        internal Surface CopyRgba()
        {
            int w = Width, h = Height;
            Surface rgba = new Surface(w, h);
            Sdl.SDL_SetAlpha(m_Handle, 0, 255);
            Sdl.SDL_Rect src = Box.Whole(w, h), dst = Box.Whole(w, h);
            Sdl.SDL_BlitSurface(m_Handle, ref src, rgba.m_Handle, ref dst);
            return rgba;
        }

        /// <summary>
        /// A smoothed copy scaled by the given factors, through SDL_gfx. An RGBA copy is scaled,
        /// since SDL_gfx keeps a palette surface a palette one and makes its entry 0 see-through.
        /// </summary>
        public Surface CreateScaledSurface(double zoomX, double zoomY)
        {
            Surface rgba = CopyRgba();
            Surface scaled = new Surface(SdlGfx.zoomSurface(rgba.m_Handle, zoomX, zoomY, SdlGfx.SMOOTHING_ON));
            Sdl.SDL_FreeSurface(rgba.m_Handle);
            return scaled;
        }
    }
}
