namespace Expressions
{
    /// <summary>
    /// Base of the trigonometric functions: the argument is in radians unless the degree flag is
    /// set.
    /// </summary>
    internal abstract class TrigFunctionNode : Operation
    {
        private bool degrees;

        public bool IsDegrees()
        {
            return degrees;
        }
    }
}
