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

        /// <summary>
        /// The operand as an angle in radians: times π/180 when the degree flag is set, as
        /// Evaluate converts it.
        /// </summary>
        protected Expression Angle(Expression operand)
        {
            return degrees ? operand * new Expression(System.Math.PI / 180.0) : operand;
        }
    }
}
