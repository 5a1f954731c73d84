// Stand-in for SdlDotNet's Video class (SDL.NET, which no package registry serves): only the
// members that src/ calls, handing the work on to SDL 1.2 through Tao.Sdl.
using System;
using Tao.Sdl;
using SdlDotNet.Core;

namespace SdlDotNet.Graphics
{
    /// <summary>
    /// The SDL window: video mode, caption and the OpenGL buffer swap.
    /// </summary>
    public static class Video
    {
        public static Surface SetVideoMode(int width, int height, bool resizable, bool openGl)
        {
            return SetVideoMode(width, height, resizable, openGl, false);
        }

        public static Surface SetVideoMode(int width, int height, bool resizable, bool openGl, bool fullScreen)
        {
            Subsystems.StartVideo();
            int flags = Sdl.SDL_SWSURFACE;
            if (resizable) flags |= Sdl.SDL_RESIZABLE;
            if (fullScreen) flags |= Sdl.SDL_FULLSCREEN;
            if (openGl)
            {
                flags |= Sdl.SDL_OPENGL;
                Sdl.SDL_GL_SetAttribute(Sdl.SDL_GL_DOUBLEBUFFER, 1);
            }
            IntPtr screen = Sdl.SDL_SetVideoMode(width, height, 0, flags);
            if (screen == IntPtr.Zero)
            {
                throw new InvalidOperationException("SDL_SetVideoMode: " + Sdl.SDL_GetError());
            }
            return new Surface(screen);
        }

        /// <summary>
        /// SDL takes the icon before the first video mode; with no icon file given the window keeps
        /// SDL's own, so this only starts the video subsystem in time.
        /// </summary>
        public static void WindowIcon()
        {
            Subsystems.StartVideo();
        }

        public static string WindowCaption
        {
            set
            {
                Sdl.SDL_WM_SetCaption(value, value);
            }
        }

        public static void GLSwapBuffers()
        {
            Sdl.SDL_GL_SwapBuffers();
        }
    }
}
