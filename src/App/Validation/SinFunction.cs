using System;
using System.Collections.Generic;
using Dialogs;
using Expressions;

namespace App.Validation
{
	/// <summary>
	/// Sin的结构
	/// </summary>
	internal class SinFunction : TrigFunctionNode
	{
		#region Construction

		/// <summary>
		/// 空建构函数
		/// </summary>
		public SinFunction() : base()
		{
		}

		/// <summary>
		/// 使用指定的参数初始化新实例
		/// </summary>
		/// <param name="parameters">参数对象</param>
		public SinFunction(List<Expression> parameters) : this()
		{
			Operands().AddRange(parameters);
		}

		#endregion

		#region Functions

		/// <summary>
		/// 获取三角函数正弦值
		/// </summary>
		/// <returns></returns>
		public override double Evaluate()
		{
			// The operand is taken as radians unless IsDegrees is set. For example, 90 degrees
			// becomes π/2 and Math.Sin returns 1.
			double n = Operands()[0].Evaluate();

			// 如果是角度则转弧度
			if (IsDegrees())
			{
				//弧度=π×角度÷180      
				n = n * Math.PI / 180.0;
			}

			return Math.Sin(n);
		}

		/// <summary>
		/// 使用指定的变量列表获取三角函数正弦值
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

			return Math.Sin(n);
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
				// When the operand has no Attr, the derivative is the constant 0 and no chain-rule
				// product is built.
				return new ConstantNode(0);
			}

			//求导
			ExpressionGroup group = new ExpressionGroup();
			Expression angle = Angle(operand);
			//cos(x)
			CosFunction cosine = new CosFunction(new List<Expression>() { angle.Copy() });
			//d/dx = dy/dx*cos(x)
			group.Factors().Add(cosine);

			// Chain rule: cos(u) is multiplied by the derivative of the angle u with respect to
			// Attr. The cos node is built from a copy, not from the operand itself.
			return new ResultNode(new Expression(group).Multiply(angle.SelectSymbol(Attr), false));
		}
		#endregion
	}
}
