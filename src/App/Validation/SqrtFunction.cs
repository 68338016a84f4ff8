/*
 * Represents a square root node: it evaluates Math.Sqrt of its first operand, builds display text,
 * and differentiates as 1/(2·sqrt(u)) times the chain factor. ToString picks its text by operand
 * count and wrap state, and FormatWithDepth adds any subscript or superscript after the prefix.
 */
using System;
using System.Collections.Generic;
using Dialogs;
using Expressions;
using Localization;

namespace App.Validation
{
	/// <summary>
	/// 开平方的结构
	/// </summary>
	internal class SqrtFunction : Operation
	{
		#region Construction

		/// <summary>
		/// 空建构函数
		/// </summary>
		public SqrtFunction() : base()
		{
		}

		/// <summary>
		/// 使用指定的参数初始化新实例
		/// </summary>
		/// <param name="parameters">参数对象</param>
		public SqrtFunction(List<Expression> parameters) : this()
		{
			Operands().AddRange(parameters);
		}

		#endregion

		#region Functions

		/// <summary>
		/// 转化为字符串(Name)
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			//没有参数的情况
			if (Operands().Count == 0)
			{
				return StringTable.math();
			}

			//需要包裹时,将整个数看作一项
			if (NeedsWrap())
			{
				// When wrapping is needed, the operand is emitted between the wrap texts as a
				// single term instead of inside the root text.
				return StringTable.math_wrapleft_wrapright() + Operands()[0].ToPlainText() + StringTable.math_wrapleftwithsymbol();
			}

			//获取开根号的数表达式
			return StringTable.sqrt_left() + Operands()[0].ToPlainText() + StringTable.CachedText323();
		}

		/// <summary>
		/// 转化为字符串(Print)
		/// </summary>
		/// <returns></returns>
		public override string FormatWithDepth(int indents)
		{
			string expression = GetPrefix();
			//底数
			if (Subscript() != null)
			{
				expression += StringTable.cube() + MathConverter.ToDisplay(Subscript().ToPlainText()) + StringTable.CachedText323();
			}

			//指数
			if (Superscript() != null)
			{
				expression += StringTable.exponent() + MathConverter.ToDisplay(Superscript().ToPlainText()) + StringTable.CachedText323();
			}

			return expression;
		}

		/// <summary>
		/// 获取开平方结果
		/// </summary>
		/// <returns></returns>
		public override double Evaluate()
		{
			// Math.Sqrt returns NaN for a negative operand such as -4.
			return Math.Sqrt(Operands()[0].Evaluate());
		}

		/// <summary>
		/// 使用指定的变量列表获取开平方结果
		/// </summary>
		/// <param name="parameters">变量列表</param>
		/// <returns></returns>
		public override double Evaluate(Dictionary<string, double> parameters)
		{
			return Math.Sqrt(Operands()[0].EvaluateWith(parameters));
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
				// An operand that does not mention Attr yields a constant 0 without building a
				// tree.
				return new ConstantNode(0);
			}

			//求导
			ExpressionGroup group = new ExpressionGroup(new ConstantNode(1));
			//在分数中
			ConstantNode two = new ConstantNode(2);
			// Both the 2 and the sqrt(u) factor carry IsNegative(true), which the existing
			// comments tie to the fraction, giving 1/(2·sqrt(u)). Example: u = x² at x = 3 gives
			// 1/6 times the chain factor 6, which is 1.
			two.IsNegative(true);
			//1/2
			group.Factors().Add(two);

			//f(x)
			SqrtFunction root = new SqrtFunction(new List<Expression>() { operand.Copy() });
			root.IsNegative(true);

			// 1/(2*sqrt(x))
			group.Factors().Add(root);

			return new ResultNode(new Expression(group).Multiply(operand.SelectSymbol(Attr), false));
		}

		#endregion
	}
}
