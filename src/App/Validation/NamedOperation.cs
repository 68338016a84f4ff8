using System.Collections.Generic;
using Expressions;

namespace App.Validation
{
	/// <summary>
	/// A function whose name has no class of its own. It has no numeric value; it keeps its name
	/// and arguments for printing and derivation.
	/// </summary>
	internal class NamedOperation : Operation
	{
		private string name;

		public NamedOperation(string name, List<Expression> parameters)
		{
			this.name = name;
			Operands().AddRange(parameters);
		}

		public override string GetKeyword()
		{
			return name;
		}

		public override double Evaluate()
		{
			return double.NaN;
		}

		public override double Evaluate(Dictionary<string, double> parameters)
		{
			return double.NaN;
		}

		public override IExpression Clone()
		{
			List<Expression> elements = new List<Expression>();
			foreach (Expression operand in Operands())
			{
				elements.Add(operand.Copy());
			}
			return CopyStateTo(new NamedOperation(name, elements));
		}

		public override IExpression Derive(string Attr)
		{
			return new NamedOperation(name, ChildrenNamed(Attr));
		}
	}
}
