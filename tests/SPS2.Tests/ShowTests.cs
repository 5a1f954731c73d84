/*
 * Loads presentations through Harness.Start and checks the page model they build: pages, the fonts
 * registered, draw-unit positions, pause levels and wrapping within margins. It also checks that
 * keys step through pauses and pages in both directions with wrap-around.
 */
using System.Linq;
using Tao.Sdl;
using Xunit;

namespace SPS2.Tests
{
    [Collection("SDL")]
    public class ShowTests
    {
        [Fact]
        public void PresentationLoadsIntoPagesUnitsAndPauseLevels()
        {
            // inc.lua holds one page, which the sps_include at the end adds as the third page.
            System.IO.File.WriteAllText(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "inc.lua"), Harness.PAGE);
            Display d = Harness.Start(
                "sps_beginpage(\"one\")\nsps_movecursor(0, 10)\n"
                + "sps_beginline(\"CENTER\")\nsps_puttext(\"ab\")\nsps_endline()\n"
                + "sps_pause()\nsps_puttext(\"c\")\nsps_endpage()\n" + Harness.PAGE + "sps_include(\"inc.lua\")\n");
            Assert.Equal(3, d.presentation.Pages.Count);
            Assert.True(d.SPS.Fonts.ContainsKey("0") && d.SPS.Fonts.ContainsKey("4"));

            Page p = d.presentation.Pages[0];
            DrawUnit a = p.drawunits[0], b = p.drawunits[1], c = p.drawunits[2];
            Assert.Equal("one", p.title);
            Assert.Equal(3, p.drawunits.Count);
            // The text "ab" yields two units, a and b, centred together. a starts at (800 - both
            // widths) / 2 and b starts right after a.
            Assert.Equal((800 - a.Sprite.Width - b.Sprite.Width) / 2, a.X);
            Assert.Equal(a.X + a.Sprite.Width, b.X);
            // The call movecursor(0, 10) puts the line at y 60, which is 10% of the 600-pixel
            // height.
            Assert.Equal(60, a.Y);
            Assert.Equal(0, c.X);
            // After the line, the cursor returns to x 0 one text height lower, where c lands at
            // pause level 1.
            Assert.Equal(60 + a.Sprite.Height, c.Y);
            Assert.Equal(new[] { 0, 0, 1 }, p.drawunits.Select(u => u.pauselevel));
            Assert.Equal(1, p.pauselevel_max);
        }

        [Fact]
        public void WrappedRowsStartAtTheMarginAndStayOnTheScreen()
        {
            Display d = Harness.Start("sps_beginpage()\nsps_hmargin(10)\nsps_beginline(\"LEFT\")\nsps_puttext(\""
                + new string('m', 80) + "\")\nsps_endline()\nsps_endpage()\n");
            var rows = d.presentation.Pages[0].drawunits.GroupBy(u => u.lineno).ToList();
            Assert.True(rows.Count > 2);
            Assert.All(rows, r => Assert.Equal(80, r.First().X));
            Assert.All(rows, r => Assert.True(r.Last().X + r.Last().Sprite.Width < 800));

            // A margin set outside a page is the default of the pages after it.
            d = Harness.Start("sps_hmargin(10)\nsps_beginpage()\nsps_beginline(\"LEFT\")\nsps_puttext(\"x\")\nsps_endline()\nsps_endpage()\n");
            Assert.Equal(80, d.presentation.Pages[0].drawunits[0].X);
        }

        [Fact]
        public void KeysStepPausesAndPagesBothWaysAndWrap()
        {
            Display d = Harness.Start(
                "sps_beginpage()\nsps_puttext(\"a\")\nsps_pause()\nsps_puttext(\"b\")\nsps_endpage()\n"
                + Harness.PAGE + Harness.PAGE);
            // Page 0 has a pause, so space first raises its pause level to 1 and stays on the
            // page.
            Harness.Key(d, Sdl.SDLK_SPACE);
            Assert.Equal(0, d.pageno);
            Assert.Equal(1, d.Scene.pauselevel);

            // Right starts a transition to page 1, which the a key then ends.
            Harness.Key(d, Sdl.SDLK_RIGHT);
            Assert.Equal(1, d.pageno);
            Assert.IsType<Scene_Transition>(d.Zorder[0]);
            Harness.Key(d, Sdl.SDLK_a);
            Assert.DoesNotContain(d.Zorder, s => s is Scene_Transition);

            Harness.Key(d, Sdl.SDLK_BACKSPACE);
            Assert.Equal(0, d.pageno);
            // Backspace goes back to page 0, and left from page 0 wraps to the last page.
            Harness.Key(d, Sdl.SDLK_LEFT);
            Assert.Equal(2, d.pageno);

            // Space on the last page, which has no pause, turns to page 0, whose pause level
            // starts again at 0.
            Harness.Key(d, Sdl.SDLK_SPACE);
            Harness.Key(d, Sdl.SDLK_a);
            Assert.Equal(0, d.pageno);
            Assert.Equal(0, d.Scene.pauselevel);
        }
    }
}
