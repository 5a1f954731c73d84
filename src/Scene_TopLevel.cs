/*
 * Draws the current Scene and maps keys to navigation: Space or Right steps forward, Backspace or
 * Left steps back, and P opens the page selector. Handled keys return true, so Display stops
 * offering the event to other scenes.
 */
using Tao.Sdl;
using SdlDotNet.Graphics;

namespace SPS2
{
	public class Scene_TopLevel : SceneBase
	{
		public Scene_TopLevel(Display d)
			: base(d)
		{
		}
		public override void Draw()
		{
			if(Display.Scene == null) return;
			Display.Scene.Draw(Display);
		}
		public override bool ProcessEvent(Sdl.SDL_Event e)
		{
			if(e.type == Sdl.SDL_KEYDOWN)
			{
				return KeyDown(e.key);
			}
			return false;
		}
		private bool KeyDown(Sdl.SDL_KeyboardEvent e)
		{
			switch(e.keysym.sym)
			{
			case Sdl.SDLK_SPACE:
			case Sdl.SDLK_RIGHT:
				Next();
				return true;
			case Sdl.SDLK_BACKSPACE:
			case Sdl.SDLK_LEFT:
				Prev();
				return true;
			case Sdl.SDLK_p:
				PageSelector();
				return true;
			}
			return false;
		}
		private void Prev()
		{
			// Steps back one pause point first. At pause 0 it goes to the previous page, wrapping
			// from 0 to pageno_max, and that page starts at pause 0 because the pageno setter
			// resets it.
			if(Display.Scene.pauselevel == 0)
			{
				if(Display.pageno == 0)
				{
					Display.pageno = Display.presentation.pageno_max;
				}
				else
				{
					Display.pageno --;
				}
			}
			else
			{
				Display.Scene.pauselevel --;
			}
		}
		private void Next()
		{
			if(Display.Scene.pauselevel == Display.Scene.page.pauselevel_max)
			{
				Flip.Flip_Parameter param = new Flip.Flip_Parameter();
				// The old scene is copied before pageno changes, because the setter rewrites page
				// and pauselevel on the same Display.Scene that becomes Scene_after.
				param.Scene_before = new Scene(Display.Scene);
				if(Display.pageno == Display.presentation.pageno_max)
				{
					Display.pageno = 0;
				}
				else
				{
					Display.pageno ++;
				}
				param.Scene_after = Display.Scene;
				// A page with no known driver (or whose script failed before naming one) shows at
				// once.
				Flip flip = Flip.CreateInstance(Display.Scene.page.setting.flip_driver, Display, param);
				if(flip == null) return;
				// Hidden while the transition scene draws, and shown again by Flip_Disposed when
				// that scene is disposed.
				Visible = false;
				Scene_Transition stx = new Scene_Transition(Display, flip);
				stx.DisposedEvent	+= new SceneEvent(Flip_Disposed);

				Display.AddScene(stx);
				stx.Focus();
			}
			else
			{
				Display.Scene.pauselevel ++;
			}
		}
		private void PageSelector()
		{
			Visible = false;
			Scene_PageSelector sps = new Scene_PageSelector(Display);
			sps.DisposedEvent += new SceneEvent(Flip_Disposed);
			Display.AddScene(sps);
			sps.Focus();
		}
		private void Flip_Disposed(IScene flip)
		{
			Visible = true;
		}
	}
}
