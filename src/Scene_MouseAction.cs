/*
 * Records left-button drags as timestamped points, draws them as green strokes and drops points
 * older than three seconds, so a trail fades from its oldest end. ProcessEvent returns false every
 * time, so events go on to other scenes.
 */
using Tao.Sdl;
using Tao.OpenGl;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Primitives;

namespace SPS2
{
    //
    // マウスでゆっくりなぞるとその軌跡が残ります。
    //
    public class Scene_MouseAction : SceneBase
    {

        /// <summary>
        /// Set when the mouse moves with the left button up; the next move with the button down
        /// then queues a (-1, -1) marker that splits the trail into separate strokes.
        /// </summary>
        bool m_Mouse_Released;
        Queue<MotionUnit> m_Motion;

        public Scene_MouseAction(Display d)
            : base(d)
        {
            m_Motion = new Queue<MotionUnit>();
            m_Mouse_Released = false;
        }

        override public bool ProcessEvent(Sdl.SDL_Event e)
        {
            if (e.type == Sdl.SDL_MOUSEMOTION)
            {
                if ((e.motion.state & Sdl.SDL_BUTTON_LMASK) > 0)
                {
                    if (m_Mouse_Released)
                    {
                        m_Motion.Enqueue(new MotionUnit(-1, -1)); // No more line
                    }
                    m_Motion.Enqueue(new MotionUnit(e.motion.x, e.motion.y));
                    m_Mouse_Released = false;
                }
                else
                {
                    m_Mouse_Released = true;
                }
            }
            return false;
        }

        class MotionUnit
        {
            public int X;
            public int Y;
            public DateTime TimeStamp;

            public MotionUnit(int x, int y)
            {
                this.X = x;
                this.Y = y;
                TimeStamp = DateTime.Now;
            }
        }

        override public void Process()
        {
            // Points are queued in time order, so removal stops at the first point that is 3000 ms
            // old or younger.
            while (m_Motion.Count > 0)
            {
                MotionUnit u = m_Motion.Peek();
                if ((DateTime.Now - u.TimeStamp).TotalMilliseconds > 3000)
                    m_Motion.Dequeue();
                else
                    return;
            }
        }


        override public void Draw()
        {
            Gl.glDisable(Gl.GL_TEXTURE_2D);
            Gl.glColor4f(0, 1, 0, 1f);
            Gl.glLineWidth(3);
            Gl.glBegin(Gl.GL_LINE_STRIP);
            foreach (MotionUnit u in m_Motion)
            {
                // A marker ends the current strip and starts another.
                if (u.X == -1 && u.Y == -1)
                {
                    Gl.glEnd();
                    Gl.glBegin(Gl.GL_LINE_STRIP);
                }
                else
                {
                    // Shifts window pixels to the centred 2D coordinates, e.g. mouse (0, 0) on
                    // 800x600 becomes (-400, -300), the top-left corner.
                    Gl.glVertex2f(u.X - Display.Width / 2f, u.Y - Display.Height / 2f);
                }
            }
            Gl.glEnd();
            Gl.glEnable(Gl.GL_TEXTURE_2D);
            // Restores texturing and white so later drawing is not tinted.
            Gl.glColor4f(1, 1, 1, 1f);
        }
    }
}
