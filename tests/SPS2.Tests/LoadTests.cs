/*
 * Checks what loading a presentation through Harness.Start does to the window caption and the fps
 * overlay, and how a Lua error in one page is handled.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tao.Sdl;
using Xunit;

namespace SPS2.Tests
{
    [Collection("SDL")]
    public class LoadTests
    {
        // Tao's own binding frees the string SDL keeps.
        [DllImport("libSDL-1.2.so.0")]
        static extern void SDL_WM_GetCaption(out IntPtr title, out IntPtr icon);

        /// <summary>
        /// Returns the title SDL holds at that moment, which is the one set by the last
        /// Harness.Start; the icon name is read but not used.
        /// </summary>
        static string Caption()
        {
            IntPtr title, icon;
            SDL_WM_GetCaption(out title, out icon);
            return Marshal.PtrToStringAnsi(title);
        }

        [Fact]
        public void CaptionCarriesThePresentationTitle()
        {
            Harness.Start("sps_title(\"Talk\")\n" + Harness.PAGE);
            Assert.Equal("SPS2 - Talk", Caption());
            Harness.Start(Harness.PAGE);
            // Without sps_title, the caption falls back to Untitled.
            Assert.Equal("SPS2 - Untitled", Caption());
        }

        [Fact]
        public void FpsOverlayOnlyWhenShown()
        {
            // The showfps flag passed to Harness.Start decides whether a Scene_Fps is among
            // TopScene's children.
            Assert.Contains(Harness.Start(Harness.PAGE).TopScene.Children, s => s is Scene_Fps);
            Assert.DoesNotContain(Harness.Start(Harness.PAGE, false).TopScene.Children, s => s is Scene_Fps);
        }

        [Fact]
        public void LuaErrorIsLoggedAndTheOtherPagesStillShow()
        {
            List<string> errors = new List<string>();
            // The middle page has a Lua syntax error ("y" +), and the listener keeps only
            // Error-level messages.
            Display d = Harness.Start(Harness.PAGE + "sps_beginpage()\nsps_puttext(\"y\" +)\nsps_endpage()\n" + Harness.PAGE,
                true, (level, message) => { if (level == Log.Level.Error) errors.Add(message); });
            Assert.Single(errors);
            Assert.StartsWith("Lua::Error::", errors[0]);
            // Despite the error, all three pages exist and the last one still has its single unit.
            Assert.Equal(3, d.presentation.Pages.Count);
            Assert.Single(d.presentation.Pages[2].drawunits);

            // The broken page named no transition, so it shows at once.
            Harness.Key(d, Sdl.SDLK_RIGHT);
            Assert.Equal(1, d.pageno);
            Assert.DoesNotContain(d.Zorder, s => s is Scene_Transition);
            Harness.Key(d, Sdl.SDLK_RIGHT);
            Assert.Equal(2, d.pageno);
        }
    }
}
