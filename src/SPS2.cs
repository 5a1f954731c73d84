/*
 * Opens an SDL window with OpenGL, loads a Lua presentation into the Display and runs the frame
 * loop. The constructor sets the video mode; Load creates a Lua state and RenderContext, parses
 * the presentation and installs the starting scenes; MainLoop then polls SDL events, advances the
 * display and redraws until quit. Each frame is drawn between Enter2DMode and Leave2DMode, which
 * set up pixel coordinates around the screen centre and then restore the saved matrices and enable
 * flags. The static context map lets code holding only a Lua state pointer find its RenderContext.
 */
using Tao.Sdl;
using Tao.OpenGl;
using SdlDotNet.Graphics;

using System;
using System.Drawing;
using System.Threading;
using Tao.Lua;
using SdlDotNet.Graphics.Primitives;
using System.Collections.Generic;
using System.Diagnostics;

namespace SPS2
{
    public class SPS2
    {
        //
        // GUIで起動できる様にするために固定ファイル名を使っているよ
        //
        public const String SYSTEM_CONFIG_PATH = "system.lua";
        public enum HORIZONTAL_ALIGN
        {
            LEFT,
            CENTER,
            RIGHT
        }
        public enum VERTICAL_ALIGN
        {
            TOP,
            CENTER,
            BOTTOM
        }
        Dictionary<String, String> fontpath;
        Dictionary<String, SdlDotNet.Graphics.Font> fonts;

        public Dictionary<String, String> FontPath
        {
            get { return fontpath; }
            set{ fontpath = value; }
        }
        public Dictionary<String, SdlDotNet.Graphics.Font> Fonts
        {
            get { return fonts; }
            set { fonts = value; }
        }
        private bool m_Quit = false;
        private Log m_Log;

        public Log Log {
            get { return m_Log; }
        }

        /// <summary>
        /// display must be set before Initialize, which reads its size and settings to open the
        /// video mode.
        /// </summary>
        public SPS2(Display d){
            m_Log = new Log();
            display = d;
            Initialize();
            fontpath = new Dictionary<String, String>();
            fonts = new Dictionary<String, SdlDotNet.Graphics.Font>();
        }

        /// <summary>
        /// Each call makes a new Lua state and registers its context before parsing, so a lookup by
        /// that pointer already works during parsing. The display is then reset to page 0 with an
        /// empty Scene, and the mouse-action scene is added last and given focus.
        /// </summary>
        public void Load(String path)
        {
            IntPtr lua = Lua.luaL_newstate();
            Lua.luaL_openlibs(lua);
            LuaFunction.Register(lua);
            RenderContext c = new RenderContext(this, lua, path, false);
            context.Add(lua, c);

            Presentation p = c.Presentation;
            p.ParseAll(c);

            display.presentation = p;
            Video.WindowCaption = Title + p.title;
            display.Scene = new Scene();
            display.pageno = 0;
            if(display.setting.showfps)
                display.AddScene(new Scene_Fps(display));

            Scene_MouseAction sc = new Scene_MouseAction(display);
            display.AddScene(sc);
            sc.Focus();
        }

        /// <summary>
        /// Static, so it is shared by every instance; Load adds entries, and GetRenderContext
        /// throws KeyNotFoundException for a pointer that was never added.
        /// </summary>
        static Dictionary<IntPtr, RenderContext> context
            = new Dictionary<IntPtr, RenderContext>();

        public static RenderContext GetRenderContext(IntPtr L){
            return context[L];
        }

        Display display;
        public Display Display
        {
            get { return display; }
        }

        public static String Title{
            get{ return "SPS2 - "; }
        }

        protected void Initialize()
        {
            WindowAttributes();
            display.screen = Video.SetVideoMode(display.Width, display.Height,
                    true, true, display.setting.fullscreen);
        }

        /// <summary>
        /// Handles at most one event per pass, and each pass is followed by Process, a redraw and a
        /// 10 ms sleep.
        /// </summary>
        public void MainLoop()
        {

            while (!m_Quit)
            {
                Sdl.SDL_Event e;
                if (Sdl.SDL_PollEvent(out e) > 0)
                {
                    switch (e.type)
                    {
                        case Sdl.SDL_QUIT:
                            m_Quit = true;
                            return;
                        case Sdl.SDL_KEYDOWN:
                            // A handled key is not passed to display.ProcessEvent, and continue
                            // also skips this pass's Process and redraw; after Escape, the loop
                            // condition ends the loop.
                            if (KeyDown(e.key))
                            {
                                continue;
                            }
                            break;
                    }
                    display.ProcessEvent(e);
                }

                display.Process();
                DrawGLScene();
                Video.GLSwapBuffers();
                Thread.Sleep(10);
            }
        }

        protected void WindowAttributes()
        {
            Video.WindowIcon();
            Video.WindowCaption = Title;
        }

        public virtual void Reshape()
        {
            Reshape(100);
        }

        /// <summary>
        /// Uses a 45 degree vertical field of view, an aspect taken from the window (e.g. 800/600 ≈
        /// 1.33) and a near plane of 0.1.
        /// </summary>
        public virtual void Reshape(float distance)
        {
            Gl.glViewport(0, 0, display.Width, display.Height);	// Reset current viewport/
            Gl.glMatrixMode(Gl.GL_PROJECTION);		// Select projection matrix
            Gl.glLoadIdentity();				// reset projection matrix/
            Glu.gluPerspective(45, (float)display.Width / display.Height, 0.1f, distance);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);		// Select modelview matrix
            Gl.glLoadIdentity();	// Set up matrix./
        }

        public virtual void InitGL()
        {
            Gl.glShadeModel(Gl.GL_SMOOTH);	// Enables smooth shading (Gouraud)
            Gl.glClearColor(0, 0, 0, 0.5f);
            Gl.glClearDepth(1);					// Depth Buffer Setup ( New )
            Gl.glEnable(Gl.GL_DEPTH_TEST);			// Enable depth testing ( New )
            Gl.glDepthFunc(Gl.GL_LEQUAL);			// Type of depth testing ( New )
            Gl.glHint(Gl.GL_PERSPECTIVE_CORRECTION_HINT, Gl.GL_NICEST); // Really nice perspective calculations ( New )
        }

        protected virtual void DrawGLScene()
        {
            // Bytes 0..255 become OpenGL's 0..1, e.g. 128 gives about 0.502; the colour comes from
            // the page of display.Scene.
            Color c = display.Scene.page.setting.backcolor;
            Gl.glClearColor(c.R / 255.0f, c.G / 255.0f, c.B / 255.0f, c.A / 255.0f);
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT);	// Clear Screen And Depth Buffer/

            // モデルビュー行列をリセットします。
            Gl.glLoadIdentity();
            // Must stay paired with Leave2DMode, which pops the matrices and enable bits pushed
            // here.
            Enter2DMode();

            Gl.glColor4f(1f, 1f, 1f, 1f);
            display.Draw();

            Leave2DMode();
        }

        protected void Enter2DMode()
        {
            Gl.glPushAttrib(Gl.GL_ENABLE_BIT); /* アトリビュートの予備を作る */
            Gl.glDisable(Gl.GL_DEPTH_TEST); /* デプスフラグをリセットする */
            Gl.glDisable(Gl.GL_CULL_FACE); /* 陰面処理飾りをリセットする */
            Gl.glEnable(Gl.GL_TEXTURE_2D); /* テクスチャをマップするために再度 2Dモードにする */
            Gl.glEnable(Gl.GL_BLEND); /* アルファブレンディングをオンにする */
            Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
            Gl.glViewport(0, 0, display.Width, display.Height);	// Reset current viewport/
            Gl.glMatrixMode(Gl.GL_PROJECTION); /* プロジェクション行列の変更 */
            Gl.glPushMatrix(); /* 現在のプロジェクション行列を保存する */
            Gl.glLoadIdentity(); /* プロジェクション行列を単位行列に初期化する */
            // Bottom and top are swapped so y grows downward. With near plane 1, the move to z =
            // -3 and the scale by 3, a vertex at x lands at 2x/Width in normalised coordinates.
            // For example, x = 400 with Width 800 gives 1, the right edge, so one unit is one
            // pixel with the origin at the screen centre.
            Gl.glFrustum(-display.Width / 2.0f,
                         display.Width / 2.0f,
                         display.Height / 2.0f,
                        -display.Height / 2.0f,
                        1.0f, 10);
            Gl.glTranslatef(0, 0, -3);
            Gl.glScalef(3, 3, 1);


            Gl.glMatrixMode(Gl.GL_MODELVIEW); /* オブジェクト空間モデルの変更 */
            Gl.glPushMatrix(); /* 現在のオブジェクト空間モデルを保存する */
            Gl.glLoadIdentity(); /* オブジェクト空間モデルを単位行列に初期化する */
            // Modulate multiplies texels by the current colour, so the alpha set with glColor4f
            // fades textured sprites.
            Gl.glTexEnvf(Gl.GL_TEXTURE_ENV, Gl.GL_TEXTURE_ENV_MODE, Gl.GL_MODULATE);
        }

        protected void Leave2DMode()
        {
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glPopMatrix();
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glPopMatrix();
            // Only enable flags are restored here; the projection matrix mode stays selected
            // afterwards.
            Gl.glPopAttrib(); /* 次に保存したアトリビュートを残す */
        }

        /// <summary>
        /// Returns true when the key is handled, which keeps it from the scenes. F1 re-creates the
        /// video mode according to display.setting.fullscreen, which is not changed here, and
        /// Reshape then resets viewport and projection.
        /// </summary>
        private bool KeyDown(Sdl.SDL_KeyboardEvent e)
        {
            switch (e.keysym.sym)
            {
                case Sdl.SDLK_ESCAPE:
                    m_Quit = true;
                    return true;
                case Sdl.SDLK_F1:
                    if(display.setting.fullscreen){
                        display.screen = Video.SetVideoMode(display.Width, display.Height,
                                    true, true, true);
                        WindowAttributes();
                    }else{
                        display.screen = Video.SetVideoMode(display.Width, display.Height,
                                    true, true);
                    }
                    Reshape();
                    return true;
            }
            return false;
        }
    }
}
