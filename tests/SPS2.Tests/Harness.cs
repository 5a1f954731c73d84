using System;
using System.IO;
using Tao.OpenGl;
using Tao.Sdl;
using Xunit;

// SDL and OpenGL stay on one thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SPS2.Tests
{
    static class Harness
    {
        public const string PAGE = "sps_beginpage()\nsps_puttext(\"x\")\nsps_endpage()\n";

        /// <summary>
        /// Joins Display, SPS2 and Load as SPS2Main.Main does, in the folder that holds system.lua.
        /// </summary>
        public static Display Start(string lua, bool showfps = true, Log.LogListener listener = null)
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            File.WriteAllText("test.lua", lua);
            Display d = new Display();
            d.Width = 800;
            d.Height = 600;
            d.setting.showfps = showfps;
            SPS2 sps = new Viewer(d);
            d.SPS = sps;
            if (listener != null) sps.Log.NewMessage += listener;
            sps.Load("test.lua");
            sps.Reshape();
            sps.InitGL();
            return d;
        }

        /// <summary>
        /// A palette BMP of one colour (0xBBGGRR), palette entry 0, in the working folder, for
        /// IMG_Load to read.
        /// </summary>
        public static void Image(string name, int w, int h, int bgr)
        {
            IntPtr s = Sdl.SDL_CreateRGBSurface(0, w, h, 8, 0, 0, 0, 0);
            Sdl.SDL_SetColors(s, new[] { new Sdl.SDL_Color((byte)bgr, (byte)(bgr >> 8), (byte)(bgr >> 16)) }, 0, 1);
            Sdl.SDL_Rect r = new Sdl.SDL_Rect(0, 0, (short)w, (short)h);
            Sdl.SDL_FillRect(s, ref r, 0);
            Sdl.SDL_SaveBMP(s, name);
            Sdl.SDL_FreeSurface(s);
        }

        /// <summary>
        /// Draws one frame as the main loop does and reads the RGB pixels of the w x h block at
        /// x, y (from the top left, rows from the bottom up).
        /// </summary>
        public static byte[] Pixels(Display d, int x, int y, int w = 1, int h = 1)
        {
            ((Viewer)d.SPS).Frame();
            byte[] rgb = new byte[3 * w * h];
            Gl.glPixelStorei(Gl.GL_PACK_ALIGNMENT, 1);
            Gl.glReadPixels(x, d.Height - y - h, w, h, Gl.GL_RGB, Gl.GL_UNSIGNED_BYTE, rgb);
            return rgb;
        }

        class Viewer : SPS2
        {
            public Viewer(Display d) : base(d)
            {
            }

            public void Frame()
            {
                DrawGLScene();
            }
        }

        /// <summary>
        /// One key press handed on as the main loop does, then one frame's processing.
        /// </summary>
        public static void Key(Display d, int sym)
        {
            Sdl.SDL_Event e = new Sdl.SDL_Event();
            e.type = (byte)Sdl.SDL_KEYDOWN;
            e.key.keysym.sym = sym;
            d.ProcessEvent(e);
            d.Process();
        }
    }
}
