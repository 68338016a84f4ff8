/*
 * Represents a function known only by its name. It has no numeric value, so both Evaluate
 * overloads return NaN, but it renders with its arguments. Differentiation keeps the same name and
 * differentiates its arguments. The three text forms differ in their labels: ToString adds the
 * command prefix, ToText uses the bare name, and ToNestedText adds subscript and exponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using a;
using c;
using App.Shapes;

namespace App.Rendering
{
    internal partial class NamedFunction : FunctionBase
  {
    [SpecialName]
    public string GetName() => this.name;

    [SpecialName]
    private void SetName(string name) => this.name = name;

    public NamedFunction()
    {
      this.name = Labels.DefaultName();
    }

    /// <summary>
    /// The default name is set first and then replaced by the given name. The given arguments are
    /// appended to the argument list.
    /// </summary>
    public NamedFunction(string name, List<Term> arguments)
    {
      this.name = Labels.DefaultName();
      this.SetName(name);
      this.GetArguments().AddRange((IEnumerable<Term>) arguments);
    }

    /// <summary>
    /// With no numeric meaning, both overloads return NaN, and IsConstant reports false even when
    /// there are no arguments.
    /// </summary>
    public override double Evaluate() => double.NaN;

    public override double Evaluate(Dictionary<string, double> variables) => double.NaN;

    public override bool IsConstant() => false;

    public override string ToString()
    {
      this.GetType();
      // Arguments are rendered with ToText and wrapped in the Left and Right parenthesis labels.
      return Labels.CommandPrefix() + this.GetName() + Labels.LeftParenthesis() + string.Join(Labels.Separator(), System.Linq.Enumerable.Select<Term, string>((IEnumerable<Term>) this.GetArguments(), (Func<Term, string>) (term => term.ToText()))) + Labels.RightParenthesis();
    }

    public override string ToText()
    {
      this.GetType();
      // Unlike ToString, this renders the arguments with their own ToString and uses the Open and
      // Close parenthesis labels.
      return this.GetName() + Labels.OpenParenthesis() + string.Join(Labels.Separator(), System.Linq.Enumerable.Select<Term, string>((IEnumerable<Term>) this.GetArguments(), (Func<Term, string>) (term => term.ToString()))) + Labels.CloseParenthesis();
    }

    public override string ToNestedText(int depth)
    {
      string str = Labels.CommandPrefix() + this.GetName();
      if (this.GetSubscript() != (Term) null)
        str = str + Labels.SubscriptStart() + MathHelper.TrimBrackets(this.GetSubscript().ToText()) + Labels.CloseBrace();
      if (this.GetExponent() != (Term) null)
        str = str + Labels.SuperscriptStart() + MathHelper.TrimBrackets(this.GetExponent().ToText()) + Labels.CloseBrace();
      // With no arguments the parentheses are left out entirely, leaving only the command,
      // subscript and exponent.
      return this.GetArguments().Count == 0 ? str : str + Labels.LeftParenthesis() + string.Join(Labels.Separator(), System.Linq.Enumerable.Select<Term, string>((IEnumerable<Term>) this.GetArguments(), (Func<Term, string>) (term => term.ToText()))) + Labels.RightParenthesis();
    }

    /// <summary>
    /// The result keeps the name and the differentiated arguments only. Subscript and exponent are
    /// not passed on.
    /// </summary>
    public override Expression Differentiate(string variable) => (Expression) new NamedFunction(this.GetName(), this.DifferentiateArguments(variable));
  }
}
