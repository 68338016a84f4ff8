using System.Collections.Generic;

namespace Expressions
{
    /// <summary>
    /// Carries one simplification run: records the precedence level of each pass it goes through.
    /// </summary>
    internal class IEvalContext
    {
        private List<int> levels = new List<int>();

        public void Track(int level)
        {
            levels.Add(level);
        }
    }
}
