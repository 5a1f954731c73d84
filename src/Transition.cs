/*
 * Base for timed animations: the clock starts in the constructor, ScaleFactor maps the elapsed
 * time linearly onto a value range, and Process marks the animation done after TotalMsec when
 * autofinish is set.
 */
namespace SPS2
{
    public class Transition
    {
        /// <summary>
        /// 変化が終了したかどうか
        /// </summary>
        protected bool done;

        public bool Done
        {
            get { return done; }
            set { done = value; }
        }

        public bool AutoFinish
        {
            get { return autofinish; }
        }

        System.DateTime m_Begin;

        protected long Elapsed_ms
        {
            get { return (long)(System.DateTime.Now - m_Begin).TotalMilliseconds; }
        }

        protected int TotalMsec = 0;

        /// <summary>
        /// Without autofinish, only a caller setting Done ends the animation.
        /// </summary>
        public virtual void Process()
        {
            //
            // autofinishがtrueのときは規定時間が
            // すぎれば自動的に終了させる
            //
            if (autofinish)
            {
                if (Elapsed_ms > TotalMsec)
                {
                    done = true;
                }
            }
        }

        public virtual void Draw()
        {
        }

        Display m_Display;
        public Display Display
        {
            get{ return m_Display; }
        }

        protected int Width
        {
            get { return Display.Width; }
        }
        protected int Height
        {
            get { return Display.Height; }
        }

        public float ScaleFactor(float min, float max)
        {
            return this.ScaleFactor(0, TotalMsec, min, max);
        }
        public float ScaleFactor(int tick_min, int tick_max, float min, float max)
        {
            return ScaleFactor(tick_min, tick_max, min, max, Elapsed_ms);
        }
        /// <summary>
        /// The result is not clamped. With a range of 1 to 0.6 over 0..400 ms, 200 ms gives (0.6 -
        /// 1) * 200 / 400 + 1 = 0.8, while 500 ms gives 0.5, past the end value. Equal ticks would
        /// divide by zero, so they throw; the two-argument overload therefore throws when TotalMsec
        /// is 0.
        /// </summary>
        public static float ScaleFactor(int tick_min, int tick_max, float min, float max, long elapsed_ms)
        {
            if (tick_max == tick_min)
            {
                throw new System.ArgumentException("tick_min == tick_max");
            }
            return (max - min) * (elapsed_ms - tick_min) / (tick_max - tick_min) + min;
        }

        protected bool autofinish = true;
        public Transition(Display d, bool autofinish, int totalmsec)
        {
            m_Display = d;
            this.autofinish = autofinish;
            this.TotalMsec = totalmsec;
            this.done = false;
            m_Begin = System.DateTime.Now;
        }
    }
}
