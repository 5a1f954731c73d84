/*
 * Cross-fades between two pages over a base duration of 1000. The old page is drawn at an alpha
 * that falls from 1 to 0, then the new page at the complementary alpha. The two alphas always sum
 * to 1.
 */
using Tao.OpenGl;
using Tao.Lua;
using SdlDotNet.Graphics;

namespace SPS2
{
    /// <summary>
    /// Flip_CrossFader
    /// Simple CrossFader
    /// </summary>
	
	public class Flip_CrossFader : Flip
	{
        public Flip_CrossFader(Display d,Flip_Parameter p)
            : base(d, p, true, 1000)
        {
            // DO_NOTHING
        }

        // 展開方法を指すキー名
        public override string Name {
            get { return "CrossFader"; }
        }

        // 展開方法の適用範囲について
        public override string Description {
            get { return "Simple CrossFading transition."; }
        }

		// クロスフェーダ描画
		public override void Draw()
		{
			// 現在のスケールファクタ
			// 計算ヒント)
			//  経過時間    -> 0.0 -> ScaleFactor() -> 1.0
			//  Flip_opaque -> 1.0 -> ScaleFactor() -> 0.0
			float Flip_Opaque = this.ScaleFactor(1.0f, 0.0f);

			// 背景画
			Gl.glColor4f(1,1,1, Flip_Opaque);

			// 展開前のページ情報を描画
			Parameter.Scene_before.Draw(this.Display);

			// 前景画
			Gl.glColor4f(1,1,1, (1.0f-Flip_Opaque));

			// 展開後のページ情報を描画
			Parameter.Scene_after.Draw(this.Display);
		}
	}
}
