using System;
using System.IO;
using Tao.Sdl;
using Xunit;

// SDL and OpenGL stay on one thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SPS2.Tests
{
    static class Harness
    {
        /// <summary>
        /// Joins Display, SPS2 and Load as SPS2Main.Main does, in the folder that holds system.lua.
        /// </summary>
        public static Display Start(string lua, bool showfps = true)
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            File.WriteAllText("test.lua", lua);
            Display d = new Display();
            d.Width = 800;
            d.Height = 600;
            d.setting.showfps = showfps;
            SPS2 sps = new SPS2(d);
            d.SPS = sps;
            sps.Load("test.lua");
            sps.Reshape();
            sps.InitGL();
            return d;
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
