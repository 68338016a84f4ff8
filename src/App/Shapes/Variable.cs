/*
 * Represents a named value whose number is looked up in MathHelper.Constants by name. It evaluates
 * to that stored value, ignores the variables passed in and reports no variables. It therefore
 * counts as constant, and its derivative is 0.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using a;
using c;

namespace App.Shapes
{
    internal partial class Variable : Expression
  {
    [SpecialName]
    public string GetName() => this.name;

    /// <summary>
    /// Setting the name also reloads the value from MathHelper.Constants, so the stored value
    /// follows the current name.
    /// </summary>
    [SpecialName]
    public void SetName(string name)
    {
      this.name = name;
      this.SetValue(MathHelper.Constants[name]);
    }

    [SpecialName]
    public double GetValue() => this.value;

    [SpecialName]
    private void SetValue(double value) => this.value = value;

    public Variable() => this.name = Labels.DefaultName();

    public Variable(string name)
    {
      this.name = Labels.DefaultName();
      this.SetName(name);
      // This repeats the lookup SetName has just made, storing the same value again.
      this.SetValue(MathHelper.Constants[name]);
    }

    public override string ToString() => this.GetName();

    public override string ToText() => this.GetName();

    public override double Evaluate() => this.GetValue();

    public override double Evaluate(Dictionary<string, double> variables) => this.GetValue();

    public override List<string> GetVariables() => new List<string>();

    public override bool IsConstant() => true;

    public override Expression Clone() => (Expression) new Variable(this.GetName());

    /// <summary>
    /// Comparison uses stored values only, so two names mapped to the same value are equal.
    /// double.Equals treats NaN as equal to NaN.
    /// </summary>
    public override bool Equals2(object other)
    {
      if (other == null || other.GetType() != this.GetType())
        return false;
      Variable variable = (Variable) other;
      return this.GetValue().Equals(variable.GetValue());
    }

    /// <summary>
    /// Every Variable shares the fixed hash 1.
    /// </summary>
    public override int GetHashCode() => 1;

    public override Expression Differentiate(string variable) => (Expression) new Constant(0.0);
  }
}
