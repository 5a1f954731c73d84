/*
 * Drives page turns, the page selector, the fps and mouse-trail overlays, and the main loop's exit
 * handling with made-up SDL events. It checks scene order in Zorder, page numbers and screen
 * pixels. Harness.Key hands on one event and runs one Process, and Harness.Pixels draws a frame
 * before reading.
 */
using System;
using System.Linq;
using System.Threading;
using Tao.Sdl;
using Xunit;

namespace SPS2.Tests
{
    [Collection("SDL")]
    public class SceneTests
    {
        /// <summary>
        /// The names in mixed case pair by index with TYPES, and Pages gives page i the driver at
        /// index i.
        /// </summary>
        static readonly string[] DRIVERS = { "palette", "RANDOM", "Checkin", "troopers", "Fade", "crossFADER", "Rotate", "typoh" };
        static readonly Type[] TYPES = { typeof(Flip_Palette), typeof(Flip_Random), typeof(Flip_Checkin), typeof(Flip_Troopers),
            typeof(Flip_Fade), typeof(Flip_CrossFader), typeof(Flip_Rotate), typeof(Fade_TypoH) };

        static string Pages(params string[] drivers)
        {
            // Each argument becomes one page that names its flip driver and centres the text "page
            // i".
            return string.Concat(drivers.Select((f, i) => "sps_beginpage()\nsps_flip_function(\"" + f + "\")\n"
                + "sps_beginline(\"CENTER\")\nsps_puttext(\"page " + i + "\")\nsps_endline()\nsps_endpage()\n"));
        }

        [Fact]
        public void DriverNamesInAnyCaseCreateTheirFlipAndUnknownGivesNull()
        {
            Display d = Harness.Start(Pages("Fade"));
            Flip.Flip_Parameter p = new Flip.Flip_Parameter();
            // Both sides of the parameter are the current scene; only the type of the created flip
            // is checked.
            p.Scene_before = p.Scene_after = d.Scene;
            for (int i = 0; i < DRIVERS.Length; i++)
            {
                Assert.IsType(TYPES[i], Flip.CreateInstance(DRIVERS[i], d, p));
            }
            // A misspelt name gives null rather than a flip.
            Assert.Null(Flip.CreateInstance("Fdae", d, p));
        }

        [Fact]
        public void EveryDriverPlaysAPageTurnThatAKeyEnds()
        {
            Display d = Harness.Start(Pages(DRIVERS));
            // With eight pages, each space starts a turn to the next page, and the last turn wraps
            // to page 0, since 8 % 8 is 0.
            for (int i = 1; i <= DRIVERS.Length; i++)
            {
                Harness.Key(d, Sdl.SDLK_SPACE);
                // While the turn plays, the transition scene is at the front of Zorder and the
                // page's top scene is hidden.
                Assert.IsType<Scene_Transition>(d.Zorder[0]);
                Assert.False(d.TopScene.Visible);
                // Sleeping and then drawing one frame lets each driver run partway before the a
                // key ends the turn.
                Thread.Sleep(300);
                Harness.Pixels(d, 0, 0);
                Harness.Key(d, Sdl.SDLK_a);
                Assert.DoesNotContain(d.Zorder, s => s is Scene_Transition);
                Assert.True(d.TopScene.Visible);
                Assert.Equal(i % DRIVERS.Length, d.pageno);
            }
        }

        [Fact]
        public void SelectorKeysMoveBothWaysWithWrapAndJumpToTheChosenPage()
        {
            // The p key opens the selector from page 0 of three. Left wraps to 2, left goes to 1,
            // right goes back to 2, and return jumps there.
            Display d = Harness.Start(Pages("Fade", "Fade", "Fade"));
            Harness.Key(d, Sdl.SDLK_p);
            Assert.IsType<Scene_PageSelector>(d.Zorder[0]);
            // Each move plays an animation in front, which the next key ends.
            foreach (int key in new[] { Sdl.SDLK_LEFT, Sdl.SDLK_LEFT, Sdl.SDLK_RIGHT, Sdl.SDLK_RETURN })
            {
                Harness.Key(d, key);
                Harness.Key(d, Sdl.SDLK_a);
            }
            d.Process();
            Assert.Equal(2, d.pageno);
            Assert.DoesNotContain(d.Zorder, s => s is Scene_PageSelector);
            Assert.True(d.TopScene.Visible);
        }

        [Fact]
        public void FpsAndMouseTrailPutTheirColoursOnTheScreenAndTheTrailFades()
        {
            Display d = Harness.Start(Pages("Fade"));
            Sdl.SDL_Event e = new Sdl.SDL_Event();
            // Two motion events with the left button held at y 500, from x 100 to x 300, lay a
            // trail across the point 200, 500.
            e.type = (byte)Sdl.SDL_MOUSEMOTION;
            e.motion.state = (byte)Sdl.SDL_BUTTON_LMASK;
            e.motion.y = 500;
            foreach (short x in new short[] { 100, 300 })
            {
                e.motion.x = x;
                d.ProcessEvent(e);
            }
            // Ten frames over about a second give the overlays time to draw.
            for (int i = 0; i < 10; i++)
            {
                d.Process();
                Harness.Pixels(d, 0, 0);
                Thread.Sleep(100);
            }

            // The top-right 100 by 20 block must hold at least one yellowish pixel (red and green
            // above 200, blue below 80) from the fps overlay.
            byte[] fps = Harness.Pixels(d, 700, 0, 100, 20);
            Assert.Contains(Enumerable.Range(0, fps.Length / 3),
                i => fps[3 * i] > 200 && fps[3 * i + 1] > 200 && fps[3 * i + 2] < 80);
            Assert.Equal(new byte[] { 0, 255, 0 }, Harness.Pixels(d, 200, 500));

            // After a further 2.2 seconds, the trail has faded and the same point is black.
            Thread.Sleep(2200);
            d.Process();
            Assert.Equal(new byte[] { 0, 0, 0 }, Harness.Pixels(d, 200, 500));
        }

        [Fact]
        public void EscapeAndClosingEndTheLoopAndF1KeepsThePage()
        {
            // There are three runs: Escape, a window close, and F1 followed by a close; each pair
            // is an event type and a key.
            foreach (int[] events in new[] { new[] { Sdl.SDL_KEYDOWN, Sdl.SDLK_ESCAPE }, new[] { Sdl.SDL_QUIT, 0 },
                new[] { Sdl.SDL_KEYDOWN, Sdl.SDLK_F1, Sdl.SDL_QUIT, 0 } })
            {
                Display d = Harness.Start("sps_beginpage()\nsps_backcolor(\"ff0000\")\nsps_endpage()\n");
                SdlDotNet.Graphics.Surface screen = d.screen;
                for (int i = 0; i < events.Length; i += 2)
                {
                    Sdl.SDL_Event e = new Sdl.SDL_Event();
                    e.type = (byte)events[i];
                    e.key.keysym.sym = events[i + 1];
                    Sdl.SDL_PushEvent(out e);
                }
                // MainLoop returns once the queued events end it.
                d.SPS.MainLoop();
                // d.screen is a new surface only in the F1 run, and the red page is still drawn
                // after each run.
                Assert.Equal(events[1] == Sdl.SDLK_F1, screen != d.screen);
                Assert.Equal(new byte[] { 255, 0, 0 }, Harness.Pixels(d, 400, 300));
            }
        }
    }
}
