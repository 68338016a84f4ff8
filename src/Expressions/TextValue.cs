using System;
using System.Collections.Generic;
using Dialogs;
using Localization;

namespace Expressions
{
	/// <summary>
	/// 文本结构
	/// </summary>
	internal partial class TextValue : IExpression
	{
		#region Attributes

		private string name;

		#region Text

		/// <summary>
		/// 文本
		/// </summary>
		public string Text
		{
			// Text is stored in the name field, so Text and name always hold the same value.
			get { return name; }
			set { name = value; }
		}

		#endregion

		#endregion

		#region Construction

		/// <summary>
		/// 空建构函数
		/// </summary>
		public TextValue() : base()
		{
			// Default text comes from the string table; the text constructor overwrites it right
			// after.
			name = StringTable.CachedText54();
		}

		/// <summary>
		/// 使用指定的参数初始化新实例
		/// </summary>
		public TextValue(string text) : this()
		{
			Text = text;
		}

		#endregion

		#region Functions

		/// <summary>
		/// 转化为字符串(Name)
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Text;
		}

		/// <summary>
		/// 转化为字符串(Print)
		/// </summary>
		/// <returns></returns>
		public override string ToPlainString()
		{
			return Text;
		}

		/// <summary>
		/// 获取数值
		/// </summary>
		/// <returns></returns>
		public override double Evaluate()
		{
			// Text has no numeric value. NaN carries through any arithmetic that uses it.
			return double.NaN;
		}

		/// <summary>
		/// 使用指定的变量列表获取数值
		/// </summary>
		/// <param name="parameters">变量列表</param>
		/// <returns></returns>
		public override double Evaluate(Dictionary<string, double> parameters)
		{
			return double.NaN;
		}

		/// <summary>
		/// 创建自己的副本
		/// </summary>
		/// <returns></returns>
		public override IExpression Clone()
		{
			return new TextValue(Text);
		}

		/// <summary>
		/// 获取变量列表
		/// </summary>
		/// <returns></returns>
		public override List<string> GetVariables()
		{
			return new List<string>();
		}

		/// <summary>
		/// 是否为常量
		/// </summary>
		/// <returns></returns>
		public override bool IsConstant()
		{
			// Never constant, so a text value is not folded into a number.
			return false;
		}

		/// <summary>
		/// 比较指定对象是否和自己相等
		/// </summary>
		/// <param name="Object">需要进行比较的对象</param>
		/// <returns></returns>
		public override bool Equals(object Object)
		{
			if (Object == null || Object.GetType() != GetType())
			{
				return false;
			}

			TextValue other = (TextValue)Object;

			// This is an exact, case-sensitive string comparison. It throws if this instance's
			// Text was set to null.
			return Text.Equals(other.Text);
		}

		/// <summary>
		/// 将当前实例的值转换为哈希代码
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// The same for every instance, so the hash never depends on Text and does not change
			// when Text is set.
			return 5;
		}

		/// <summary>
		/// 对指定变量求导
		/// </summary>
		/// <returns></returns>
		public override IExpression Derive(string Attr)
		{
			// The derivative of text is a new text node with the same text, not the constant 0.
			return new TextValue(Text);
		}
		#endregion
	}
}
