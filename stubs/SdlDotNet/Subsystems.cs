// Part of the stand-in for SDL.NET (SdlDotNet, which no package registry serves): src/ imports
// SdlDotNet.Core and calls nothing in it; this holds the stand-in's own start of SDL's parts.
using System;
using Tao.Sdl;

namespace SdlDotNet.Core
{
    /// <summary>
    /// Starts SDL's video and SDL_ttf on first use.
    /// </summary>
    public static class Subsystems
    {
        public static void StartVideo()
        {
            if (Sdl.SDL_WasInit(Sdl.SDL_INIT_VIDEO) != 0) return;
            if (Sdl.SDL_Init(Sdl.SDL_INIT_VIDEO) != 0)
            {
                throw new InvalidOperationException("SDL_Init: " + Sdl.SDL_GetError());
            }
        }

        public static void StartTtf()
        {
            if (SdlTtf.TTF_WasInit() != 0) return;
            if (SdlTtf.TTF_Init() != 0)
            {
                throw new InvalidOperationException("TTF_Init: " + Sdl.SDL_GetError());
            }
        }
    }
}
