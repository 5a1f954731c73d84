/*
 * Base class for display scenes: it keeps the owning Display, a parent, a child list and enabled,
 * visible and disposed flags, with Draw, Process and ProcessEvent doing nothing by default. A
 * ProcessEvent result of false means the event was not consumed. Dispose only marks the scene and
 * raises DisposedEvent, which other scenes use to chain follow-up actions.
 */
using SdlDotNet.Graphics;
using System.Collections.Generic;
using System;
using Tao.Sdl;

namespace SPS2
{
    public class SceneBase : IScene, IDisposable
    {
        public delegate void SceneEvent(IScene scene);
        public event SceneEvent DisposedEvent;

        private List<IScene> m_Children;
        private IScene m_Parent;
        private Display m_Display;
        private bool m_Enabled;
        private bool m_Visible;
        private bool m_Disposed;

        /// <summary>
        /// このシーンの親シーン
        /// </summary>
        public IScene Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        protected Display Display
        {
            get { return m_Display; }
        }

        /// <summary>
        /// このシーンが活性化しているかどうか
        /// </summary>
        public bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// このシーンが可視かどうか
        /// </summary>
        public bool Visible
        {
            get { return m_Visible; }
            set { m_Visible = value; }
        }

        /// <summary>
        /// このシーンが破棄されていればtrue
        /// </summary>
        public bool Disposed
        {
            get { return m_Disposed; }
            set { m_Disposed = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="d">Displayインスタンス</param>
        public SceneBase(Display d)
        {
            m_Display = d;
            m_Enabled = true;
            m_Visible = true;
            m_Disposed = false;
            m_Children = new List<IScene>();
        }

        public void Focus()
        {
            m_Display.Focus(this);
        }

        public virtual void Draw()
        {
        }
        public virtual void Process()
        {
        }
        /// <summary>
        /// Sets Disposed before raising the event, so handlers already see the scene as disposed;
        /// children and parent are left untouched.
        /// </summary>
        public virtual void Dispose()
        {
            Disposed = true;
            if (DisposedEvent != null) DisposedEvent(this);
        }

        /// <summary>
        /// The list itself is returned, so callers change it in place.
        /// </summary>
        public List<IScene> Children
        {
            get { return m_Children; }
        }

        virtual public bool ProcessEvent(Sdl.SDL_Event e)
        {
            return false;
        }
    }
}
