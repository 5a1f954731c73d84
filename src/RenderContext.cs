/*
 * Turns script calls into pages of positioned draw units for a presentation. The constructor sets
 * default page settings, reads the system config and then the given path into a new Presentation,
 * and with parse set has it parse every page through this object. A page is built by BeginPage,
 * then optional BeginLine/put/EndLine groups, then EndPage. Settings changed outside a page alter
 * the defaults that BeginPage copies; inside a page they alter only page_current. Sizes arrive as
 * percentages of the display and become pixels through Display's ratio helpers. cursor holds the
 * pixel top-left for the next unit.
 */
using Tao.Lua;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System;

namespace SPS2
{
    public class RenderContext
    {
        Presentation            presentation;
        public IntPtr           lua;
        public int              pauselevel;
        public int              lineno;
        public int              pageno;
        public Page             page_current;
        /// <summary>
        /// Units gathered between BeginLine and EndLine. They get positions only when EndLine wraps
        /// and aligns them.
        /// </summary>
        private List<DrawUnit>	line;
        private bool		    in_linerender;
        private bool		    in_pagerender;
        private Point		    cursor;
        private Page.Setting    setting;
        private Dictionary<string, Surface> icons;
        private string    path;

        private SPS2 m_Sps;
        public SPS2 SPS
        {
            get
            {
                return m_Sps;
            }
        }
        public Presentation Presentation
        {
            get
            {
                return presentation;
            }
        }

        public RenderContext(SPS2 sps, IntPtr L, string path, bool parse)
        {
            this.m_Sps          = sps;
            this.lua            = L;
            this.pauselevel     = 0;
            this.lineno	        = 0;
            this.line	        = null;
            this.in_pagerender  = false;
            this.in_linerender  = false;
            this.icons	        = new Dictionary<string, Surface>();
            this.setting        = new Page.Setting();
            this.cursor.X	    = 0;
            this.cursor.Y	    = 0;
            // Defaults that BeginPage copies into each page. Calls made outside a page overwrite
            // them.
            setting.bg.style    = Bg.BGSTYLE.TILE;
            setting.bg.sprite   = null;
            setting.bg.alpha    = 100.0;
            setting.halign      = SPS2.HORIZONTAL_ALIGN.LEFT;
            setting.hmargin     = 0;
            setting.backcolor   = Color.Black;
            setting.forecolor   = Color.White;
            this.path           = path;
            this.presentation   = new Presentation();
            presentation.ReadFile(this, SPS2.SYSTEM_CONFIG_PATH);
            presentation.ReadFile(this, path);
            if(parse)
            {
                presentation.ParseAll(this);
            }
        }
        private Display Display
        {
            get
            {
                return m_Sps.Display;
            }
        }
        /// <summary>
        /// Outside a line, the unit is placed at the cursor at once and the cursor moves right by
        /// its width, with no wrapping. Inside a line, it waits in the buffer for EndLine.
        /// </summary>
        private void Add_DrawUnit(DrawUnit u)
        {
            if(!in_linerender)
            {
                page_current.Add(u);
                u.X	    = cursor.X;
                u.Y	    = cursor.Y;
                u.lineno    = lineno;
                cursor.X   += u.Sprite.Width;
            }
            else
            {
                line.Add(u);
            }
        }

        /// <summary>
        /// Only counts pause points; timer is not used. EndPage stores the count as the page's
        /// pauselevel_max.
        /// </summary>
        public void Pause(double timer)
        {
            pauselevel ++;
        }
        /// <summary>
        /// Absolute: x and y are percentages of display width and height. On 800x600, 50, 25 puts
        /// the cursor at 400, 150. MoveTo adds such amounts instead.
        /// </summary>
        public void MoveCursor(double x, double y)
        {
            cursor.X    = Display.RatioToPixelH(x);
            cursor.Y    = Display.RatioToPixelV(y);
        }

        /// <summary>
        /// One draw unit per character, colored with the page's forecolor as it stands at this
        /// call.
        /// </summary>
        public void PutText(string text, string fontindex, SPS2.VERTICAL_ALIGN align)
        {
            SdlDotNet.Graphics.Font font = m_Sps.Fonts[fontindex];
            foreach(char c in text)
            {
                DrawUnit u   = new DrawUnit(this, font, page_current.setting.forecolor, c);
                u.valign    = align;
                Add_DrawUnit(u);
            }
        }

        public void SetTitle(string title)
        {
            presentation.title  = title;
        }
        /// <summary>
        /// page_current must already refer to the new page; only its setting and title are filled
        /// here. Cursor, pause count and row counter restart at 0.
        /// </summary>
        public void BeginPage(string title)
        {
            cursor.X	= 0;
            cursor.Y	= 0;
            pauselevel      = 0;
            lineno	        = 0;
            in_pagerender	= true;
            in_linerender	= false;
            page_current.setting    = new Page.Setting(setting);
            page_current.title	= title;
        }
        private void LogWrite(Log.Level l, string msg)
        {
            m_Sps.Log.Write(l, msg);
        }
        public void DefFont(string name, string path)
        {
            m_Sps.FontPath[name]   = path;
            LogWrite(Log.Level.Info, "fontpath(" + name + ") = " + path);
        }
        public void DefFontIndex(string id, string name, double point, int antialias, int idx)
        {
            // point is a percentage of the shorter display side, so font size follows the
            // resolution. name must have been given a path by an earlier DefFont.
            int pt          = Display.RatioToPixel(point);
            string path     = m_Sps.FontPath[name];
            SdlDotNet.Graphics.Font f = new SdlDotNet.Graphics.Font(path, pt, idx);
            m_Sps.Fonts[id] = f;
        }
        public void DefIcon(string id, string path)
        {
            icons[id]   = new Surface(path);
        }
        /// <summary>
        /// Inside a page this changes only page_current; otherwise it changes the defaults for
        /// pages begun later. BackColor, HMargin, Flip_Function and SetBg follow the same rule.
        /// </summary>
        public void ForeColor(string color)
        {
            Color c = Color_Parse(color);
            if(in_pagerender)
            {
                page_current.setting.forecolor  = c;
            }
            else
            {
                setting.forecolor   = c;
            }
        }
        public void BackColor(string color)
        {
            Color c = Color_Parse(color);
            if(in_pagerender)
            {
                page_current.setting.backcolor    = c;
            }
            else
            {
                setting.backcolor   = c;
            }
        }

        /// <summary>
        /// Height is thick percent of display height, and width is Display.Width minus cursor.X,
        /// but the bar is placed at x hmargin. It goes straight onto the page, bypassing any line
        /// buffer, and the cursor drops below it to the margin.
        /// </summary>
        public void PutHBar(double thick)
        {
            int p = Display.RatioToPixelV(thick);
            Surface s = new Surface(Display.Width - cursor.X, p);
            s.Fill(page_current.setting.forecolor);
            DrawUnit du = new DrawUnit(this, DrawUnit.DRAWUNIT_TYPE.PRIMITIVE, s);
            du.X = page_current.setting.hmargin;
            du.Y = cursor.Y;
            page_current.Add(du);
            cursor.X = page_current.setting.hmargin;
            cursor.Y += p;
        }

        public void MoveTo(double x, double y)
        {
            cursor.X    += Display.RatioToPixelH(x);
            cursor.Y    += Display.RatioToPixelV(y);
        }
        /// <summary>
        /// halign is kept on the page setting, where Render reads it.
        /// </summary>
        public void BeginLine(SPS2.HORIZONTAL_ALIGN halign)
        {
            in_linerender   = true;
            page_current.setting.halign  = halign;
            cursor.X        = page_current.setting.hmargin;
            line            = new List<DrawUnit>();
        }
        public void EndLine()
        {
            int w = cursor.X;
            int max_w = Display.Width; 
            int max_h = 0;
            List<DrawUnit> buf = new List<DrawUnit>();
            // Greedy wrap: a unit that would reach the display width starts a new row. With width
            // 800, hmargin 40 and units 100 wide, w goes 40, 140 … 740. The eighth unit (740 + 100
            // >= 800) wraps, so rows hold seven units.
            foreach(DrawUnit du in line)
            {
                if(w + du.Sprite.Width >= max_w)
                {
                    Render(buf, max_h);
                    buf = new List<DrawUnit>();
                    w   = page_current.setting.hmargin;
                    cursor.X    = page_current.setting.hmargin;
                    cursor.Y   += max_h;
                    lineno ++;
                    max_h       = 0;
                }
                buf.Add(du);
                w       += du.Sprite.Width;
                if(max_h < du.Sprite.Height)
                    max_h   = du.Sprite.Height;
                du.lineno    = lineno;
            }
            // The last row is rendered even when empty. The cursor then moves to the next row and
            // lineno advances, so an empty line still uses a row number.
            Render(buf, max_h);
            cursor.X    = page_current.setting.hmargin;
            cursor.Y   += max_h;
            lineno ++;
            in_linerender   = false;
        }
        public void HMargin(double margin)
        {
            // Percent of display width. It takes effect at the next BeginLine or wrapped row,
            // since those read hmargin.
            int m = Display.RatioToPixelH(margin);
            if(in_pagerender)
            {
                page_current.setting.hmargin    = m;
            }
            else
            {
                setting.hmargin = m;
            }
        }
        public void EndPage()
        {
            page_current.pauselevel_max = pauselevel;
            in_pagerender	= false;
        }

        public void FontStyle(string idx, string style)
        {
	        SdlDotNet.Graphics.Font font = m_Sps.Fonts[idx];
	        font.Style      = TTF_Style_Parse(style);
        }
        public void Flip_Function(string name)
        {
            // The stored name is later passed to Flip.CreateInstance. A name not registered there
            // makes page changes happen without a transition.
            if(in_pagerender)
            {
                page_current.setting.flip_driver    = name;
            }
            else
            {
                setting.flip_driver = name;
            }
        }

        private static Styles TTF_Style_Parse(string style)
        {
            // Any b, i or u in the lowercased text adds Bold, Italic or Underline. For example,
            // "BI" gives Bold | Italic.
            string s            = style.ToLower();
            Styles flg = Styles.Normal;
            if(s.Contains("b"))
            {
                flg |= Styles.Bold;
            }
            if(s.Contains("i"))
            {
                flg |= Styles.Italic;
            }
            if(s.Contains("u"))
            {
                flg |= Styles.Underline;
            }
            return flg;
        }

        private static Color Color_Parse(string color)
        {
            // A known color name wins. Otherwise the first three hex pairs in the text are used,
            // so "#FF8000" gives 255, 128, 0 at full alpha.
            Color c = System.Drawing.Color.FromName(color);
            if(c.IsKnownColor)	return c;

            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("([0-9a-f][0-9a-f])([0-9a-f][0-9a-f])([0-9a-f][0-9a-f])");
            System.Text.RegularExpressions.Match m = r.Match(color.ToLower());
            if(m.Length >= 1)
            {
                c = System.Drawing.Color.FromArgb(
                                255,
                                System.Convert.ToInt32(m.Groups[1].Value, 16),
                                System.Convert.ToInt32(m.Groups[2].Value, 16),
                                System.Convert.ToInt32(m.Groups[3].Value, 16)
                            );
            }
            return c;
        }
        private int GetTopLeftY(SPS2.VERTICAL_ALIGN valign, int h, int maxheight)
        {
            // Offset within the row height: a unit 20 high in a row 40 high gets 0, 10 or 20 for
            // TOP, CENTER and BOTTOM.
            switch(valign)
            {
            case SPS2.VERTICAL_ALIGN.TOP:
                return 0;
            case SPS2.VERTICAL_ALIGN.CENTER:
                return (maxheight - h) / 2;
            case SPS2.VERTICAL_ALIGN.BOTTOM:
                return maxheight - h;
            }
            System.Diagnostics.Debug.Assert(false, "Unknown Vertical Align");
            return 0;
        }
        private int GetTopLeftX(SPS2.HORIZONTAL_ALIGN halign, int w, int maxwidth)
        {
            switch(halign)
            {
            case SPS2.HORIZONTAL_ALIGN.LEFT:
                return 0;
            case SPS2.HORIZONTAL_ALIGN.CENTER:
                return (maxwidth - w) / 2;
            case SPS2.HORIZONTAL_ALIGN.RIGHT:
                return maxwidth - w;
            }
            System.Diagnostics.Debug.Assert(false, "Unknown Horizontal Align");
            return 0;
        }

        /// <summary>
        /// Places one wrapped row. Vertical offsets come from the row height, then the row's total
        /// width is aligned in the space from cursor.X to the right edge. With width 800, cursor.X
        /// 40 and w 300, CENTER starts at 40 + 230 = 270 and RIGHT at 500, so a RIGHT row ends at
        /// 800.
        /// </summary>
        private void Render(List<DrawUnit> line, int maxh)
        {
            int maxw    = Display.Width;
            int w	        = 0;
            int x	        = this.cursor.X;
            foreach(DrawUnit du in line)
            { 
                du.Y = cursor.Y + GetTopLeftY(du.valign, du.Sprite.Height, maxh);
                w   += du.Sprite.Width;
            }

            x   += GetTopLeftX(page_current.setting.halign, w, maxw - cursor.X);

            foreach(DrawUnit du in line)
            { 
                du.X = x;
                x   += du.Sprite.Width;
                page_current.Add(du);
            }
        }

        internal void PutIcon(string id, SPS2.VERTICAL_ALIGN valign, double w, double h)
        {
            int w_pix = Display.RatioToPixel(w);
            int h_pix = Display.RatioToPixel(h);
            // id must have been defined by DefIcon. w and h are percentages of the shorter display
            // side.
            PutSurface(icons[id], valign, w_pix, h_pix);
        }

        internal void PutImage(string path, SPS2.VERTICAL_ALIGN valign, double w, double h)
        {
            int w_pix = Display.RatioToPixel(w);
            int h_pix = Display.RatioToPixel(h);
            PutSurface(new Surface(path), valign, w_pix, h_pix);
        }

        /// <summary>
        /// Places an image as one draw unit, scaled to w_pix x h_pix. With both 0 it keeps its own
        /// size; with one 0 that side follows the other side's scale.
        /// </summary>
        private void PutSurface(Surface s, SPS2.VERTICAL_ALIGN valign, int w_pix, int h_pix)
        {
            if(w_pix != 0 || h_pix != 0)
            {
                // A 200x100 image with w_pix 100 and h_pix 0 gets zx 0.5 and zy 0; zy then takes
                // zx, giving 100x50.
                double zx   = (double)w_pix / s.Width;
                double zy   = (double)h_pix / s.Height;
                if(w_pix == 0)  zx = zy;
                if(h_pix == 0)  zy = zx;
                s   = s.CreateScaledSurface(zx, zy);
            }
            DrawUnit u  = new DrawUnit(this, DrawUnit.DRAWUNIT_TYPE.PRIMITIVE, s);
            u.valign    = valign;
            Add_DrawUnit(u);
        }

        internal void SetBg(string p, Bg.BGSTYLE bgstyle, double alpha)
        {
            // A new Bg each time, since a page's setting shares bg with the defaults it copied.
            Bg bg       = new Bg();
            bg.sprite   = new Sprite(new Surface(p));
            bg.style    = bgstyle;
            bg.alpha    = alpha;
            if(in_pagerender)
            {
                page_current.setting.bg = bg;
            }
            else
            {
                setting.bg  = bg;
            }
        }
    }
}
