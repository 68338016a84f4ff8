/*
 * Represents rounding of the first argument to a number of decimals taken from an optional second
 * argument. Its derivative is constant 0.
 */
using System;
using System.Collections.Generic;
using a;
using c;
using App.Shapes;

namespace App.Rendering
{
    internal class RoundNode : FunctionBase
  {
    public RoundNode()
    {
    }

    public RoundNode(List<Term> arguments) => this.GetArguments().AddRange((IEnumerable<Term>) arguments);

    /// <summary>
    /// Digits default to 0, and a fractional second argument is truncated by the int cast, so
    /// 3.14159 with 2.7 rounds to 3.14. Math.Round rounds halves to even, so 2.5 gives 2.
    /// </summary>
    public override double Evaluate()
    {
      double digits = 0.0;
      if (this.GetArguments().Count > 1)
        digits = this.GetArguments()[1].Evaluate();
      return Math.Round(this.GetArguments()[0].Evaluate(), (int) digits);
    }

    public override double Evaluate(Dictionary<string, double> variables)
    {
      double digits = 0.0;
      if (this.GetArguments().Count > 1)
        digits = this.GetArguments()[1].Evaluate(variables);
      return Math.Round(this.GetArguments()[0].Evaluate(variables), (int) digits);
    }

    public override Expression Differentiate(string variable) => (Expression) new Constant(0.0);
  }
}
