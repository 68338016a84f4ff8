/*
 * Represents a logarithm of one argument, with an optional base held in the subscript. Without a
 * subscript it is natural; with one it uses Math.Log(value, base). Rendering puts the base as a
 * subscript after the command label. Differentiation builds u'/u, further divided by the natural
 * log of the base when one is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using a;
using c;
using App.Shapes;

namespace App.Rendering
{
    internal class Logarithm : FunctionBase
  {
    public Logarithm()
    {
    }

    public Logarithm(List<Term> arguments) => this.GetArguments().AddRange((IEnumerable<Term>) arguments);

    /// <summary>
    /// The base defaults to e. With argument 8 and subscript 2 the result is 3, and a base of 1
    /// makes Math.Log return NaN.
    /// </summary>
    public override double Evaluate()
    {
      double logBase = Math.E;
      if (this.HasSubscript())
        logBase = this.GetSubscript().Evaluate();
      return Math.Log(this.GetArguments()[0].Evaluate(), logBase);
    }

    /// <summary>
    /// The base and the argument are both evaluated against the same variable values.
    /// </summary>
    public override double Evaluate(Dictionary<string, double> variables)
    {
      double logBase = Math.E;
      if (this.HasSubscript())
        logBase = this.GetSubscript().Evaluate(variables);
      return Math.Log(this.GetArguments()[0].Evaluate(variables), logBase);
    }

    /// <summary>
    /// Arguments are joined inside parentheses after the command and optional subscript. An
    /// exponent prefixes the whole text with the OpenParenthesis label and appends the PowerStart
    /// label, the trimmed exponent and a closing brace.
    /// </summary>
    public override string ToNestedText(int depth)
    {
      string prefix = Labels.LogarithmCommand();
      if (this.GetSubscript() != (Term) null)
        prefix = prefix + Labels.SubscriptStart() + MathHelper.TrimBrackets(this.GetSubscript().ToText()) + Labels.CloseBrace();
      string str = prefix + Labels.LeftParenthesis() + string.Join(Labels.Separator(), System.Linq.Enumerable.Select<Term, string>((IEnumerable<Term>) this.GetArguments(), (Func<Term, string>) (term => term.ToText()))) + Labels.RightParenthesis();
      if (this.GetExponent() != (Term) null)
        str = Labels.OpenParenthesis() + str + Labels.PowerStart() + MathHelper.TrimBrackets(this.GetExponent().ToText()) + Labels.CloseBrace();
      return str;
    }

    /// <summary>
    /// Returns 0 when the variable is absent. Otherwise the Operation holds 1, a divisor wrapping a
    /// clone of u, and u'. When a base is set, it also divides by a Logarithm of the cloned base;
    /// that Logarithm has no subscript and so is natural.
    /// </summary>
    public override Expression Differentiate(string variable)
    {
      Term argument = this.GetArguments()[0];
      if (!argument.GetVariables().Contains(variable))
        return (Expression) new Constant(0.0);
      Operation operation = new Operation();
      operation.GetOperands().Add((Expression) new Constant(1.0));
      TermExpression denominator = new TermExpression(argument.Clone());
      denominator.SetDivisor(true);
      operation.GetOperands().Add((Expression) denominator);
      TermExpression inner = new TermExpression(argument.Differentiate(variable));
      operation.GetOperands().Add((Expression) inner);
      if (this.HasSubscript())
      {
        Logarithm logBase = new Logarithm(new List<Term>() { this.GetSubscript().Clone() });
        logBase.SetDivisor(true);
        operation.GetOperands().Add((Expression) logBase);
      }
      return (Expression) new TermExpression(new Term(operation));
    }
  }
}
