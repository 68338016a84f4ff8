using System;
using System.Collections.Generic;
using System.Globalization;

namespace Expressions
{
    /// <summary>
    /// A number. The sign of a term lives on its ExpressionGroup, so a parsed number holds its
    /// magnitude.
    /// </summary>
    internal class ConstantNode : IExpression
    {
        private double value = double.NaN;

        public double GetValue()
        {
            return value;
        }
        public void SetValue(double value)
        {
            this.value = value;
        }

        public ConstantNode() { }

        public ConstantNode(double value)
        {
            SetValue(value);
        }

        /// <summary>
        /// Written in plain decimal notation so that the text parses back to the same number.
        /// </summary>
        public override string ToString()
        {
            if (double.IsNaN(value) || double.IsInfinity(value) || Math.Abs(value) >= 7.9e27)
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }
            return ((decimal)value).ToString(CultureInfo.InvariantCulture);
        }

        public override double Evaluate()
        {
            return GetValue();
        }

        public override double Evaluate(Dictionary<string, double> variables)
        {
            return GetValue();
        }

        public override IExpression Clone()
        {
            return CopyStateTo(new ConstantNode(GetValue()));
        }

        public override List<string> GetVariables()
        {
            return new List<string>();
        }

        public override bool IsConstant()
        {
            return true;
        }

        public override IExpression Derive(string variable)
        {
            return new ConstantNode(0);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }
            return GetValue() == ((ConstantNode)obj).GetValue();
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }
}
