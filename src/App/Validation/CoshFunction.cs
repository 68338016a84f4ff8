using System;
using System.Collections.Generic;
using Expressions;

namespace App.Validation
{
	/// <summary>
	/// Cosh的结构
	/// </summary>
	internal class CoshFunction : Operation
	{
		public CoshFunction() : base()
		{
		}

		public CoshFunction(List<Expression> parameters) : this()
		{
			Operands().AddRange(parameters);
		}

		public override double Evaluate()
		{
			return Math.Cosh(Operands()[0].Evaluate());
		}

		public override double Evaluate(Dictionary<string, double> parameters)
		{
			return Math.Cosh(Operands()[0].EvaluateWith(parameters));
		}

		public override IExpression Derive(string Attr)
		{
			Expression operand = Operands()[0];
			if (!operand.GetSymbols().Contains(Attr))
			{
				return new ConstantNode(0);
			}
			// d/dx cosh(u) = sinh(u) * du/dx
			ExpressionGroup group = new ExpressionGroup();
			group.Factors().Add(new SinhFunction(new List<Expression>() { operand.Copy() }));
			return new ResultNode(new Expression(group).Multiply(operand.SelectSymbol(Attr), false));
		}
	}
}
