/*
 * Keeps the scene tree and the z-ordered list that receives input, and runs per-frame Draw and
 * Process from the top-level scene down. Scene must be assigned first, because that creates the
 * top-level scene and a z-order holding only it, which AddScene(scene), Draw and Process rely on.
 * The pageno setter changes the page shown by that Scene, taking it from presentation.Pages, and
 * restarts it at pause level 0.
 */
using System;
using System.Collections.Generic;
using Tao.OpenGl;
using SdlDotNet.Graphics;

namespace SPS2
{
	public class Display
	{
		private IScene					m_TopScene;
		/// <summary>
		/// Index 0 gets events first, and ProcessEvent stops at the first scene that returns true.
		/// </summary>
		private List<IScene>				m_Zorder;
		public Surface					screen;
		public Presentation				presentation;

		public List<IScene> Zorder
		{
			get
			{
				return m_Zorder;
			}
		}
		public IScene TopScene
		{
			get
			{
				return m_TopScene;
			}
		}

		public void AddScene(IScene scene, IScene parent)
		{
			parent.Children.Add(scene);
			scene.Parent = parent;
			m_Zorder.Add(scene);
		}

		public void AddScene(IScene scene)
		{
			AddScene(scene, m_TopScene);
		}

		public void RemoveScene(IScene scene)
		{
			scene.Parent.Children.Remove(scene);
			scene.Parent = null;
			m_Zorder.Remove(scene);
		}

		/// <summary>
		/// Moves the scene to the front of the event order, adding it if absent, so it sees input
		/// before every other scene.
		/// </summary>
		public void Focus(IScene scene)
		{
			if(m_Zorder.Contains(scene))
			{
				m_Zorder.Remove(scene);
			}
			m_Zorder.Insert(0, scene);
		}

		private Scene				m_Scene;
		public Scene Scene
		{
			get
			{
				return m_Scene;
			}
			set
			{
				m_Scene = value;
				m_TopScene = new Scene_TopLevel(this);
				m_Zorder = new List<IScene>();
				m_Zorder.Add(m_TopScene);
				m_TopScene.Focus();
			}
		}

		private SPS2				m_Sps;
		public SPS2 SPS
		{
			get
			{
				return m_Sps;
			}
			set
			{
				m_Sps = value;
			}
		}

		public void ProcessEvent(Tao.Sdl.Sdl.SDL_Event e)
		{
			foreach(IScene scene in m_Zorder)
			{
				if(scene.ProcessEvent(e)) break;
			}
		}

		public Setting setting;
		private int m_pageno;

		public class Setting
		{
			public bool	showfps;
			public bool	fullscreen;
			public bool	use_opengl;
		}

		public Display()
		{
			this.setting = new Setting();
		}

		public int pageno
		{
			get
			{
				return m_pageno;
			}
			set
			{
				Scene.page = presentation.Pages[value];
				Scene.pauselevel = 0;
				m_pageno = value;
			}
		}

		/// <summary>
		/// Pre-order walk: a parent paints before its children, and the children of a hidden scene
		/// are still visited.
		/// </summary>
		private void Draw(IScene scene)
		{
	 		if(scene.Visible) scene.Draw();
			foreach(IScene child in scene.Children)
			{
				Draw(child);
			}
		}
		private void Process(IScene scene)
		{
			// Disposed children are removed only after the loop, because removing them from
			// Children inside the foreach would break the enumeration.
			List<IScene> disposelist = new List<IScene>();
	 		if(scene.Enabled) scene.Process();
			foreach(IScene child in scene.Children)
			{
				Process(child);
				if(child.Disposed)
				{
					disposelist.Add(child);
				}
			}
			if(disposelist.Count == 0) return;
			foreach(IScene disposed in disposelist)
			{
				RemoveScene(disposed);
			}
		}
		public void Draw()
		{
			Draw(m_TopScene);
		}
		public void Process()
		{
			Process(m_TopScene);
		}

		public int Width, Height;
		public int RatioToPixelH(double h)
		{
			return (int)(Width * h / 100.0);
        }
        public int RatioToPixelV(double v)
        {
            return (int)(Height* v / 100.0);
        }

        /// <summary>
        /// Uses the shorter side. At 800x600, RatioToPixel(10) takes the height path and gives 60.
        /// </summary>
        public int RatioToPixel(double l)
        {
            if(Width > Height)
                return RatioToPixelV(l);
            else
                return RatioToPixelH(l);
        }
    }
}
