/*
 * Holds a numeric literal as an expression node. It evaluates to its stored value regardless of
 * variables, reports no variables and is constant, so its derivative is 0. When visited through
 * Attach, it folds a constant exponent into the value itself and drops the exponent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using a;
using c;

namespace App.Shapes
{
    internal partial class Constant : Expression
  {
    [SpecialName]
    public double GetValue() => this.value;

    [SpecialName]
    public void SetValue(double value) => this.value = value;

    public Constant() => this.value = double.NaN;

    /// <summary>
    /// The field starts at NaN before the given value is stored; a parameterless Constant keeps
    /// that NaN.
    /// </summary>
    public Constant(double value)
    {
      this.value = double.NaN;
      this.SetValue(value);
    }

    public Constant(string value)
    {
      this.value = double.NaN;
      this.SetValue(Convert.ToDouble(value));
    }

    public override string ToString3() => this.GetValue().ToString();

    public override string ToText() => this.GetValue().ToString();

    public override double Evaluate() => this.GetValue();

    public override double Evaluate(Dictionary<string, double> variables) => this.GetValue();

    public override List<string> GetVariables() => new List<string>();

    public override bool IsConstant() => true;

    public override Expression Clone() => (Expression) new Constant(this.GetValue());

    /// <summary>
    /// Only an exact Constant type matches, and values compare with ==, so two NaN constants are
    /// not equal.
    /// </summary>
    public override bool Equals(object other)
    {
      if (other == null || other.GetType() != this.GetType())
        return false;
      Constant constant = (Constant) other;
      return this.GetValue() == constant.GetValue();
    }

    /// <summary>
    /// Every Constant hashes to 0, so constants that are equal also have equal hashes.
    /// </summary>
    public override int GetHashCode() => 0;

    /// <summary>
    /// Exponent and subscript are each visited one level deeper, with a mark at this depth after
    /// each. Then, with a constant exponent and no subscript, the value is raised to that exponent
    /// and the exponent is dropped: 2 with exponent 3 becomes 8.
    /// </summary>
    public override Expression Attach(int depth, Visitor visitor)
    {
      this.VisitNode(depth, visitor);
      visitor.Mark(depth);
      if (this.HasExponent())
      {
        this.GetExponent().Accept(depth + 1, visitor);
        visitor.Mark(depth);
      }
      if (this.HasSubscript())
      {
        this.GetSubscript().Accept(depth + 1, visitor);
        visitor.Mark(depth);
      }
      if (this.HasExponent() && !((Expression) this).HasSubscript() && this.GetExponent().IsConstant())
      {
        this.SetValue(Math.Pow(this.GetValue(), this.GetExponent().Evaluate()));
        ((Expression) this).SetExponent((Term) null);
      }
      return (Expression) this;
    }

    public override Expression Differentiate(string variable) => (Expression) new Constant(0.0);
  }
}
