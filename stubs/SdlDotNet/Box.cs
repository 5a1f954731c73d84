// Part of the stand-in for SDL.NET (SdlDotNet, which no package registry serves): src/ imports
// SdlDotNet.Graphics.Primitives and calls nothing in it; this holds the stand-in's rectangles.
using Tao.Sdl;

namespace SdlDotNet.Graphics.Primitives
{
    public static class Box
    {
        /// <summary>
        /// The rectangle that covers a whole surface of the given size.
        /// </summary>
        public static Sdl.SDL_Rect Whole(int width, int height)
        {
            return new Sdl.SDL_Rect(0, 0, (short)width, (short)height);
        }
    }
}
