using System;
using System.Collections.Generic;
using Dialogs;
using Expressions;

namespace App.Validation
{
	/// <summary>
	/// Sinh的结构
	/// </summary>
	internal class SinhFunction : Operation
	{
		#region Construction

		/// <summary>
		/// 空建构函数
		/// </summary>
		public SinhFunction() : base()
		{
		}

		/// <summary>
		/// 使用指定的参数初始化新实例
		/// </summary>
		/// <param name="parameters">参数对象</param>
		public SinhFunction(List<Expression> parameters) : this()
		{
			Operands().AddRange(parameters);
		}

		#endregion

		#region Functions

		/// <summary>
		/// 获取三角函数双曲正弦值
		/// </summary>
		/// <returns></returns>
		public override double Evaluate()
		{
			// Hyperbolic, so there is no degree conversion. Math.Sinh returns ±Infinity for large
			// inputs such as 1000.
			return Math.Sinh(Operands()[0].Evaluate());
		}

		/// <summary>
		/// 使用指定的变量列表获取三角函数双曲正弦值
		/// </summary>
		/// <param name="parameters">变量列表</param>
		/// <returns></returns>
		public override double Evaluate(Dictionary<string, double> parameters)
		{
			return Math.Sinh(Operands()[0].EvaluateWith(parameters));
		}

		/// <summary>
		/// 对指定变量求导
		/// </summary>
		/// <returns></returns>
		public override IExpression Derive(string Attr)
		{
			Expression operand = Operands()[0];

			//不包含目标变量
			if (!operand.GetSymbols().Contains(Attr))
			{
				// When the operand has no Attr, the derivative is the constant 0 and no product is
				// built.
				return new ConstantNode(0);
			}

			//求导
			ExpressionGroup group = new ExpressionGroup();
			//cosh(x)
			CoshFunction cosh = new CoshFunction(new List<Expression>() { operand.Copy() });
			//d/dx = dy/dx*cosh(x)
			group.Factors().Add(cosh);

			// Chain rule: cosh(u) is multiplied by the derivative of u with respect to Attr. The
			// cosh node is built from operand.Copy().
			return new ResultNode(new Expression(group).Multiply(operand.SelectSymbol(Attr), false));
		}
		#endregion
	}
}
