/*
 * Represents the arcsine of one argument. Math.Asin gives the value, NaN for inputs outside -1 to
 * 1, and the derivative is 1 over a square-root node times the argument's derivative.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using a;
using c;
using App.Shapes;

namespace App.Rendering
{
    internal class ArcSine : FunctionBase
  {
    public ArcSine()
    {
    }

    public ArcSine(List<Term> arguments) => this.GetArguments().AddRange((IEnumerable<Term>) arguments);

    public override double Evaluate() => Math.Asin(this.GetArguments()[0].Evaluate());

    public override double Evaluate(Dictionary<string, double> variables) => Math.Asin(this.GetArguments()[0].Evaluate(variables));

    /// <summary>
    /// Returns 0 when the variable is absent. This has the arccosine shape with no minus sign: a
    /// root of the formatted RootArgumentFormat term is marked as divisor of 1, then multiplied by
    /// u'.
    /// </summary>
    public override Expression Differentiate(string variable)
    {
      if (!this.GetArguments()[0].GetVariables().Contains(variable))
        return (Expression) new Constant(0.0);
      Operation operation = new Operation();
      operation.GetOperands().Add((Expression) new Constant(1.0));
      Term radicand = new Term(string.Format(Labels.RootArgumentFormat(), (object) this.GetArguments()[0]));
      SqrtNode root = new SqrtNode(new List<Term>() { radicand });
      root.SetDivisor(true);
      operation.GetOperands().Add((Expression) root);
      Term outer = new Term(operation);
      return (Expression) new TermExpression(outer.MultiplyBy(this.GetArguments()[0].Differentiate(variable), false));
    }
  }
}
