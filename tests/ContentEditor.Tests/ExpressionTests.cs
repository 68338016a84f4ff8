using System;
using System.Collections.Generic;
using System.IO;
using App.Validation;
using Dialogs;
using Editor;
using Localization;
using Expressions;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The expression engine. Typed notation goes through MathConverter and the parser; function
	/// names are hidden strings, so functions are built with the engine's own nodes.
	/// </summary>
	[Collection("AppEnvironment")]
	public class ExpressionTests
	{
		private static Expression X => Typed("x");
		private static Expression Typed(string text) => new Expression(MathConverter.Convert(text));
		private static Expression Num(double value) => new Expression(value);
		private static Expression Fn(Operation function) => new Expression(new ExpressionGroup(function));
		private static List<Expression> Arg(Expression argument) => new List<Expression> { argument };

		private static double At(Expression expression, double x)
		{
			return expression.EvaluateWith(new Dictionary<string, double> { { "x", x } });
		}

		private static readonly Dictionary<string, Func<Expression>> Functions = new Dictionary<string, Func<Expression>>
		{
			{ "x*sin(x)", () => X * Fn(new SinFunction(Arg(X))) },
			{ "tan(2x)", () => Fn(new TanFunction(Arg(Typed("2x")))) },
			{ "tanh(2x)", () => Fn(new TanhFunction(Arg(Typed("2x")))) },
			{ "sqrt(x^2+1)", () => Fn(new SqrtFunction(Arg(Typed("x^2+1")))) },
		};

		private static Expression Case(string text)
		{
			return Functions.ContainsKey(text) ? Functions[text]() : Typed(text);
		}

		[Fact]
		public void PlaceholderInAQuestionShowsItsValue()
		{
			// QuestionFormatter runs the installed setup script first.
			PackageFixture.ReadShippedSetupScript();
			string html = QuestionFormatter.FormatText("Find $$ (1+2)*3 - 4/8 $$ now", null, true);
			Assert.Contains("Find 8.5 now", html);
			Assert.Contains("is 9 now", QuestionFormatter.FormatText("It is $$ 2^3 + 1 $$ now", null, true));
			// A raw script between the one-character delimiters runs as it is.
			Assert.Contains("is 3 now", QuestionFormatter.FormatText("It is $$`Math.max(2, 3)`$$ now", null, true));
		}

		[Fact]
		public void PreviewWithItsHighlightedWordsShowsAPlaceholdersValue()
		{
			PackageFixture.ReadShippedSetupScript();
			// HtmlPreviewPanel formats the question with the highlighter of the words the dictionary lacks.
			var highlighter = new TermHighlighter(new HashSet<string> { "is" });
			string html = QuestionFormatter.FormatText("It is $$ 2^3 + 1 $$ now", highlighter.Highlight, true);
			Assert.Contains(QuestionFormatter.WrapHeading("It") + " is 9 " + QuestionFormatter.WrapHeading("now"), html);
		}

		[Fact]
		public void SolvesForTheOneUnknown()
		{
			Assert.Equal(Math.Sqrt(2), Typed("x^2 - 2").SolveFor(1), 9);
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
			Assert.Equal(expected, At(Case(name), x), 9);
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
			Expression derivative = Case(name).SelectSymbol("x");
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
			Expression expression = Case(name);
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
			Assert.Equal(expected, Case(name).SolveFor(start), 9);
		}
	}
}
