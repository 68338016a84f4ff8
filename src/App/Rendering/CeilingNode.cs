/*
 * Represents the ceiling of one argument, evaluated with Math.Ceiling, so 2.1 gives 3 and -2.1
 * gives -2.
 */
using System;
using System.Collections.Generic;
using a;
using c;
using App.Shapes;

namespace App.Rendering
{
    internal class CeilingNode : FunctionBase
  {
    public CeilingNode()
    {
    }

    public CeilingNode(List<Term> arguments) => this.GetArguments().AddRange((IEnumerable<Term>) arguments);

    public override double Evaluate() => Math.Ceiling(this.GetArguments()[0].Evaluate());

    public override double Evaluate(Dictionary<string, double> variables) => Math.Ceiling(this.GetArguments()[0].Evaluate(variables));

    /// <summary>
    /// The derivative is constant 0, whatever the argument contains.
    /// </summary>
    public override Expression Differentiate(string variable) => (Expression) new Constant(0.0);
  }
}
