/*
 * Represents a hyperbolic tangent node that evaluates Math.Tanh of its first operand and
 * differentiates as (1 − tanh²(u)) times the chain factor.
 */
using System;
using System.Collections.Generic;
using Dialogs;
using Expressions;
using Localization;

namespace App.Validation
{
	/// <summary>
	/// Tanh的结构
	/// </summary>
	internal class TanhFunction : Operation
	{
		#region Construction

		/// <summary>
		/// 空建构函数
		/// </summary>
		public TanhFunction() : base()
		{
		}

		/// <summary>
		/// 使用指定的参数初始化新实例
		/// </summary>
		/// <param name="parameters">参数对象</param>
		public TanhFunction(List<Expression> parameters) : this()
		{
			Operands().AddRange(parameters);
		}
		#endregion

		#region Functions

		/// <summary>
		/// 获取三角函数双曲正切值
		/// </summary>
		/// <returns></returns>
		public override double Evaluate()
		{
			// Math.Tanh stays between −1 and 1; e.g. 0 gives 0, and large inputs approach ±1.
			return Math.Tanh(Operands()[0].Evaluate());
		}

		/// <summary>
		/// 使用指定的变量列表获取三角函数双曲正切值
		/// </summary>
		/// <param name="parameters">变量列表</param>
		/// <returns></returns>
		public override double Evaluate(Dictionary<string, double> parameters)
		{
			return Math.Tanh(Operands()[0].EvaluateWith(parameters));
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
				return new ConstantNode(0);
			}

			//求导
			ExpressionGroup group = new ExpressionGroup();
			// The group takes its operator from a string-table entry and holds a copy of tanh(u)
			// squared. It is appended as a term after the constant 1, forming 1 − tanh²(u); e.g. u
			// = x at x = 0 gives 1.
			group.SetOperator(StringTable.CachedText132());
			//tanh(x)
			TanhFunction square = new TanhFunction(new List<Expression>() { operand.Copy() });
			//指数
			square.Superscript(new Expression(2));
			group.Factors().Add(square);
			//1 - tanh^2(x)
			Expression result = new Expression(1);
			result.Terms().Add(group);

			return new ResultNode(result.Multiply(operand.SelectSymbol(Attr), false));
		}
		#endregion
	}
}
