using System;

namespace Dialogs
{
    /// <summary>
    /// Value of an animation over integer steps: it runs from the from value to the to value in
    /// duration steps, repeatCount times, and then holds the to value.
    /// </summary>
    class AnimationTimeline
    {
        private int duration = 1;
        private int repeatCount = 1;
        private float fromValue;
        private float toValue = 1f;

        public float GetFromValue()
        {
            return fromValue;
        }

        public float GetToValue()
        {
            return toValue;
        }

        /// <summary>
        /// Sets the run: steps per repeat, number of repeats and the two end values.
        /// </summary>
        public void GetActualParameters(int duration, int repeatCount, float fromValue, float toValue)
        {
            this.duration = Math.Max(1, duration);
            this.repeatCount = repeatCount;
            this.fromValue = fromValue;
            this.toValue = toValue;
        }

        /// <summary>
        /// Value at a step counted from the start. For example, from 0 to 1 over 10 steps gives
        /// 0.5 at step 5 and 15, and 1 from step 10 × repeatCount on.
        /// </summary>
        public float GetActualParameters(int index)
        {
            if (index <= 0)
            {
                return fromValue;
            }
            if (index >= duration * repeatCount)
            {
                return toValue;
            }
            float progress = (float)(index % duration) / duration;
            return fromValue + (toValue - fromValue) * progress;
        }
    }
}
