using System.Collections.Generic;

namespace SPS2
{
    /// <summary>
    /// シーンオブジェクトのインターフェイス
    /// </summary>
    public interface IScene
    {
        /// <summary>
        /// 描画処理
        /// </summary>
        void Draw();
        /// <summary>
        /// フレームあたりの処理
        /// </summary>
        void Process();
        /// <summary>
        /// Scene state flags; the meaning of each is left to the implementation.
        /// </summary>
        bool Enabled
        {
            get;
            set;
        }

        bool Visible
        {
            get;
            set;
        }

        bool Disposed
        {
            get;
            set;
        }

        void Focus();

		// 子オブジェクト群
        /// <summary>
        /// Both Children and Parent are exposed, so a tree implementation needs to keep the two in
        /// agreement.
        /// </summary>
        List<IScene> Children { get; }
        // 親オブジェクト
        IScene Parent { get; set; }

        // イベント処理
        bool ProcessEvent(Tao.Sdl.Sdl.SDL_Event e);
    }
}
