/*
 * Represents a single named variable. It evaluates by looking its name up in a supplied map,
 * reports that name as its only variable and differentiates by the power rule. ToExpression
 * substitutes a value for the identifier and carries over its divisor flag, subscript and
 * exponent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using a;
using c;

namespace App.Shapes
{
    internal partial class Identifier : Expression
  {
    [SpecialName]
    public string GetName() => this.name;

    [SpecialName]
    public void SetName(string name) => this.name = name;

    public Identifier() => this.name = Labels.DefaultName();

    public Identifier(string name)
    {
      this.name = Labels.DefaultName();
      this.SetName(name);
    }

    public override string ToText() => this.GetName();

    public override string ToString() => this.GetName();

    public override double Evaluate() => double.NaN;

    /// <summary>
    /// A name missing from the map yields NaN rather than an exception.
    /// </summary>
    public override double Evaluate(Dictionary<string, double> variables) => !variables.ContainsKey(this.GetName()) ? double.NaN : variables[this.GetName()];

    public override List<string> GetVariables() => new List<string>() {
      this.GetName()
    };

    public override bool IsConstant() => false;

    /// <summary>
    /// Only the name is passed to the new identifier.
    /// </summary>
    public override Expression Clone() => (Expression) new Identifier(this.GetName());

    public Expression ToExpression(object value)
    {
      Expression expression = (Expression) null;
      if (value is Term)
      {
        expression = (Expression) new TermExpression(((Term) value).Clone());
      }
      else if (value is string)
      {
        // A string renames this identifier with surrounding whitespace trimmed, and the same
        // instance is returned.
        this.SetName(((string) value).Trim());
        expression = (Expression) this;
      }
      else if (value is double || value is int || (value is float || value is long))
      {
        double num = Convert.ToDouble(value);
        // Negative numbers are wrapped in a term expression and non-negative ones become
        // constants: -2 gives a term expression holding -2.0, and 3 gives Constant 3.0.
        expression = num < 0.0 ? (Expression) new TermExpression(new Term(num)) : (Expression) new Constant(num);
      }
      expression.SetDivisor(this.IsDivisor());
      if (this.HasSubscript())
        expression.SetSubscript(this.GetSubscript());
      if (this.HasExponent())
        expression.SetExponent(this.GetExponent());
      return expression;
    }

    public override bool Equals4(object other)
    {
      if (other == null || other.GetType() != this.GetType())
        return false;
      Identifier identifier = (Identifier) other;
      // Names are compared with case-sensitive ordinal string equality.
      return this.GetName().Equals(identifier.GetName());
    }

    public override int GetHashCode() => 2;

    public override Expression Differentiate(string variable)
    {
      if (!variable.Equals(this.GetName()))
        return (Expression) new Constant(0.0);
      // An absent exponent, or an exponent equal to one, gives the derivative 1.
      if (!this.HasExponent() || this.GetExponent().IsOne())
        return (Expression) new Constant(1.0);
      // Power rule: n * x^(n - 1)
      Operation operation = new Operation();
      // The exponent is evaluated to a number, so exponent 3 yields Constant 3 times the variable
      // raised to 2.
      operation.GetOperands().Add((Expression) new Constant(this.GetExponent().Evaluate()));
      Expression power = (Expression) new Identifier(variable);
      power.SetExponent(new Term(this.GetExponent().Evaluate() - 1.0));
      operation.GetOperands().Add(power);
      return (Expression) new TermExpression(new Term(operation));
    }
  }
}
