using System;
using System.Collections.Generic;
using App.Validation;
using Expressions;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The expression engine. Its parser reads numbers and one-letter symbols written side by side;
	/// signs, bounds, brackets and function names are hidden-string markers, so sums, powers and
	/// functions are built with the engine's own operators and nodes, as the parser would hand them over.
	/// </summary>
	public class ExpressionTests
	{
		private static Expression X => new Expression("x");
		private static Expression Num(double value) => new Expression(value);
		private static Expression Fn(Operation function) => new Expression(new ExpressionGroup(function));
		private static List<Expression> Arg(Expression argument) => new List<Expression> { argument };

		/// <summary>
		/// A number with a power, as the parser's bound marker attaches it: 2^x parsed.
		/// </summary>
		private static Expression NumberToThe(double number, Expression power)
		{
			var factor = new ConstantNode(number);
			factor.Superscript(power);
			return new Expression(new ExpressionGroup(factor));
		}

		private static double At(Expression expression, double x)
		{
			return expression.EvaluateWith(new Dictionary<string, double> { { "x", x } });
		}

		private static readonly Dictionary<string, Func<Expression>> Cases = new Dictionary<string, Func<Expression>>
		{
			{ "2-3*4", () => Num(2) - Num(3) * Num(4) },
			{ "8/2/2", () => Num(8) / Num(2) / Num(2) },
			{ "2*3^2", () => Num(2) * (Num(3) ^ Num(2)) },
			{ "-x^2", () => Num(0) - (X ^ Num(2)) },
			{ "1/x^2", () => Num(1) / (X ^ Num(2)) },
			{ "6/(1+x)", () => Num(6) / (Num(1) + X) },
			{ "2x3", () => new Expression("2x3") },
			{ "x^3", () => X ^ Num(3) },
			{ "1/x", () => Num(1) / X },
			{ "2^(3x)", () => Num(2) ^ new Expression("3x") },
			{ "x*sin(x)", () => X * Fn(new SinFunction(Arg(X))) },
			{ "tan(2x)", () => Fn(new TanFunction(Arg(new Expression("2x")))) },
			{ "tanh(2x)", () => Fn(new TanhFunction(Arg(new Expression("2x")))) },
			{ "sqrt(x^2+1)", () => Fn(new SqrtFunction(Arg((X ^ Num(2)) + Num(1)))) },
			{ "(x+1)/(x-1)", () => (X + Num(1)) / (X - Num(1)) },
			{ "2x+3x+x*x", () => new Expression("2x") + new Expression("3x") + X * X },
			{ "(x+1)^2", () => (X + Num(1)) ^ Num(2) },
			{ "(x+1)^2-(x-1)^2", () => ((X + Num(1)) ^ Num(2)) - ((X - Num(1)) ^ Num(2)) },
			{ "6x/3", () => new Expression("6x") / Num(3) },
			{ "3*2^x-2^x", () => Num(3) * NumberToThe(2, X) - NumberToThe(2, X) },
			{ "2^x+1", () => NumberToThe(2, X) + Num(1) },
			{ "2^x-8", () => NumberToThe(2, X) - Num(8) },
			{ "(2)^x-8", () => (Num(2) ^ X) - Num(8) },
			{ "x^2+1", () => (X ^ Num(2)) + Num(1) },
			{ "3", () => Num(3) },
			{ "x*y", () => new Expression("x") * new Expression("y") },
		};

		[Fact]
		public void SolvesForTheOneUnknown()
		{
			Assert.Equal(Math.Sqrt(2), ((X ^ Num(2)) - Num(2)).SolveFor(1), 9);
		}

		[Theory]
		[InlineData("2-3*4", 0, -10)]
		[InlineData("8/2/2", 0, 2)]
		[InlineData("2*3^2", 0, 18)]
		[InlineData("-x^2", 3, -9)]
		[InlineData("1/x^2", 2, 0.25)]
		[InlineData("6/(1+x)", 2, 2)]
		[InlineData("2x3", 5, 30)]
		public void EvaluatesByPrecedence(string name, double x, double expected)
		{
			Assert.Equal(expected, At(Cases[name](), x), 9);
		}

		[Theory]
		[InlineData("x^3", 2, 12)]
		[InlineData("1/x", 2, -0.25)]
		[InlineData("2^(3x)", 1, 16.635532333438686)]
		[InlineData("2^x+1", 3, 5.5451774444795623)]
		[InlineData("x*sin(x)", 0.7, 1.1796072183368298)]
		[InlineData("tan(2x)", 0.7, 69.230911156523316)]
		[InlineData("tanh(2x)", 0.7, 0.43230491805107338)]
		[InlineData("sqrt(x^2+1)", 0.7, 0.57346234436332832)]
		[InlineData("(x+1)/(x-1)", 2, -2)]
		public void DifferentiatesAndKeepsTheSlopeWhenSimplified(string name, double x, double expected)
		{
			Expression derivative = Cases[name]().SelectSymbol("x");
			Assert.Equal(expected, At(derivative, x), 6);
			Assert.Equal(expected, At(derivative.Simplify(), x), 6);
		}

		[Theory]
		[InlineData("2x+3x+x*x", 2)]
		[InlineData("(x+1)^2", 3)]
		[InlineData("(x+1)^2-(x-1)^2", 1)]
		[InlineData("6x/3", 1)]
		[InlineData("3*2^x-2^x", 1)]
		[InlineData("2^x+1", 2)]
		public void SimplifiesToLikeTermsWithTheSameValue(string name, int terms)
		{
			Expression expression = Cases[name]();
			double before = At(expression, 1.7);
			Expression simplified = expression.Copy().Simplify();
			Assert.Equal(terms, simplified.Terms().Count);
			Assert.Equal(before, At(simplified, 1.7), 9);
		}

		[Theory]
		[InlineData("2^x-8", 1, 3)]
		[InlineData("(2)^x-8", 1, 3)]
		[InlineData("x^2+1", 1, double.NaN)]
		[InlineData("3", 1, double.NaN)]
		[InlineData("x*y", 1, double.NaN)]
		public void SolverGivesNaNWhenItCannotConverge(string name, double start, double expected)
		{
			Assert.Equal(expected, Cases[name]().SolveFor(start), 9);
		}
	}
}
