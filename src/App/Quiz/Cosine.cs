/*
 * Models the cosine of one argument term. Evaluation applies Math.Cos to the first argument.
 * Differentiation builds the chain-rule result as a negated sine of that argument, multiplied by
 * the argument's own derivative.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using a;
using c;
using App.Rendering;
using App.Shapes;

namespace App.Quiz
{
    internal class Cosine : TrigFunction
  {
    public Cosine()
    {
    }

    public Cosine(List<Term> arguments) => this.GetArguments().AddRange((IEnumerable<Term>) arguments);

    public override double Evaluate() => Math.Cos(this.GetArguments()[0].Evaluate());

    public override double Evaluate(Dictionary<string, double> variables) => Math.Cos(this.GetArguments()[0].Evaluate(variables));

    /// <summary>
    /// Returns constant 0 when the variable does not occur in the argument. Otherwise it returns
    /// -sin(u)·u': an Operation with the minus-sign label wraps a Sine of a cloned argument, which
    /// is then multiplied by u'.
    /// </summary>
    public override Expression Differentiate(string variable)
    {
      Term argument = this.GetArguments()[0];
      if (!argument.GetVariables().Contains(variable))
        return (Expression) new Constant(0.0);
      Operation operation = new Operation();
      operation.SetSign(Labels.MinusSign());
      Sine sine = new Sine(new List<Term>() { argument.Clone() });
      operation.GetOperands().Add((Expression) sine);
      Term outer = new Term(operation);
      return (Expression) new TermExpression(outer.MultiplyBy(argument.Differentiate(variable), false));
    }
  }
}
