/*
 * Represents the arctangent of one argument. Math.Atan gives the value in radians between -π/2 and
 * π/2. The derivative is 1 divided by a term built from the ArcTangentArgumentFormat label, times
 * the argument's derivative.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using a;
using c;
using App.Shapes;

namespace App.Rendering
{
    internal class ArcTangent : FunctionBase
  {
    public ArcTangent()
    {
    }

    public ArcTangent(List<Term> arguments) => this.GetArguments().AddRange((IEnumerable<Term>) arguments);

    public override double Evaluate() => Math.Atan(this.GetArguments()[0].Evaluate());

    public override double Evaluate(Dictionary<string, double> variables) => Math.Atan(this.GetArguments()[0].Evaluate(variables));

    /// <summary>
    /// Returns 0 if the variable is absent. The denominator is a TermExpression marked as divisor,
    /// so the operation reads 1 over it, and the whole is multiplied by u'.
    /// </summary>
    public override Expression Differentiate(string variable)
    {
      if (!this.GetArguments()[0].GetVariables().Contains(variable))
        return (Expression) new Constant(0.0);
      Operation operation = new Operation();
      operation.GetOperands().Add((Expression) new Constant(1.0));
      TermExpression denominator = new TermExpression(new Term(string.Format(Labels.ArcTangentArgumentFormat(), (object) this.GetArguments()[0])));
      denominator.SetDivisor(true);
      operation.GetOperands().Add((Expression) denominator);
      Term outer = new Term(operation);
      return (Expression) new TermExpression(outer.MultiplyBy(this.GetArguments()[0].Differentiate(variable), false));
    }
  }
}
