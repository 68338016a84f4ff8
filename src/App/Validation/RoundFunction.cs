/*
 * Rounds the first operand to the number of decimal places given by an optional second operand,
 * which defaults to 0. Both Evaluate overloads take the same path and differ only in whether
 * operands are evaluated with variable values.
 */
using System;
using System.Collections.Generic;
using Dialogs;
using Expressions;

namespace App.Validation
{
	internal class RoundFunction : Operation
	{
		#region Construction

		/// <summary>
		/// 空建构函数
		/// </summary>
		public RoundFunction() : base()
		{
		}

		/// <summary>
		/// 使用指定的参数初始化新实例
		/// </summary>
		/// <param name="parameters">参数对象</param>
		public RoundFunction(List<Expression> parameters) : this()
		{
			Operands().AddRange(parameters);
		}
		#endregion

		#region Functions

		/// <summary>
		/// 获取四舍五入后的值
		/// </summary>
		/// <returns></returns>
		public override double Evaluate()
		{
			double exp = 0;
			if (Operands().Count > 1)
			{
				exp = Operands()[1].Evaluate();
			}

			// The int cast truncates the digit count, so 2.7 becomes 2. Math.Round rounds
			// midpoints to even, so 2.5 with no second operand gives 2, while 3.14159 with 2 gives
			// 3.14. Counts below 0 or above 15 make Math.Round throw.
			return Math.Round(Operands()[0].Evaluate(), (int)exp);
		}

		/// <summary>
		/// 使用指定的变量列表获取四舍五入后的值
		/// </summary>
		/// <param name="parameters">变量列表</param>
		/// <returns></returns>
		public override double Evaluate(Dictionary<string, double> parameters)
		{
			double exp = 0;
			if (Operands().Count > 1)
			{
				exp = Operands()[1].EvaluateWith(parameters);
			}

			return Math.Round(Operands()[0].EvaluateWith(parameters), (int)exp);
		}

		/// <summary>
		/// 对指定变量求导
		/// </summary>
		/// <returns></returns>
		public override IExpression Derive(string Attr)
		{
			return new RoundFunction(ChildrenNamed(Attr));
		}

		#endregion
	}
}
