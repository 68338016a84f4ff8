namespace Lib
{
    /// <summary>
    /// Transition styles for switching pages.
    /// </summary>
    internal static class Animation
    {
        internal abstract class AnimationStyle
        {
            public enum SlidePath
            {
                Horizontal = 0,
                Vertical = 1,
            }
        }

        /// <summary>
        /// The new page slides in along the path, step pixels a frame; reverse slides it the
        /// other way.
        /// </summary>
        internal class PageSlide : AnimationStyle
        {
            private readonly int step;
            private readonly SlidePath path;
            private readonly bool reverse;

            public PageSlide(int step, SlidePath path, bool reverse)
            {
                this.step = step;
                this.path = path;
                this.reverse = reverse;
            }
        }
    }
}
