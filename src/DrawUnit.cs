/*
 * Each DrawUnit holds one sprite to draw, either a rendered character or a wrapped surface, along
 * with its top-left position, line number and pause level. The line number and pause level are
 * copied from the render context when the unit is built. Draw translates from top-left screen
 * coordinates to an offset from the display centre before drawing the sprite.
 */
using Tao.OpenGl;
using SdlDotNet.Graphics;


using System.Drawing;

namespace SPS2
{
	// 描画情報
	public class DrawUnit
	{
	    public enum DRAWUNIT_TYPE {
	        PRIMITIVE = 0,
	        LETTER    = 1
	    };

		// 描画オブジェクト。
		private Sprite m_Sprite;
		public Sprite Sprite { get { return m_Sprite; } }

		// スプライトの左上部の座標。
		//   垂直方向/水平方向共に使う可能性がある(Fade_TypoHなど)のでここで持つ
		public int X;
		public int Y;

		// 描画行
		public int lineno;
		
		// このユニットを「描画できるか」の判定閾値。このレベル以下なら Flip エフェクトで表示する
		public int pauselevel;

		// 描画オブジェクトのタイプ
		DRAWUNIT_TYPE type;

		// 垂直アライメント
		public SPS2.VERTICAL_ALIGN valign;

		// 1文字の情報
		char ch;

		// コンストラクタ
		public DrawUnit (RenderContext context, SdlDotNet.Graphics.Font font, Color color, char ch)
		{
			// Init runs first so that the line number and pause level are captured as they are
			// when this unit is created; later changes to the context do not reach this unit.
			this.Init(context, DRAWUNIT_TYPE.LETTER);

			// 1文字
			this.m_Sprite = Sprite.RenderText(font, ch, color);
			this.ch = ch;
		}

		// コンストラクタ
		public DrawUnit (RenderContext context,
			DRAWUNIT_TYPE drawunit_type, SdlDotNet.Graphics.Surface s)
		{
			this.Init(context, drawunit_type);
			this.m_Sprite = new Sprite(s);
		} // end def

		// 初期化関数
		void Init (RenderContext context, DRAWUNIT_TYPE drawunit_type)
		{
			this.pauselevel = context.pauselevel;
			this.lineno = context.lineno;
			type = drawunit_type;
		} // end def

		// 引数dの画面を基準に描画処理
		public void Draw(Display d)
		{
			Gl.glPushMatrix();
			// The offset is the sprite's centre measured from the display centre. For example, on
			// an 800-wide display, X=100 with a 40-wide sprite gives 100-400+20 = -280.
			Gl.glTranslatef(
				X - d.Width/2  + this.Sprite.Width /2,
				Y - d.Height/2 + this.Sprite.Height/2, 0);
			this.Sprite.Draw();
			// Popping restores the matrix, so this translation does not add onto the next unit's
			// draw.
			Gl.glPopMatrix();
					
			
		} // end def
		



	}
}
