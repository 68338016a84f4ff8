/*
 * Represents a tangent node that evaluates Math.Tan of its first operand, converting degrees to
 * radians when IsDegrees is set. It differentiates as 1/cos²(u) times the chain factor taken from
 * Angle(operand).
 */
using System;
using System.Collections.Generic;
using Dialogs;
using Expressions;

namespace App.Validation
{
	/// <summary>
	/// Tan的结构
	/// </summary>
	internal class TanFunction : TrigFunctionNode
	{
		#region Construction

		/// <summary>
		/// 空建构函数
		/// </summary>
		public TanFunction() : base()
		{
		}

		/// <summary>
		/// 使用指定的参数初始化新实例
		/// </summary>
		/// <param name="parameters">参数对象</param>
		public TanFunction(List<Expression> parameters) : this()
		{
			Operands().AddRange(parameters);
		}
		#endregion

		#region Functions

		/// <summary>
		/// 获取三角函数正切值
		/// </summary>
		/// <returns></returns>
		public override double Evaluate()
		{
			double n = Operands()[0].Evaluate();

			// 如果是角度则转弧度
			if (IsDegrees())
			{
				//弧度=π×角度÷180      
				n = n * Math.PI / 180.0;
			}

			// Example in degrees: 45 becomes π/4 and gives about 1; 90 gives a very large finite
			// number rather than infinity, because π/2 is not exact in double.
			return Math.Tan(n);
		}

		/// <summary>
		/// 使用指定的变量列表获取三角函数正切值
		/// </summary>
		/// <param name="parameters">变量列表</param>
		/// <returns></returns>
		public override double Evaluate(Dictionary<string, double> parameters)
		{
			double n = Operands()[0].EvaluateWith(parameters);

			// 如果是角度则转弧度
			if (IsDegrees())
			{
				//弧度=π×角度÷180      
				n = n * Math.PI / 180.0;
			}

			return Math.Tan(n);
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
			ExpressionGroup group = new ExpressionGroup(new ConstantNode(1));
			// The cos factor wraps a copy of Angle(operand), is squared through superscript 2, and
			// is flagged IsNegative(true) so that it sits in the fraction under the leading 1.
			Expression angle = Angle(operand);
			//cos
			CosFunction cosine = new CosFunction(new List<Expression>() { angle.Copy() });
			//指数
			cosine.Superscript(new Expression(2));
			//在分数中
			cosine.IsNegative(true);
			group.Factors().Add(cosine);

			return new ResultNode(new Expression(group).Multiply(angle.SelectSymbol(Attr), false));
		}
		#endregion
	}
}
