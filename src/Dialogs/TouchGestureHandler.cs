/*
 * Turns mouse events into higher-level gestures: press, drag start, drag, release, tap, double tap
 * and wheel zoom. The caller passes each mouse event to HandleMotion along with a chosen action.
 * Down records the start point and time. Move computes the change since the previous point and
 * raises drag events once the pointer has moved from the start. Up runs the tap check, which
 * either raises Tapped at once or, when double taps are enabled, arms a timer for DoubleTapWindow.
 * If no second tap arrives before the timer fires, the delayed single tap is raised on the context
 * that armed it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Timers;
using System.Windows.Forms;

namespace Dialogs
{
    class TouchGestureHandler
    {
        /// <summary>
        /// 动作分类
        /// 参考： https://developer.android.com/reference/android/view/MotionEvent#ACTION_CANCEL
        /// </summary>
        public enum MotionEventAction
        {
            Down,   // 手指进屏幕
            Up,     // 手指离
            Move,   // 移动（或抬起、按下时也会触发一次）
            Wheel,
            Leave,
            Enter,
        }


        const int ACTION_NONE = 0;
        const int ACTION_TOUCH = 1;
        const int ACTION_SCALE = 2;
        const int ACTION_DOWN = 3; // 落下那一刻临时状态


        /// <summary>
        /// Holds ACTION_NONE between presses, ACTION_DOWN right after Down, and ACTION_TOUCH once a
        /// Move arrives.
        /// </summary>
        int mAction = ACTION_NONE;

        float mStartX;
        float mStartY;

        float mTouchX;
        float mTouchY;

        /// <summary>
        /// 落下的时刻
        /// </summary>
        long mOriginTime;

        /// <summary>
        /// The current and previous mouse positions are updated on every HandleMotion call. mTrans
        /// and mTrans1 hold the last Move's change in x and y.
        /// </summary>
        int mVX, mVY, mVX1, mVY1;
        float mTrans, mTrans1;
        /// <summary>
        /// Becomes true once DragStarted has been raised for the current press, so it fires only
        /// once. Up clears it.
        /// </summary>
        bool mLastScalePoseGood;
        System.Timers.Timer mLongpressingTimer;
        PointF mLongPressPoint;
        /// <summary>
        /// True while a first tap is waiting for a possible second tap inside DoubleTapWindow.
        /// </summary>
        bool mLongPressingPrepared;
        System.Threading.SynchronizationContext mTapContext;

        /// <summary>
        /// Compared with the press duration in milliseconds, which is computed from FileTime ticks
        /// divided by 10000.
        /// </summary>
        public long MaxTapDuration = 250;  // ms

        /// <summary>
        /// Used as the timer interval. When double taps are enabled, a single Tapped is delayed by
        /// this long.
        /// </summary>
        public long DoubleTapWindow = 150; // ms

        public float MaxTapDistance = 10; // pixel // 超过这个位移，则认为用户想要移动滚动图像，不把它考虑为用户的点击行为


        public bool DoubleTapEnabled
        {
            get;
            set;
        }

        // 整体矩阵，实际图像处理并没有用到它，但方便超类调
        Matrix mCurrentMatrix = new Matrix();
        float mScale = 1.0f;
        float mOffsetX;
        float mOffsetY;
        public float StartX
        {
            get { return mStartX; }
        }
        public float StartY
        {
            get { return mStartY; }
        }
        public int CurrentX
        {
            get { return mVX; }
        }
        public int CurrentY
        {
            get { return mVY; } 
        }
        public int PreviousX
        {
            get { return mVX1; }
        }
        public int PreviousY
        {
            get { return mVY1; }
        }
        public float LastX
        {
            get { return mTouchX; }
        }
        public float LastY
        {
            get { return mTouchY; }
        }
        public float DeltaX
        {
            get { return mTrans; }
        }
        public float DeltaY
        {
            get { return mTrans1; }
        }
        public float TotalDeltaX
        {
            get { return mOffsetX; }
        }
        public float TotalDeltaY
        {
            get { return mOffsetY; }
        }
        public PointF ReleasePoint
        {
            get { return mLongPressPoint; }
        }


        public event Action<float, float> Dragged;
        public event Action<float, float> Tapped;
        public event Action<float, float> DoubleTapped;
        public event Action<float, float> Released;
        public event Action<float, float> Pressed;
        public event Action<float, float> DragStarted;


        /// <summary>
        /// 滚轮缩放时触发
        /// </summary>
        public event Action<float, float, float> Zoomed;



        public TouchGestureHandler()
        {
            mLongpressingTimer = new System.Timers.Timer();
            // Elapsed runs on a thread-pool thread, so it hands the tap check back to the context
            // that armed the timer.
            mLongpressingTimer.Elapsed += MLongpressingTimer_Elapsed;
        }


        /// <summary>
        /// The timer is stopped so it fires only once per armed tap. The check is posted to the
        /// captured context because Elapsed runs on a thread-pool thread.
        /// </summary>
        private void MLongpressingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            mLongpressingTimer.Stop();

            System.Threading.SynchronizationContext context = mTapContext;
            if (context != null)
                context.Post(_ => OnLongressCheck(), null);
            else
                OnLongressCheck();
        }


        /// <summary>
        /// 处理合并后的事件
        /// </summary>
        /// <param name="e"></param>
        /// <param name="action"></param>
        /// <returns>是否需要刷新</returns>
        public bool HandleMotion(MouseEventArgs e, MotionEventAction action)
        {
            // This shift runs for every action, including Wheel, so PreviousX and PreviousY are
            // the position from the prior call of any kind.
            mVX1 = mVX;
            mVY1 = mVY;

            mVX = e.X;
            mVY = e.Y;

            switch (action)
            {
                case MotionEventAction.Down:

                    // Pressed is raised only when starting from idle, not when Down arrives while
                    // another state is active.
                    int lastAction = mAction;

                    // down意味着进入touch状态
                    // 无论是从none、touch(上一次抬手后很快)还是scale状态，都进入touch状态
                    mAction = ACTION_DOWN;
                    mTouchX = e.X;
                    mTouchY = e.Y;

                    mStartX = mTouchX;
                    mStartY = mTouchY;

                    // FileTime counts 100-nanosecond ticks, which OnLongressCheck converts to
                    // milliseconds.
                    mOriginTime = DateTime.Now.ToFileTime();

                    if (lastAction == ACTION_NONE)
                    {
                        Pressed?.Invoke(mTouchX, mTouchY);
                    }

                    break;
                case MotionEventAction.Up:
                    mAction = ACTION_NONE;


                    mTouchX = 0;
                    mTouchX = 0;

                    mTrans = 0;
                    mTrans1 = 0;

                    mLastScalePoseGood = false;

                    // The tap check runs before the start point and origin time are cleared,
                    // because it reads both.
                    OnLongressCheck(e.X, e.Y);

                    mStartX = 0;
                    mStartY = 0;

                    mOriginTime = 0;

                    break;

                case MotionEventAction.Move:

                    // 离屏
                    if (mAction == ACTION_NONE)
                    {
                        // A Move with no button down is the only case that returns false, meaning
                        // no redraw is needed.
                        return false;
                    }

                    mAction = ACTION_TOUCH;

                    // The change is measured from the last recorded touch point, which is updated
                    // after the drag handling below.
                    mTrans = e.X - mTouchX;
                    mTrans1 = e.Y - mTouchY;

                    
                    break;

                case MotionEventAction.Wheel:
                    // For example, a Delta of 120 on a 1920-pixel-wide working area gives a ratio
                    // of 1.0625, and -120 gives 0.9375. The method returns early, so drag and
                    // release handling are skipped.
                    float scrollDistance = e.Delta;

                    float screenSize = Screen.PrimaryScreen.WorkingArea.Width;

                    float ratio = 1 + scrollDistance / screenSize;


                    Zoomed?.Invoke(ratio, e.X, e.Y);

                    return true;


                default:
                    break;
            }

            if (mAction == ACTION_TOUCH) // 仅拖曳，不包含单击
            {

                
                // 反馈，这一次最终的位置
                mOffsetX += mTrans;
                mOffsetY += mTrans1;

                // 判断是时候是真的想要移动，防止点一个图标还带着颤动
                if (Math.Sqrt(Math.Pow(mTouchX - mStartX, 2) + Math.Pow(mTouchY - mStartY, 2)) > 2f)
                {
                    if (mLastScalePoseGood == false)
                    {
                        mLastScalePoseGood = true;
                        DragStarted?.Invoke(e.X, e.Y);
                    }

                    mCurrentMatrix.Translate(mTrans, mTrans1, MatrixOrder.Prepend);

                    Dragged?.Invoke(mTrans, mTrans1);
                }


                mTouchX = e.X;
                mTouchY = e.Y;

            }

            // Reached after Up, and also after Leave, Enter or any other unmatched action while
            // idle. In each case Released is raised and the totals restart at 0.
            if (mAction == ACTION_NONE)
            {
                Released?.Invoke(e.X, e.Y);

                mOffsetX = 0;
                mOffsetY = 0;
            }


            return true;
        }

        /// <summary>
        /// For example, with MaxTapDistance 10 and MaxTapDuration 250, a release 4 pixels from the
        /// start after 120 ms counts as a tap. A release after 400 ms, or 15 pixels away, clears
        /// any pending first tap.
        /// </summary>
        private void OnLongressCheck(float x, float y)
        {
            double distance = Math.Sqrt(Math.Pow(x - mStartX, 2) + Math.Pow(y - mStartY, 2));
            long timeGap = (DateTime.Now.ToFileTime() - mOriginTime) / 10000;

            mLongPressPoint = new PointF(x, y);
            if (distance <= MaxTapDistance && timeGap <= MaxTapDuration)
            {
                if (DoubleTapEnabled == false)
                {
                    Tapped?.Invoke(x, y);

                    return;
                }

                // A second qualifying tap while the first is pending raises DoubleTapped instead
                // of two Tapped events.
                if (mLongPressingPrepared)
                {
                    mLongPressingPrepared = false;

                    DoubleTapped?.Invoke(x, y);

                    return;
                }

                if (mLongPressingPrepared == false)
                {
                    // The current context is captured here so the timer can later raise Tapped on
                    // the same thread that handled the mouse event.
                    mLongPressingPrepared = true;
                    mTapContext = System.Threading.SynchronizationContext.Current;

                    mLongpressingTimer.Interval = DoubleTapWindow;
                    mLongpressingTimer.Start();
                }
            }
            else
            {
                mLongPressingPrepared = false;
            }
        }

        /// <summary>
        /// Runs when the timer fires. It raises the delayed single tap only if it is still pending
        /// and no button is down. A second tap, a long press or Reset will already have cleared the
        /// flag.
        /// </summary>
        private void OnLongressCheck()
        {
            if (mLongPressingPrepared == false)
                return;

            if (mAction != ACTION_NONE)
                return;

            mLongPressingPrepared = false;

            // 离开手马上判断
            Tapped?.Invoke(mLongPressPoint.X, mLongPressPoint.Y);
        }

        /// <summary>
        /// 对齐坐标
        /// </summary>
        public void Reset()
        {
            // Clears the accumulated offsets, the scale, the matrix and any pending tap. A timer
            // still running then finds nothing pending and does nothing.
            mScale = 1.0f;
            mOffsetX = 0;
            mOffsetY = 0;
            mCurrentMatrix = new Matrix();
            mLongPressingPrepared = false;
        }


    }
}
