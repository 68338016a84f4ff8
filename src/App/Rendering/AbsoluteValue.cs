/*
 * Represents an absolute-value node that evaluates as Math.Abs of its first argument. It renders
 * its first argument between start and end labels, and its nested form appends subscript and
 * exponent to the base text.
 */
using System;
using System.Collections.Generic;
using a;
using c;
using App.Shapes;

namespace App.Rendering
{
    internal class AbsoluteValue : FunctionBase
  {
    public AbsoluteValue()
    {
    }

    public AbsoluteValue(List<Term> arguments) => this.GetArguments().AddRange((IEnumerable<Term>) arguments);

    /// <summary>
    /// Only the first argument is rendered. With no arguments the AbsoluteValueEmpty label is
    /// returned instead of indexing an empty list.
    /// </summary>
    public override string ToText() => this.GetArguments().Count == 0 ? Labels.AbsoluteValueEmpty() : Labels.AbsoluteValueStart() + this.GetArguments()[0].ToText() + Labels.AbsoluteValueEnd();

    /// <summary>
    /// Starts from the base text, then appends the subscript and then the exponent, each with outer
    /// brackets trimmed and closed by a brace.
    /// </summary>
    public override string ToNestedText(int depth)
    {
      string str = this.GetBaseText();
      if (this.GetSubscript() != (Term) null)
        str = str + Labels.SubscriptStart() + MathHelper.TrimBrackets(this.GetSubscript().ToText()) + Labels.CloseBrace();
      if (this.GetExponent() != (Term) null)
        str = str + Labels.SuperscriptStart() + MathHelper.TrimBrackets(this.GetExponent().ToText()) + Labels.CloseBrace();
      return str;
    }

    public override double Evaluate() => Math.Abs(this.GetArguments()[0].Evaluate());

    public override double Evaluate(Dictionary<string, double> variables) => Math.Abs(this.GetArguments()[0].Evaluate(variables));

    /// <summary>
    /// Wraps the differentiated arguments in a new AbsoluteValue node.
    /// </summary>
    public override Expression Differentiate(string variable) => (Expression) new AbsoluteValue(this.DifferentiateArguments(variable));
  }
}
