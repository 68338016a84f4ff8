using System;
using System.Collections.Generic;
using Expressions;
using Localization;

namespace App.Validation
{
	/// <summary>
	/// Cos的结构
	/// </summary>
	internal class CosFunction : TrigFunctionNode
	{
		public CosFunction() : base()
		{
		}

		public CosFunction(List<Expression> parameters) : this()
		{
			Operands().AddRange(parameters);
		}

		public override double Evaluate()
		{
			double n = Operands()[0].Evaluate();
			if (IsDegrees())
			{
				n = n * Math.PI / 180.0;
			}
			return Math.Cos(n);
		}

		public override double Evaluate(Dictionary<string, double> parameters)
		{
			double n = Operands()[0].EvaluateWith(parameters);
			if (IsDegrees())
			{
				n = n * Math.PI / 180.0;
			}
			return Math.Cos(n);
		}

		public override IExpression Derive(string Attr)
		{
			Expression operand = Operands()[0];
			if (!operand.GetSymbols().Contains(Attr))
			{
				return new ConstantNode(0);
			}
			// d/dx cos(u) = -sin(u) * du/dx; u is the angle in radians.
			Expression angle = Angle(operand);
			ExpressionGroup group = new ExpressionGroup();
			group.SetOperator(StringTable.CachedText132());
			group.Factors().Add(new SinFunction(new List<Expression>() { angle.Copy() }));
			return new ResultNode(new Expression(group).Multiply(angle.SelectSymbol(Attr), false));
		}
	}
}
