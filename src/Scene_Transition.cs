/*
 * Runs a Transition as a scene: it draws and advances the transition each frame and disposes
 * itself once the transition is done.
 */
using Tao.Sdl;
using Tao.OpenGl;
using System.Diagnostics;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Primitives;

namespace SPS2
{
    public class Scene_Transition : SceneBase
    {
        Transition m_Flip;

        public Scene_Transition(Display d, Transition f)
            : base(d)
        {
            m_Flip = f;
        }

        override public bool ProcessEvent(Sdl.SDL_Event e)
        {
            if (e.type == Sdl.SDL_KEYDOWN)
            {
                return KeyDown();
            }
            return false;
        }

        /// <summary>
        /// Any key ends the animation at once and is consumed.
        /// </summary>
        private bool KeyDown()
        {
            m_Flip.Done = true;
            Dispose();
            return true;
        }

        override public void Draw()
        {
            m_Flip.Draw();
        }

        override public void Process()
        {
            m_Flip.Process();
            // Disposal raises DisposedEvent, which owners use to react to the end.
            if (m_Flip.Done) Dispose();
        }
    }
}
