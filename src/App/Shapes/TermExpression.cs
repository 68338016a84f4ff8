/*
 * Wraps a single Term as an expression node. Evaluation, variables, constancy, cloning, visiting
 * and differentiation all pass through to that term. Rendering encloses terms that are not simple
 * in parentheses. Flatten expands an integer power into repeated exponent-free copies of the base.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using a;
using c;

namespace App.Shapes
{
    internal partial class TermExpression : Expression
  {
    [SpecialName]
    public Term GetTerm() => this.term;

    [SpecialName]
    public void SetTerm(Term term) => this.term = term;

    public TermExpression()
    {
    }

    public TermExpression(Term term) => this.SetTerm(term);

    /// <summary>
    /// A simple term prints bare; any other term is enclosed in the open and close parenthesis
    /// labels.
    /// </summary>
    public override string ToString2() => this.GetTerm().IsSimple() ? this.GetTerm().ToString() : Labels.OpenParenthesis() + (object) this.GetTerm() + Labels.CloseParenthesis();

    public override string ToText() => this.GetTerm().IsSimple() ? this.GetTerm().ToText() : Labels.OpenParenthesis() + this.GetTerm().ToText() + Labels.CloseParenthesis();

    /// <summary>
    /// The base text is captured before Normalize runs, and the bracket check then reads the
    /// normalized term. Brackets are trimmed only for exactly one single-factor operation that is
    /// not marked as bracketed. Exponent and subscript are then appended in that order, without
    /// trimming.
    /// </summary>
    public override string ToNestedText(int depth)
    {
      string str = this.GetBaseText();
      this.Normalize();
      if (this.GetTerm().GetOperations().Count == 1 && this.GetTerm().GetOperations()[0].IsSingleFactor() && !this.IsBracketed())
        str = MathHelper.TrimBrackets(str);
      if (this.GetExponent() != (Term) null)
        str = str + Labels.SuperscriptStart() + this.GetExponent().ToText() + Labels.CloseBrace();
      if (this.GetSubscript() != (Term) null)
        str = str + Labels.SubscriptStart() + this.GetSubscript().ToText() + Labels.CloseBrace();
      return str;
    }

    public override double Evaluate() => this.GetTerm().Evaluate();

    public override double Evaluate(Dictionary<string, double> variables) => this.GetTerm().Evaluate(variables);

    public override List<string> GetVariables() => this.GetTerm().GetVariables();

    public override bool IsConstant() => this.GetTerm().IsConstant();

    public override Expression Clone() => (Expression) new TermExpression(this.GetTerm().Clone());

    /// <summary>
    /// Equality needs the exact TermExpression type and an equal wrapped term; exponent and
    /// subscript are not compared.
    /// </summary>
    public override bool Equals3(object other)
    {
      if (other == null || other.GetType() != this.GetType())
        return false;
      TermExpression termExpression = (TermExpression) other;
      return this.GetTerm().Equals((object) termExpression.GetTerm());
    }

    /// <summary>
    /// The term is visited at the same depth, so the wrapper adds no visiting level of its own.
    /// </summary>
    public override void Accept(int depth, Visitor visitor)
    {
      this.GetTerm().Accept(depth, visitor);
    }

    public virtual void AcceptChild(int depth, Visitor visitor) => this.GetTerm().AcceptChildren(depth, visitor);

    /// <summary>
    /// Every TermExpression shares the fixed hash 4.
    /// </summary>
    public override int GetHashCode() => 4;

    /// <summary>
    /// For an integer exponent n, the exponent is removed from this node and n exponent-free copies
    /// are returned: x^3 gives three copies of x, and n of 0 or less gives an empty list. Without
    /// an integer exponent, the list holds this node itself, not a copy.
    /// </summary>
    public List<TermExpression> Flatten()
    {
      if (this.HasExponent() && this.GetExponent().IsInteger())
      {
        List<TermExpression> result = new List<TermExpression>();
        int count = this.GetExponent().ToInteger();
        ((Expression) this).SetExponent((Term) null);
        for (int index = 0; index < count; ++index)
        {
          TermExpression copy = this.Copy() as TermExpression;
          ((Expression) copy).SetExponent((Term) null);
          result.Add(copy);
        }
        return result;
      }
      return new List<TermExpression>() { this };
    }

    /// <summary>
    /// Wraps the wrapped term's derivative. This node's exponent and subscript are not carried
    /// over.
    /// </summary>
    public override Expression Differentiate(string variable) => (Expression) new TermExpression(this.GetTerm().Differentiate(variable));
  }
}
