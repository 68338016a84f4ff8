/*
 * Represents a named function application whose arguments are terms, and renders it as plain text,
 * nested text or detailed text. Differentiation passes the arguments through the base class helper
 * and wraps the result in a new invocation. Every renderer reads the symbol, arguments, subscript,
 * exponent and divisor flag kept by the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using a;
using c;
using App.Shapes;

namespace App.Rendering
{
    internal class Invocation : FunctionBase
  {
    public Invocation()
    {
    }

    public Invocation(List<Term> arguments) => this.GetArguments().AddRange((IEnumerable<Term>) arguments);

    /// <summary>
    /// Both Evaluate overloads yield NaN, so an invocation never produces a number, even when every
    /// variable is supplied.
    /// </summary>
    public override double Evaluate() => double.NaN;

    public override double Evaluate(Dictionary<string, double> variables) => double.NaN;

    public override Expression Differentiate(string variable) => (Expression) new Invocation(this.DifferentiateArguments(variable));

    public override string ToText()
    {
      string str = this.GetSymbol();
      // With no arguments only the symbol is returned; otherwise the arguments are rendered with
      // ToText, joined by the separator and enclosed between the brace labels.
      return this.GetArguments().Count == 0 ? str : str + Labels.OpenBrace() + string.Join(Labels.Separator(), System.Linq.Enumerable.Select<Term, string>((IEnumerable<Term>) this.GetArguments(), (Func<Term, string>) (term => term.ToText()))) + Labels.CloseBrace();
    }

    public override string ToString4()
    {
      string str = this.GetSymbol();
      return this.GetArguments().Count == 0 ? str : str + string.Join(Labels.Separator(), System.Linq.Enumerable.Select<Term, string>((IEnumerable<Term>) this.GetArguments(), (Func<Term, string>) (term => term.ToString())));
    }

    public override string ToNestedText(int depth)
    {
      string str = Labels.CommandPrefix() + this.GetSymbol();
      // The subscript is appended before the exponent, and each has its outer brackets trimmed.
      if (this.GetSubscript() != (Term) null)
        str = str + Labels.SubscriptStart() + MathHelper.TrimBrackets(this.GetSubscript().ToText()) + Labels.CloseBrace();
      if (this.GetExponent() != (Term) null)
        str = str + Labels.SuperscriptStart() + MathHelper.TrimBrackets(this.GetExponent().ToText()) + Labels.CloseBrace();
      return this.GetArguments().Count == 0 ? str : str + Labels.OpenBrace() + string.Join(Labels.Separator(), System.Linq.Enumerable.Select<Term, string>((IEnumerable<Term>) this.GetArguments(), (Func<Term, string>) (term => term.ToText()))) + Labels.CloseBrace();
    }

    public override string ToDetailedText(int depth)
    {
      string str = this.GetSymbol();
      // Normalize runs before the exponent and subscript are read, so the output reflects its
      // effect.
      this.Normalize();
      if (this.GetExponent() != (Term) null)
        str = str + Labels.ExponentStart() + this.GetExponent().ToString() + Labels.CloseParenthesis();
      if (this.GetSubscript() != (Term) null)
        str = str + Labels.SubscriptTextStart() + this.GetSubscript().ToString() + Labels.CloseParenthesis();
      if (this.GetArguments().Count > 0)
        str = str + Labels.OpenParenthesis() + string.Join(Labels.Separator(), System.Linq.Enumerable.Select<Term, string>((IEnumerable<Term>) this.GetArguments(), (Func<Term, string>) (term => term.ToString()))) + Labels.CloseParenthesis();
      // A divisor gets the divide sign; otherwise depth 0 adds no sign and any positive depth
      // prepends the multiply sign, so depth 1 gives the sign followed by the symbol.
      str = !this.IsDivisor() ? (depth <= 0 ? str : Labels.MultiplySign() + str) : Labels.DivideSign() + str;
      return str;
    }
  }
}
