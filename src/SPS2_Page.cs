/*
 * Holds one slide: its draw units, settings and Lua source. Parse runs the source in the context's
 * Lua state with this page set as current. DrawBG paints the background colour and an optional
 * image, and Draw renders only the units whose pause level has been reached. Log sends each
 * message to the debug output, to NewMessage listeners and to a log4net logger.
 */
using System;
using System.Collections.Generic;
using Tao.Lua;
using System.IO;
using Tao.OpenGl;
using SdlDotNet.Graphics.Primitives;
using System.Drawing;

namespace SPS2
{
    public class Page
    {
        public List<DrawUnit> drawunits;

        public int pauselevel_max;
        public String[] source;
        public Setting setting;
        public String title;

        public Page()
        {
            setting = new Setting();
            drawunits = new List<DrawUnit>();
        }

        public void Add(DrawUnit u){
            drawunits.Add(u);
        }

        void LogWrite(RenderContext context, Log.Level l, String msg)
        {
            context.SPS.Log.Write(l, msg);
        }

        /// <summary>
        /// page_current is set before the script runs, so code reached from it through the context
        /// sees this page. The source lines are written to tmp.txt in the working directory,
        /// replacing it on each call, and run from there.
        /// </summary>
        public void Parse(RenderContext context) {
            context.page_current = this;
            String filename = "tmp.txt";
            File.WriteAllLines(filename, source);
            int r = Lua.luaL_dofile(context.lua, filename);
            // A non-zero result means the file failed to load or run; the message is read from
            // stack index 1, logged and popped.
            if (r != 0)
            {
                LogWrite(context, Log.Level.Error, "Lua::Error::"
                    + Lua.lua_tostring(context.lua, 1));
                Lua.lua_pop(context.lua, 1);
            }
        }

        public class Setting
        {
            public Setting(){
                bg = new Bg();
            }
            /// <summary>
            /// Copies each of the six fields from the given setting.
            /// </summary>
            public Setting(Setting from)
            {
                this.bg = from.bg;
                this.backcolor = from.backcolor;
                this.forecolor = from.forecolor;
                this.halign = from.halign;
                this.hmargin = from.hmargin;
                this.flip_driver = from.flip_driver;
            }
            public Bg bg;
            public Color backcolor;
            public Color forecolor;
            public SPS2.HORIZONTAL_ALIGN halign;
            public int hmargin;
            public string flip_driver;
        }

        /// <summary>
        /// The background colour comes from the displayed scene's page, not from this page, and its
        /// alpha is multiplied by the alpha argument; this page's background image goes over it.
        /// </summary>
        internal void DrawBG(Display d, float alpha)
        {
            Color c = d.Scene.page.setting.backcolor;
            Gl.glColor4f(c.R / 255.0f, c.G / 255.0f, c.B / 255.0f, c.A / 255.0f * alpha);
            Gl.glDisable(Gl.GL_TEXTURE_2D);
            Gl.glPushMatrix();
            Gl.glBegin(Gl.GL_QUADS);
            // The quad spans the whole screen in the centred pixel coordinates of the 2D mode.
            Gl.glVertex2f(-d.Width / 2f, -d.Height / 2f);
            Gl.glVertex2f(d.Width / 2f, -d.Height / 2f);
            Gl.glVertex2f(d.Width / 2f, d.Height / 2f);
            Gl.glVertex2f(-d.Width / 2f, d.Height / 2f);
            Gl.glEnd();
            Gl.glPopMatrix();
            Gl.glEnable(Gl.GL_TEXTURE_2D);

            // This page's own background image, over the colour.
            Sprite s = setting.bg.sprite;
            if (s == null) return;
            // bg.alpha is a percentage combined with the caller's alpha, e.g. 50 with alpha 0.6
            // gives 0.3.
            Gl.glColor4f(1f, 1f, 1f, alpha * (float)setting.bg.alpha / 100f);
            Gl.glPushMatrix();
            switch (setting.bg.style)
            {
                case Bg.BGSTYLE.TILE:
                    // Steps by the sprite size from the top-left. With Width 800 and sprite width
                    // 256, columns fall at 0, 256, 512 and 768, the last running past the right
                    // edge, and the first tile is moved to x = 0 - 400 + 128 = -272.
                    for (int y = 0; y < d.Height; y += s.Height)
                    {
                        for (int x = 0; x < d.Width; x += s.Width)
                        {
                            Gl.glPushMatrix();
                            Gl.glTranslatef(x - d.Width / 2f + s.Width / 2f, y - d.Height / 2f + s.Height / 2f, 0);
                            s.Draw();
                            Gl.glPopMatrix();
                        }
                    }
                    break;
                case Bg.BGSTYLE.ZOOM:
                    // Stretches the image to fill the screen, e.g. a 400x300 image on 800x600 is
                    // scaled by 2 on each axis.
                    Gl.glScalef((float)d.Width / s.Width, (float)d.Height / s.Height, 1);
                    s.Draw();
                    break;
                case Bg.BGSTYLE.CENTER:
                    s.Draw();
                    break;
            }
            Gl.glPopMatrix();
        }

        public void Draw(Display d, int pauselevel)
        {
            foreach (DrawUnit u in this.drawunits)
            {
                // Units with a higher pause level are hidden, e.g. at level 1 units of level 0 and
                // 1 are drawn.
                if (u.pauselevel > pauselevel) continue;
                u.Draw(d);
            }
        }
        /// <summary>
        /// Uses the same filter, but the callback decides how each unit is drawn.
        /// </summary>
        public void Draw(Display d, int pauselevel, DrawCallBack callback)
        {
            foreach (DrawUnit u in this.drawunits)
            {
                if (u.pauselevel > pauselevel) continue;
                callback(u);
            }
        }
        public delegate void DrawCallBack(DrawUnit u);
    }

    public class Log
    {
        public enum Level
        {
            Trace, Debug, Info, Warn, Error, Fatal
        }

        public delegate void LogListener(Level level, String message);

        public event LogListener NewMessage;

        public Log()
        {
        }

        /// <summary>
        /// The debug line carries the time stamp, while listeners and log4net get the bare message.
        /// Locking the static logger serialises writes from every Log instance, and listeners run
        /// inside that lock.
        /// </summary>
        public void Write(Level level, String message){
            System.Diagnostics.Debug.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")
                + " " + level + ": " + message);
            lock (logger)
            {
                if (NewMessage != null) NewMessage(level, message);
                switch (level)
                {
                    // log4net's ILog has no trace method, so Trace is sent to Debug.
                    case Level.Trace:
                        logger.Debug(message);
                        break;
                    case Level.Warn:
                        logger.Warn(message);
                        break;
                    case Level.Info:
                        logger.Info(message);
                        break;
                    case Level.Debug:
                        logger.Debug(message);
                        break;
                    case Level.Error:
                        logger.Error(message);
                        break;
                    case Level.Fatal:
                        logger.Fatal(message);
                        break;
                    default:
                        System.Diagnostics.Debug.Assert(false, "不正なLog.Levelが指定されました");
                        break;
                }
            }
        }

        private static readonly log4net.ILog logger
            = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
