/*
 * Represents the hyperbolic sine of one argument. Math.Sinh gives the value, and differentiation
 * returns cosh(u) times the argument's derivative.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using a;
using c;
using App.Shapes;

namespace App.Rendering
{
    internal class HyperbolicSine : FunctionBase
  {
    public HyperbolicSine()
    {
    }

    public HyperbolicSine(List<Term> arguments) => this.GetArguments().AddRange((IEnumerable<Term>) arguments);

    public override double Evaluate() => Math.Sinh(this.GetArguments()[0].Evaluate());

    public override double Evaluate(Dictionary<string, double> variables) => Math.Sinh(this.GetArguments()[0].Evaluate(variables));

    /// <summary>
    /// Returns constant 0 when the variable is absent from u. Otherwise a HyperbolicCosine of the
    /// cloned argument is wrapped in an Operation and Term and multiplied by u'.
    /// </summary>
    public override Expression Differentiate(string variable)
    {
      Term argument = this.GetArguments()[0];
      if (!argument.GetVariables().Contains(variable))
        return (Expression) new Constant(0.0);
      Operation operation = new Operation();
      HyperbolicCosine cosh = new HyperbolicCosine(new List<Term>() { argument.Clone() });
      operation.GetOperands().Add((Expression) cosh);
      Term outer = new Term(operation);
      return (Expression) new TermExpression(outer.MultiplyBy(argument.Differentiate(variable), false));
    }
  }
}
