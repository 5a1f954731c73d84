/*
 * Shows a page chooser: the current page in the middle at 0.6 scale, with the previous and next
 * pages small to the lower left and lower right. The selector stays hidden while each Transition
 * scene plays, and Flip_Finished shows it again when that scene is disposed. Left and right arrows
 * animate a move and change the chosen page number. Space, P or Return store the choice in
 * Display.pageno and play a closing animation, whose disposal disposes the selector. Each
 * animation ends at the positions and sizes that Draw uses.
 */
using Tao.Sdl;
using Tao.OpenGl;

namespace SPS2
{
    //
    // ページを左右に切り替えるポップアップが表示されます
    //
    public class Scene_PageSelector : SceneBase
    {

        /// <summary>
        /// Page number in the middle; it starts at Display.pageno and is written back only on
        /// completion.
        /// </summary>
        int m_Pageno;

        /// <summary>
        /// Over the transition, alpha goes from 0 to 0.6, rotation from 160 to 0 degrees and offset
        /// from Height/2 to 0. On 800x600, direction 1 starts at (500, -150) and ends at (200,
        /// 150), the side slot used by Draw; direction -1 goes from (-500, 450) to (-200, 150).
        /// </summary>
        private static void PageIn(Transition t, Page p, int direction)
        {
            float alpha = t.ScaleFactor(0f, 0.6f);
            float angle = t.ScaleFactor(160, 0);
            float offset = t.ScaleFactor(t.Display.Height / 2, 0);

            Gl.glPushMatrix();
            Gl.glTranslatef(direction * t.Display.Width / 4f + offset * direction, t.Display.Height / 4f - offset * direction, 0);
            Gl.glScalef(0.4f, 0.4f, 1);
            Gl.glRotatef(angle, 0, 0, 1);
            Gl.glColor4f(1f, 1f, 1f, alpha);
            p.Draw(t.Display, 0);
            Gl.glPopMatrix();
        }

        /// <summary>
        /// Reverse of PageIn: the page starts in its side slot at alpha 0.6 and leaves rotating,
        /// fading to 0.
        /// </summary>
        private static void PageOut(Transition t, Page p, int direction)
        {
            float alpha = t.ScaleFactor(0.6f, 0f);
            float angle = t.ScaleFactor(0, 160);
            float offset = t.ScaleFactor(0, t.Display.Height / 2);

            Gl.glPushMatrix();
            Gl.glTranslatef(direction * t.Display.Width / 4f + offset * direction, t.Display.Height / 4f - offset * direction, 0);
            Gl.glScalef(0.4f, 0.4f, 1);
            Gl.glRotatef(angle, 0, 0, 1);
            Gl.glColor4f(1f, 1f, 1f, alpha);
            p.Draw(t.Display, 0);
            Gl.glPopMatrix();
        }

        public Scene_PageSelector(Display d) : base(d)
        {
            m_Pageno = d.pageno;
            this.Visible = false;
            Scene_Transition sc = new Scene_Transition(d, new Flip_Initial(d, m_Pageno));
            sc.DisposedEvent += Flip_Finished;
            this.Display.AddScene(sc);
            sc.Focus();
        }

        void Flip_Finished(IScene scene)
        {
            this.Visible = true;
        }
        void Terminal_Finished(IScene scene)
        {
            Dispose();
        }

        /// <summary>
        /// Every key-down is consumed, including keys not listed.
        /// </summary>
        public override bool ProcessEvent(Tao.Sdl.Sdl.SDL_Event e)
        {
            if (e.type == Sdl.SDL_KEYDOWN)
            {
                switch (e.key.keysym.sym)
                {
                    case Sdl.SDLK_SPACE:
                    case Sdl.SDLK_p:
                    case Sdl.SDLK_RETURN:
                        Select_Complete();
                        break;
                    case Sdl.SDLK_RIGHT:
                        // The animation is created before m_Pageno moves, so it starts from the
                        // old centre. Right uses direction -1 and brings the next page in from the
                        // right; left uses 1 and brings in the previous page.
                        Select_Page(-1);
                        m_Pageno = this.Display.presentation.NextPageNo(m_Pageno);
                        break;
                    case Sdl.SDLK_LEFT:
                        Select_Page(1);
                        m_Pageno = this.Display.presentation.PrevPageNo(m_Pageno);
                        break;
                }
                return true;
            }
            return false;
        }

        void Select_Page(int direction)
        {
            this.Visible = false;
            Scene_Transition sc = new Scene_Transition(this.Display,
                            new Flip_Selecting(this.Display, m_Pageno, direction));
            sc.DisposedEvent += Flip_Finished;
            this.Display.AddScene(sc);
            sc.Focus();
        }

        void Select_Complete()
        {
            // The choice is stored before the closing animation, which ends with the chosen page
            // at full size.
            this.Display.pageno = m_Pageno;
            this.Visible = false;

            Scene_Transition sc = new Scene_Transition(this.Display,
                            new Flip_Terminal(this.Display, m_Pageno));
            sc.DisposedEvent += Terminal_Finished;
            this.Display.AddScene(sc);
            sc.Focus();
        }

        /// <summary>
        /// 左右のページを表示する。
        /// </summary>
        public override void Draw()
        {
            Gl.glColor4f(1f, 1f, 1f, 0.6f);
            Gl.glPushMatrix();
            Gl.glTranslatef(-Display.Width / 4f, Display.Height / 4f, 0);
            Gl.glScalef(0.4f, 0.4f, 1);
            // Side pages are drawn at 0.4 scale and 0.6 alpha, a quarter screen left or right of
            // centre and a quarter down, e.g. (-200, 150) on 800x600.
            Display.presentation.PrevPage(m_Pageno).Draw(this.Display, 0);
            Gl.glPopMatrix();

            Gl.glPushMatrix();
            Gl.glTranslatef(Display.Width / 4f, Display.Height / 4f, 0);
            Gl.glScalef(0.4f, 0.4f, 1);
            Display.presentation.NextPage(m_Pageno).Draw(this.Display, 0);
            Gl.glPopMatrix();

            Gl.glColor4f(1f, 1f, 1f, 1f);
            Gl.glScalef(0.6f, 0.6f, 1);
            Display.presentation.Pages[m_Pageno].Draw(this.Display, 0);
        }

        /// <summary>
        /// ページセレクタ起動ルーチン。
        /// </summary>
        private class Flip_Initial : Transition
        {
            int m_Pageno;

            /// <summary>
            /// コンストラクタ。
            /// </summary>
            /// <param name="d"></param>
            /// <param name="pageno"></param>
            public Flip_Initial(Display d, int pageno)
                : base(d, true, 400)
            {
                m_Pageno = pageno;
            }
            override public void Draw()
            {
                PageIn(this, this.Display.presentation.PrevPage(m_Pageno), -1);
                PageIn(this, this.Display.presentation.NextPage(m_Pageno), 1);

                // scale goes 1 to 0.6, e.g. 0.8 at 200 ms.
                float scale = this.ScaleFactor(1f, 0.6f);
                Gl.glScalef(scale, scale, 1);
                Page p = this.Display.presentation.Pages[m_Pageno];
                Gl.glColor4f(1f, 1f, 1f, 1f);
                p.Draw(this.Display, 0);
            }
        }

        /// <summary>
        /// ページセレクタ終了ルーチン。
        /// </summary>
        private class Flip_Terminal : Transition
        {
            int m_Pageno;

            /// <summary>
            /// コンストラクタ。
            /// </summary>
            /// <param name="d"></param>
            /// <param name="pageno"></param>
            public Flip_Terminal(Display d, int pageno)
                : base(d, true, 400)
            {
                m_Pageno = pageno;
            }
            /// <summary>
            /// Mirror of Flip_Initial: the side pages leave and the chosen page grows from 0.6 to
            /// full size.
            /// </summary>
            override public void Draw()
            {
                PageOut(this, this.Display.presentation.PrevPage(m_Pageno), -1);
                PageOut(this, this.Display.presentation.NextPage(m_Pageno), 1);

                float scale = this.ScaleFactor(0.6f, 1f);
                Gl.glScalef(scale, scale, 1);
                Page p = this.Display.presentation.Pages[m_Pageno];
                Gl.glColor4f(1f, 1f, 1f, 1f);
                p.Draw(this.Display, 0);
            }
        }

        /// <summary>
        /// ページ選択ルーチン。
        /// </summary>
        private class Flip_Selecting : Transition
        {
            int m_Pageno;
            int m_Direction;

            /// <summary>
            /// コンストラクタ。
            /// </summary>
            /// <param name="d">Displayインスタンス</param>
            /// <param name="pageno">ページ番号</param>
            /// <param name="direction">移動方向</param>
            public Flip_Selecting(Display d, int pageno, int direction)
                : base(d, true, 400)
            {
                m_Pageno = pageno;
                m_Direction = direction;
                System.Diagnostics.Debug.Assert(direction == 1 || direction == -1);
            }

            /// <summary>
            /// それぞれのフレームで適正な回転状態を描画する。
            /// </summary>
            override public void Draw()
            {
                // Interpolates between the side state (0.4 scale, 0.6 alpha) and the centre state
                // (0.6 scale, full alpha). At 200 of 400 ms, both pages are at scale 0.5 and alpha
                // 0.8, and dx and dy are Width/8 and Height/8.
                float newalpha = this.ScaleFactor(0.6f, 1f);
                float oldalpha = this.ScaleFactor(1f, 0.6f);

                float dx = this.ScaleFactor(0, Display.Width / 4f);
                float dy = this.ScaleFactor(0, Display.Height / 4f);

                float newscale = this.ScaleFactor(0.4f, 0.6f);
                float oldscale = this.ScaleFactor(0.6f, 0.4f);

                // Direction -1 brings the next page to the centre, and direction 1 brings the
                // previous one.
                Page newcentre = this.Display.presentation.NextPage(m_Pageno);
                if (m_Direction == 1) newcentre = this.Display.presentation.PrevPage(m_Pageno);

                Gl.glPushMatrix();
                // The incoming page moves from (-direction * Width/4, Height/4) to the centre,
                // e.g. with direction -1 on 800x600 from (200, 150) to (0, 0).
                Gl.glTranslatef(-m_Direction * Display.Width / 4f + dx * m_Direction, Display.Height / 4f - dy, 0);
                Gl.glScalef(newscale, newscale, 1);
                Gl.glColor4f(1f, 1f, 1f, newalpha);
                newcentre.Draw(this.Display, 0);
                Gl.glPopMatrix();

                Gl.glPushMatrix();
                // The old centre slides from (0, 0) to (direction * Width/4, Height/4), the side
                // slot it takes over.
                Gl.glTranslatef(dx * m_Direction, dy, 0);
                Gl.glScalef(oldscale, oldscale, 1);
                Page oldcentre = this.Display.presentation.Pages[m_Pageno];
                Gl.glColor4f(1f, 1f, 1f, oldalpha);
                oldcentre.Draw(this.Display, 0);
                Gl.glPopMatrix();

                // The side page beyond the old centre leaves, and the page two steps along enters
                // on the side the new centre came from. For example, direction -1 drops the
                // previous page to the left and brings in the page after next from the right.
                Page oldside = this.Display.presentation.PrevPage(m_Pageno);
                Page newside = this.Display.presentation.NextPage(this.Display.presentation.NextPageNo(m_Pageno));
                if (m_Direction == 1)
                {
                    oldside = this.Display.presentation.NextPage(m_Pageno);
                    newside = this.Display.presentation.PrevPage(this.Display.presentation.PrevPageNo(m_Pageno));
                }
                PageOut(this, oldside, m_Direction);
                PageIn(this, newside, -m_Direction);
            }
        }
    }
}
