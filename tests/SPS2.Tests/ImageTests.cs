/*
 * Checks how icons, images and backgrounds from a Lua presentation are sized, placed and drawn.
 * Each test builds its one-colour bitmaps with Harness.Image, reads positions from the loaded
 * page's draw units, and reads colours from rendered frames.
 */
using Xunit;

namespace SPS2.Tests
{
    [Collection("SDL")]
    public class ImageTests
    {
        [Fact]
        public void IconJoinsACentredLineScaledAndAlignedVertically()
        {
            Harness.Image("i.bmp", 20, 20, 0x0000FF);
            Display d = Harness.Start("sps_deficon(\"i\", \"i.bmp\")\nsps_beginpage()\n"
                + "sps_beginline(\"CENTER\")\nsps_puttext(\"a\")\nsps_puticon(\"i\", \"CENTER\", 2)\nsps_endline()\n"
                + "sps_endpage()\n");
            DrawUnit a = d.presentation.Pages[0].drawunits[0], icon = d.presentation.Pages[0].drawunits[1];
            // The 20 by 20 file comes out 12 by 12 at scale 2. The text and icon are then centred
            // together, so the line starts at (800 - text width - 12) / 2 and the icon follows
            // right after the text.
            Assert.Equal(12, icon.Sprite.Width);
            Assert.Equal(12, icon.Sprite.Height);
            Assert.Equal((800 - a.Sprite.Width - 12) / 2, a.X);
            Assert.Equal(a.X + a.Sprite.Width, icon.X);
            // The icon sits half of (text height - 12) down, so its middle lines up with the
            // text's; for example, a 30-pixel-high "a" gives 9.
            Assert.Equal((a.Sprite.Height - 12) / 2, icon.Y);
        }

        [Fact]
        public void ImageOutsideALineSitsAtTheCursorAndMovesIt()
        {
            Harness.Image("w.bmp", 20, 10, 0x00FF00);
            Display d = Harness.Start("sps_beginpage()\nsps_movecursor(10, 20)\nsps_pause()\n"
                + "sps_putimage(\"w.bmp\", \"TOP\", 0, 5)\nsps_puttext(\"x\")\nsps_endpage()\n");
            DrawUnit image = d.presentation.Pages[0].drawunits[0], x = d.presentation.Pages[0].drawunits[1];
            // The 20 by 10 file comes out 60 by 30, three times its size.
            Assert.Equal(60, image.Sprite.Width);
            Assert.Equal(30, image.Sprite.Height);
            // The cursor at (10, 20) lands at 80, 120, which is 10% of 800 and 20% of 600.
            Assert.Equal(80, image.X);
            Assert.Equal(120, image.Y);
            Assert.Equal(1, image.pauselevel);
            // The next text starts at 80 + 60, so the image moved the cursor right by its width.
            Assert.Equal(140, x.X);
            d.Scene.pauselevel = 1;
            // The image came after sps_pause, so it shows only at pause level 1. At that level,
            // the point 110, 135 lies inside the image's 80–140 by 120–150 block.
            Assert.Equal(new byte[] { 0, 255, 0 }, Harness.Pixels(d, 110, 135));
        }

        [Fact]
        public void BackgroundIsSetForAPageOrAsTheDefaultAndDrawn()
        {
            Harness.Image("r.bmp", 20, 20, 0x0000FF);
            Display d = Harness.Start("sps_bg(\"r.bmp\", \"ZOOM\", 50)\n"
                + "sps_beginpage()\nsps_endpage()\n"
                + "sps_beginpage()\nsps_bg(\"r.bmp\", \"center\")\nsps_endpage()\n"
                + "sps_beginpage()\nsps_endpage()\n");
            // The sps_bg before any page becomes the default, the second page sets its own
            // background with alpha defaulting to 100, and the third page shares the default
            // object itself.
            Bg first = d.presentation.Pages[0].setting.bg, own = d.presentation.Pages[1].setting.bg;
            Assert.Equal(Bg.BGSTYLE.ZOOM, first.style);
            Assert.Equal(50, first.alpha);
            Assert.Equal(Bg.BGSTYLE.CENTER, own.style);
            Assert.Equal(100, own.alpha);
            Assert.Same(first, d.presentation.Pages[2].setting.bg);

            // Zoomed at alpha 50 over black, then centred and opaque.
            byte[] half = Harness.Pixels(d, 5, 5);
            // Red at alpha 50 over black gives about 255 × 50 / 100 ≈ 127, hence the range.
            Assert.InRange(half[0], 125, 131);
            Assert.Equal(0, half[1]);
            d.pageno = 1;
            // On the centred page, the 20 by 20 image covers the screen's middle but not the
            // corner, which stays black.
            Assert.Equal(new byte[] { 255, 0, 0 }, Harness.Pixels(d, 400, 300));
            Assert.Equal(new byte[] { 0, 0, 0 }, Harness.Pixels(d, 5, 5));
        }
    }
}
