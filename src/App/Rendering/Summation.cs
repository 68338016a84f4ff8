/*
 * Represents a summation node with no numeric value: both Evaluate overloads return NaN. It
 * renders as a big-operator sum only in its well-formed case and otherwise uses the default nested
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using a;
using c;
using App.Shapes;

namespace App.Rendering
{
    internal class Summation : FunctionBase
  {
    public Summation()
    {
    }

    public Summation(List<Term> arguments) => this.GetArguments().AddRange((IEnumerable<Term>) arguments);

    public override double Evaluate() => double.NaN;

    public override double Evaluate(Dictionary<string, double> variables) => double.NaN;

    /// <summary>
    /// The big-operator form needs at least three arguments, and the first two must be integers;
    /// anything else falls back to ToDefaultNestedText. In the big-operator form, subscript and
    /// then exponent are appended with brackets trimmed.
    /// </summary>
    public override string ToNestedText(int depth)
    {
      if (this.GetArguments().Count < 3 || !this.GetArguments()[0].IsInteger() || !this.GetArguments()[1].IsInteger())
        return this.ToDefaultNestedText(depth);
      string str = MathHelper.FormatBigOperator(this.GetArguments(), Labels.SumSymbol());
      if (this.GetSubscript() != (Term) null)
        str = str + Labels.SubscriptStart() + MathHelper.TrimBrackets(this.GetSubscript().ToText()) + Labels.CloseBrace();
      if (this.GetExponent() != (Term) null)
        str = str + Labels.SuperscriptStart() + MathHelper.TrimBrackets(this.GetExponent().ToText()) + Labels.CloseBrace();
      return str;
    }

    /// <summary>
    /// Differentiates term by term, wrapping each argument's derivative in a new Summation.
    /// </summary>
    public override Expression Differentiate(string variable) => (Expression) new Summation(this.DifferentiateArguments(variable));
  }
}
