using System;
using System.Collections.Generic;
using a;
using c;
using App.Shapes;

namespace App.Rendering
{
    internal class Ceiling2 : FunctionBase
  {
    public Ceiling2()
    {
    }

    public Ceiling2(List<Term> arguments) => this.GetArguments().AddRange((IEnumerable<Term>) arguments);

    public override double Evaluate() => Math.Ceiling(this.GetArguments()[0].Evaluate());

    public override double Evaluate(Dictionary<string, double> variables) => Math.Ceiling(this.GetArguments()[0].Evaluate(variables));

    public override Expression Differentiate(string variable) => (Expression) new Ceiling2(this.DifferentiateArguments(variable));
  }
}
