using System;
using System.Collections.Generic;
using Localization;

namespace Expressions
{
    /// <summary>
    /// A variable symbol. It has a value only through a variable map.
    /// </summary>
    internal class Negation : IExpression
    {
        private string name = StringTable.CachedText54();

        public string GetName()
        {
            return name;
        }
        public void SetName(string name)
        {
            this.name = name;
        }

        public Negation() { }

        public Negation(string name)
        {
            SetName(name);
        }

        public override string ToString()
        {
            return GetName();
        }

        public override double Evaluate()
        {
            return double.NaN;
        }

        public override double Evaluate(Dictionary<string, double> variables)
        {
            return variables.ContainsKey(GetName()) ? variables[GetName()] : double.NaN;
        }

        public override IExpression Clone()
        {
            return CopyStateTo(new Negation(GetName()));
        }

        public override List<string> GetVariables()
        {
            return new List<string>() { GetName() };
        }

        public override bool IsConstant()
        {
            return false;
        }

        public override IExpression Derive(string variable)
        {
            return new ConstantNode(variable.Equals(GetName()) ? 1 : 0);
        }

        /// <summary>
        /// The factor that takes this symbol's place for a substituted value: an expression, a new
        /// name or a number. Bounds and the denominator flag carry over.
        /// </summary>
        public IExpression ToExpression(object value)
        {
            IExpression expression = null;
            if (value is Expression)
            {
                expression = new ResultNode(((Expression)value).Copy());
            }
            else if (value is string)
            {
                expression = new Negation(((string)value).Trim());
            }
            else if (value is double || value is int || value is float || value is long)
            {
                double number = Convert.ToDouble(value);
                expression = number < 0 ? (IExpression)new ResultNode(new Expression(number)) : new ConstantNode(number);
            }
            expression.IsNegative(IsNegative());
            expression.Subscript(Subscript());
            expression.Superscript(Superscript());
            return expression;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }
            return GetName().Equals(((Negation)obj).GetName());
        }

        public override int GetHashCode()
        {
            return 2;
        }
    }
}
