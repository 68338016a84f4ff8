/*
 * Represents a product term whose arguments hold two bounds followed by the factor. It renders
 * through the big-operator formatter and differentiates by the product rule, written as a
 * summation over the same bounds. Numeric evaluation is not supported and yields NaN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using a;
using c;
using App.Shapes;

namespace App.Rendering
{
    internal class Product : FunctionBase
  {
    public Product()
    {
    }

    public Product(List<Term> arguments) => this.GetArguments().AddRange((IEnumerable<Term>) arguments);

    public override double Evaluate() => double.NaN;

    public override double Evaluate(Dictionary<string, double> variables) => double.NaN;

    public override string ToNestedText(int depth)
    {
      // The big-operator form needs at least three arguments, with integers in the first two
      // slots; anything else falls back to the base class default rendering.
      if (this.GetArguments().Count < 3 || !this.GetArguments()[0].IsInteger() || !this.GetArguments()[1].IsInteger())
        return this.ToDefaultNestedText(depth);
      string str = MathHelper.FormatBigOperator(this.GetArguments(), Labels.ProductSymbol());
      if (this.GetSubscript() != (Term) null)
        str = str + Labels.SubscriptStart() + MathHelper.TrimBrackets(this.GetSubscript().ToText()) + Labels.CloseBrace();
      if (this.GetExponent() != (Term) null)
        str = str + Labels.SuperscriptStart() + MathHelper.TrimBrackets(this.GetExponent().ToText()) + Labels.CloseBrace();
      return str;
    }

    public override Expression Differentiate(string variable)
    {
      // Only the factor at index 2 is checked: if it does not mention the variable, the derivative
      // is the constant 0.
      Term factor = this.GetArguments()[2];
      if (!factor.GetVariables().Contains(variable))
        return (Expression) new Constant(0.0);
      // Product rule over all factors, with the same bounds: (prod f)' = prod f * sum (f' / f)
      Operation quotient = new Operation();
      quotient.GetOperands().Add((Expression) new TermExpression(factor.Differentiate(variable)));
      TermExpression divisor = new TermExpression(factor.Clone());
      // Marking the cloned factor as a divisor makes the two operands read as f' divided by f.
      divisor.SetDivisor(true);
      quotient.GetOperands().Add((Expression) divisor);
      Summation summation = new Summation(new List<Term>() { this.GetArguments()[0].Clone(), this.GetArguments()[1].Clone(), new Term(quotient) });
      Operation operation = new Operation();
      operation.GetOperands().Add(this.Clone());
      operation.GetOperands().Add((Expression) summation);
      return (Expression) new TermExpression(new Term(operation));
    }
  }
}
