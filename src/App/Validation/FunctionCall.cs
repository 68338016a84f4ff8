using System.Collections.Generic;
using System.Linq;
using Dialogs;
using Expressions;
using Localization;

namespace App.Validation
{
	/// <summary>
	/// 函数调用的结构
	/// </summary>
	internal class FunctionCall : Operation
	{
		#region Construction

		/// <summary>
		/// 空建构函数
		/// </summary>
		public FunctionCall() : base()
		{
		}

		/// <summary>
		/// 使用指定的参数初始化新实例
		/// </summary>
		/// <param name="parameters">参数对象</param>
		public FunctionCall(List<Expression> parameters) : this()
		{
			Operands().AddRange(parameters);
		}

		#endregion

		#region Functions

		/// <summary>
		/// 获取值
		/// </summary>
		/// <returns></returns>
		public override double Evaluate()
		{
			// A call has no numeric value here. NaN carries through any arithmetic, so an
			// expression that contains a call evaluates to NaN.
			return double.NaN;
		}

		/// <summary>
		/// 是否为常量
		/// </summary>
		/// <returns></returns>
		public override bool IsConstant()
		{
			// Reported as non-constant even when every argument is constant, so the call is never
			// folded into a number.
			return false;
		}

		/// <summary>
		/// 使用指定的变量列表,获取值
		/// </summary>
		/// <param name="parameters">变量列表</param>
		/// <returns></returns>
		public override double Evaluate(Dictionary<string, double> parameters)
		{
			return double.NaN;
		}

		/// <summary>
		/// 对指定变量求导
		/// </summary>
		/// <returns></returns>
		public override IExpression Derive(string Attr)
		{
			// The derivative stays a FunctionCall node and is not expanded into a formula.
			return new FunctionCall(ChildrenNamed(Attr));
		}

		/// <summary>
		/// 替换指定的变量
		/// </summary>
		/// <param name="symbol">变量</param>
		/// <returns></returns>
		public override IExpression Substitute(string symbol)
		{
			return ReplaceSymbol(symbol);
		}

		/// <summary>
		/// 转化为字符串(Name)
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			//初始字符串
			string exp = GetKeyword();

			//如果参数列表无内容
			if (Operands().Count == 0)
			{
				// With no arguments only the keyword is returned, with no brackets or separators.
				return exp;
			}

			// 函数 参数1,... 参数N
			return exp + StringTable.math_add() + string.Join(StringTable.CachedText80(), Operands().Select(n => n.ToPlainText())) + StringTable.CachedText323();
		}

		/// <summary>
		/// 转化为字符串(Print)
		/// </summary>
		/// <returns></returns>
		public override string ToPlainString()
		{
			//初始字符串
			string exp = GetKeyword();

			//如果参数列表无内容
			if (Operands().Count == 0)
			{
				return exp;
			}

			// 函数 参数1,... 参数N
			return exp + string.Join(StringTable.CachedText80(), Operands().Select(n => n.ToString()));
		}

		/// <summary>
		/// 转化为字符串(Print)
		/// </summary>
		/// <returns></returns>
		public override string FormatWithDepth(int indents)
		{
			// The subscript is appended before the exponent here; ToPlainString(int) appends them
			// in the reverse order.
			string exp = StringTable.CachedText93() + GetKeyword();

			//底数
			if (Subscript() != null)
			{
				exp += StringTable.cube() + MathConverter.ToDisplay(Subscript().ToPlainText()) + StringTable.CachedText323();
			}

			//指数
			if (Superscript() != null)
			{
				exp += StringTable.exponent() + MathConverter.ToDisplay(Superscript().ToPlainText()) + StringTable.CachedText323();
			}

			//如果参数列表无内容
			if (Operands().Count == 0)
			{
				return exp;
			}

			//函数 参数1,... 参数N
			exp += StringTable.math_add() + string.Join(StringTable.CachedText80(), Operands().Select(n => n.ToPlainText())) + StringTable.CachedText323();

			return exp;
		}

		/// <summary>
		/// 转化为字符串(Print)
		/// </summary>
		/// <returns></returns>
		public override string ToPlainString(int indents)
		{
			//前半段
			string prefix = GetKeyword();

			//获取上下标和格式
			Refresh();

			//有设置指数上标
			if (Superscript() != null)
			{
				// The exponent is appended before the subscript, the reverse of FormatWithDepth.
				prefix += StringTable.CachedText244() + Superscript().ToString() + StringTable.CachedText243();
			}

			//有设置底数下标
			if (Subscript() != null)
			{
				prefix += StringTable.CachedText245() + Subscript().ToString() + StringTable.CachedText243();
			}

			//参数列表
			if (Operands().Count > 0)
			{
				prefix += StringTable.dollar1() + string.Join(StringTable.CachedText80(), Operands().Select(n => n.ToString())) + StringTable.CachedText243();
			}

			// Vertical layout always gets its prefix. Otherwise a prefix is added only when
			// indents > 0, so a top-level call has none.
			if (!IsNegative())
			{
				if (indents > 0)
				{
					prefix = StringTable.CachedText255() + prefix;
				}
			}
			else
			{
				prefix = StringTable.CachedText92() + prefix;
			}


			return prefix;
		}

		#endregion
	}
}
