/*
 * Represents a sum of ExpressionGroup terms, each holding factors, with parsing, formatting,
 * arithmetic, simplification and numeric solving over that list. Parse walks the text with
 * MathConverter helpers, adding factors to the current group and opening new groups at term
 * boundaries, with function names resolved through Operation.Create. The arithmetic methods work
 * on a copy unless reduceOriginal is true: Add2 and Subtract append terms, Multiply pairs them,
 * and Power wraps the whole expression. SimplifyPass repeats flatten, prepare, expand, combine and
 * zero removal until the string form stops changing. SolveFor runs a Newton solver on the single
 * symbol, using SelectSymbol's result as the slope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using App.Validation;
using Dialogs;
using Localization;

namespace Expressions
{
    internal class Expression : IDescribable
    {
        //0 or more
        private List<ExpressionGroup> terms = new List<ExpressionGroup>();

        /// <summary>
        /// Returns the live list, not a copy; Parse, the arithmetic methods and SimplifyPass change
        /// it in place, and the setter stores the given list as is.
        /// </summary>
        public List<ExpressionGroup> Terms()
        {
            return terms;
        }
        public void Terms(List<ExpressionGroup> value)
        {
            terms = value;
        }

        public Expression() { }
        public Expression(string expressionText)
        {
            Parse(expressionText);
        }
        /// <summary>
        /// Stores expr.Copy() rather than expr itself, as the list constructor does for each group.
        /// </summary>
        public Expression(ExpressionGroup expr)
        {
            Terms().Add(expr.Copy());
        }

        public Expression(List<ExpressionGroup> expressions)
        {
            foreach (ExpressionGroup expr in expressions)
            {
                Terms().Add(expr.Copy());
            }
        }

        public Expression(double val)
        {
            terms = new List<ExpressionGroup>();
            ExpressionGroup part = new ExpressionGroup();

            // The sign goes on the group and the constant keeps the magnitude: -2.5 gives a group
            // marked negative holding a ConstantNode of 2.5.
            if (val < 0)
            {
                part.MarkNegative();
            }
            part.Factors().Add(new ConstantNode(Math.Abs(val)));

            Terms().Add(part);
        }
        public static explicit operator Expression(double val)
        {
            return new Expression(val);
        }
        public static explicit operator Expression(string expr)
        {
            return new Expression(expr);
        }

        /// <summary>
        /// All five operators pass reduceOriginal false, so the left operand is copied rather than
        /// changed.
        /// </summary>
        public static Expression operator +(Expression left, Expression right)
        {
            return left.Add2(right, false);
        }
        public static Expression operator -(Expression left, Expression right)
        {
            return left.Subtract(right, false);
        }
        public static Expression operator *(Expression left, Expression right)
        {
            return left.Multiply(right, false);
        }
        public static Expression operator /(Expression left, Expression right)
        {
            return left.Divide(right, false);
        }
        public static Expression operator ^(Expression left, Expression right)
        {
            return left.Power(right, false);
        }

        public static bool operator ==(Expression left, Expression right)
        {
            // A null left equals only a null right; otherwise Equals decides, and it returns false
            // for a null right.
            if (left is null)
            {
                return right is null;
            }
            return left.Equals(right);
        }
        public static bool operator !=(Expression left, Expression right)
        {
            return !(left == right);
        }

        public void Parse(string input)
        {
            // Parsing replaces any earlier terms and starts with one group, which the first
            // Consume call receives before the loop.
            Terms().Clear();
            ExpressionGroup part = new ExpressionGroup();
            Terms().Add(part);
            input = MathConverter.Consume(input, part);
            while (input.Length > 0)
            {
                // Each branch adds a factor or group and continues with the text returned by its
                // Consume calls or pattern match, until no text is left. The paired Consume calls
                // pass the same node first as IExpression and then as its own type.
                if (MathConverter.IsGroupingStart(input))
                {
                    Grouping grouping = new Grouping();
                    part.Factors().Add(grouping);
                    input = MathConverter.Consume(input, (IExpression)grouping);
                    input = MathConverter.Consume(input, grouping);
                }
                else if (MathConverter.IsNumberStart(input))
                {
                    ConstantNode number = new ConstantNode();
                    part.Factors().Add(number);
                    input = MathConverter.Consume(input, (IExpression)number);
                    input = MathConverter.Consume(input, number);
                }
                else if (MathConverter.IsNegationStart(input))
                {
                    Negation negation = new Negation();
                    part.Factors().Add(negation);
                    input = MathConverter.Consume(input, (IExpression)negation);
                    input = MathConverter.Consume(input, negation);
                }
                else if (MathConverter.IsResultStart(input))
                {
                    ResultNode result = new ResultNode();
                    part.Factors().Add(result);
                    input = MathConverter.Consume(input, (IExpression)result);
                    input = MathConverter.Consume(input, result);
                }
                else if (input.StartsWith(StringTable.SuperscriptMarker()) || input.StartsWith(StringTable.CachedText348()))
                {
                    // A bound marker with no factor before it is dropped one character at a time;
                    // otherwise the bounds attach to the latest factor of the current group.
                    if (part.Factors().Count == 0)
                    {
                        input = input.Substring(1);
                    }
                    else
                    {
                        input = ParseBounds(input, part.Factors()[part.Factors().Count - 1]);
                    }
                }
                else if (MathConverter.IsTermStart(input))
                {
                    part = new ExpressionGroup();
                    Terms().Add(part);
                    input = MathConverter.Consume(input, part);
                }
                else if (MathConverter.IsFunctionStart(input))
                {
                    // A temporary ConstantNode takes the sign before the function name so it can
                    // be copied onto the operation; FunctionPattern group 1 is the name and group
                    // 2 the text after it.
                    ConstantNode sign = new ConstantNode();
                    input = MathConverter.Consume(input, (IExpression)sign);
                    Match match = MathConverter.FunctionPattern.Match(input);
                    String funcName = match.Groups[1].Value;

                    Operation operation = Operation.Create(funcName, new List<Expression>());

                    // Names that Operation.Create cannot map become a NamedOperation, so unknown
                    // functions still parse.
                    if (operation == null)
                    {
                        operation = new NamedOperation(funcName, new List<Expression>());
                    }

                    input = match.Groups[2].Value;

                    String inPreviousFormOfReducedInput;
                    // ParseBounds takes at most one superscript and then one subscript per call,
                    // so it repeats until the text stops changing, which accepts the bounds in
                    // either order.
                    do
                    {
                        inPreviousFormOfReducedInput = input;
                        input = ParseBounds(input, operation);
                    } while (!inPreviousFormOfReducedInput.Equals(input));

                    string[] functionArgsOrMatrixArgsAndWhatsLeftInInput;
                    // RawArgumentFunctions take all remaining text as argument text and leave
                    // CachedText54 as the remainder; other functions take the bracketed part from
                    // SplitBracket and keep what follows.
                    if (MathConverter.RawArgumentFunctions.Contains(funcName))
                    {
                        functionArgsOrMatrixArgsAndWhatsLeftInInput = new String[] { input, StringTable.CachedText54() };
                    }
                    else
                    {
                        functionArgsOrMatrixArgsAndWhatsLeftInInput = MathConverter.SplitBracket(input);
                    }

                    // The argument text is cleaned, split at CachedText80 separators, and each
                    // piece is parsed recursively into its own Expression.
                    List<Expression> args = MathConverter.SplitArguments(MathConverter.Clean(functionArgsOrMatrixArgsAndWhatsLeftInInput[0]),
                        StringTable.CachedText80()).Select(p => new Expression(p)).ToList();
                    operation.Operands().AddRange(args);
                    operation.IsNegative(sign.IsNegative());

                    part.Factors().Add(operation);

                    input = functionArgsOrMatrixArgsAndWhatsLeftInInput[1];
                }
                else if (MathConverter.TextPattern.Match(input).Success)
                {
                    // Text opens its own group unless the current group is still empty; pattern
                    // group 2 becomes the text and group 3 is what remains.
                    if (part.Factors().Count > 0)
                    {
                        part = new ExpressionGroup();
                        Terms().Add(part);
                    }
                    TextValue textValue = new TextValue();
                    part.Factors().Add(textValue);
                    input = MathConverter.Consume(input, (IExpression)textValue);
                    Match match = MathConverter.TextPattern.Match(input);
                    textValue.Text = match.Groups[2].Value;

                    input = match.Groups[3].Value;
                }
                else
                {
                    string character = input[0].ToString();
                    // A suffix marker attaches to the first factor of the current group, not the
                    // last.
                    if (character.Equals(StringTable.SuffixMarker()) && part.Factors().Count > 0)
                    {
                        part.Factors()[0].AppendSuffix(character);
                        input = input.Substring(1);
                    }

                    else
                    {
                        // Any other character becomes a TextValue in a group of its own, and a
                        // fresh group follows so later factors never join it; this can leave an
                        // empty group at the end.
                        if (part.Factors().Count > 0)
                        {
                            part = new ExpressionGroup();
                            Terms().Add(part);
                        }

                        part.Factors().Add(new TextValue(input[0].ToString()));
                        part = new ExpressionGroup();
                        Terms().Add(part);
                        input = input.Substring(1);
                    }
                }
            }
        }

        /// <summary>
        /// Superscript is checked before subscript. A marker that is present is removed, but a
        /// bound is set only when text follows: SplitBracket splits off the bracketed content,
        /// which is cleaned and parsed as a new Expression.
        /// </summary>
        public static string ParseBounds(string input, IExpression part)
        {
            if (input.StartsWith(StringTable.SuperscriptMarker()))
            {
                input = input.Substring(1);
                if (input.Length > 0)
                {
                    string[] split = MathConverter.SplitBracket(input);
                    part.Superscript(new Expression(MathConverter.Clean(split[0])));
                    input = split[1];
                }
            }
            if (input.StartsWith(StringTable.CachedText348()))
            {
                input = input.Substring(1);
                if (input.Length > 0)
                {
                    string[] split = MathConverter.SplitBracket(input);
                    part.Subscript(new Expression(MathConverter.Clean(split[0])));
                    input = split[1];
                }
            }

            return input;
        }



        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = Terms().Count, j = 0; j < i; j++)
            {
                // Format gets the term's index, except that a term after a separator term gets 0,
                // so it formats as if it began the expression. Example: terms a, separator, b, c
                // get positions 0, 1, 0, 3.
                int position = j;
                if (j > 0 && Terms()[j - 1].IsSeparator())
                {
                    position = 0;
                }
                sb.Append(Terms()[j].Format(position));
            }

            return MathConverter.Clean(sb.ToString());
        }

        public string ToPlainText()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = Terms().Count, j = 0; j < i; j++)
            {
                int position = j;
                if (j > 0 && Terms()[j - 1].IsSeparator())
                {
                    position = 0;
                }
                sb.Append(Terms()[j].FormatPlain(position));
            }

            return MathConverter.Clean(sb.ToString());
        }
        public List<string> GetSymbols()
        {
            List<string> ret = new List<string>();
            foreach (ExpressionGroup term in Terms())
            {
                ret.AddRange(term.GetVariables());
            }
            // Duplicates across terms are removed and the result is sorted with the default string
            // comparer.
            return ret.Distinct().OrderBy(a => a).ToList();
        }

        public double Evaluate()
        {
            double ret = 0.0;
            foreach (ExpressionGroup term in Terms())
            {
                ret += term.Evaluate();
            }
            return ret;
        }

        public double EvaluateWith(Dictionary<string, double> otherMap)
        {
            double ret = 0;
            foreach (ExpressionGroup term in Terms())
            {
                ret += term.EvaluateWith(otherMap);
            }
            return ret;
        }



        public int EvaluateInt()
        {
            // Convert.ToInt32 rounds to the nearest integer with ties going to the even one, so
            // 2.5 gives 2 and 3.5 gives 4; it throws OverflowException for NaN or values outside
            // Int32 range.
            return Convert.ToInt32(Evaluate());
        }

        public bool IsMonomialSum()
        {

            // An empty expression is not a monomial sum.
            if (Terms().Count == 0)
            {
                return false;
            }
            foreach (ExpressionGroup term in Terms())
            {
                if (!term.IsMonomial())
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsPureVariable()
        {
            // These single-term tests are false for zero or several terms, even if the terms would
            // simplify to one.
            if (Terms().Count != 1)
            {
                return false;
            }
            return Terms()[0].IsPureVariable();
        }
        public bool IsPureNumber()
        {
            if (Terms().Count != 1)
            {
                return false;
            }
            return Terms()[0].IsPureNumber();
        }
        public bool IsFunction()
        {
            if (Terms().Count != 1)
            {
                return false;
            }
            return Terms()[0].IsFunction();
        }
        public bool IsSingleSymbol()
        {
            if (Terms().Count != 1)
            {
                return false;
            }
            return Terms()[0].IsSingleSymbol();
        }
        public bool IsNegative()
        {
            if (Terms().Count != 1)
            {
                return false;
            }
            return Terms()[0].IsNegative();
        }
        public bool IsConstantTerm()
        {
            if (Terms().Count != 1)
            {
                return false;
            }
            return Terms()[0].IsPureNumber();
        }
        public bool IsFraction()
        {
            if (Terms().Count != 1)
            {
                return false;
            }
            return Terms()[0].IsFraction();
        }
        public bool IsZero()
        {
            // Exact double comparison; IsPureNumber first limits this to a single numeric term.
            return IsPureNumber() && Evaluate() == 0;
        }
        public bool IsOne()
        {
            return IsPureNumber() && Evaluate() == 1;
        }
        public bool IsInteger()
        {
            if (!IsPureNumber())
            {
                return false;
            }
            double val = Evaluate();
            // Whole numbers outside Int32 range, infinite and NaN values are not integers here,
            // since EvaluateInt has to convert an integer to Int32.
            return val >= int.MinValue && val <= int.MaxValue && Math.Floor(val) == val;
        }
        public bool IsPositiveInteger()
        {
            if (!IsInteger())
            {
                return false;
            }
            return Evaluate() > 0;
        }
        public bool IsNormalized()
        {
            foreach (ExpressionGroup term in Terms())
            {
                if (!term.IsNormalized())
                {
                    return false;
                }
            }
            return true;
        }
        public Expression Copy()
        {
            Expression expression = new Expression();
            foreach (ExpressionGroup term in Terms())
            {
                expression.Terms().Add(term.Copy());
            }
            return expression;
        }
        /// <summary>
        /// This overload returns nothing and changes the terms in place through Substitute, unlike
        /// the double-valued overload, which returns a sum.
        /// </summary>
        public void EvaluateWith(Dictionary<string, object> otherMap)
        {
            foreach (ExpressionGroup term in Terms())
            {
                term.Substitute(otherMap);
            }
        }

        public Expression Normalize()
        {
            // Negates every term of this instance in place and returns it; Subtract calls it only
            // on a copy of its argument.
            foreach (ExpressionGroup term in Terms())
            {
                term.Negate();
            }
            return this;
        }

        public Expression Add2(Expression expr, bool reduceOriginal = false)
        {
            // Terms are concatenated without combining, so two terms plus three terms gives five
            // until a simplify pass merges any that can combine.
            Expression result = reduceOriginal ? this : Copy();

            result.Terms().AddRange(expr.Copy().Terms());

            return result;
        }
        public Expression Subtract(Expression expr, bool reduceOriginal = false)
        {
            Expression result = reduceOriginal ? this : Copy();
            result.Terms().AddRange(expr.Copy().Normalize().Terms());
            return result;
        }

        public Expression Multiply(Expression expr, bool reduceOriginal = false)
        {
            Expression result = reduceOriginal ? this : Copy();
            // Every term is paired with every term of expr, so 2 terms times 3 gives 6 product
            // groups; an empty expr leaves the result with no terms.
            List<ExpressionGroup> products = new List<ExpressionGroup>();
            foreach (ExpressionGroup part in result.Terms())
            {
                foreach (ExpressionGroup epart in expr.Terms())
                {
                    products.Add(part.Multiply(epart, false));
                }
            }
            result.Terms().Clear();
            result.Terms().AddRange(products);
            return result;
        }

        public Expression Divide(Expression expr, bool reduceOriginal = false)
        {
            Expression result = reduceOriginal ? this : Copy();
            // An empty divisor returns the result unchanged. A single-term divisor divides each
            // term in place; with several terms, each term instead gets its own ResultNode holding
            // a copy of the whole divisor, with IsNegative(true) set.
            if (expr.Terms().Count == 0)
            {
                return result;
            }
            if (expr.Terms().Count == 1)
            {
                foreach (ExpressionGroup part in result.Terms())
                {
                    part.Divide(expr.Terms()[0], true);
                }
            }
            else
            {
                foreach (ExpressionGroup part in result.Terms())
                {
                    ResultNode divisor = new ResultNode(expr.Copy());
                    divisor.IsNegative(true);
                    part.Factors().Add(divisor);
                }
            }
            return result;
        }



        public Expression Power(Expression expr, bool reduceOriginal = false)
        {
            // An empty exponent returns this or a copy. Otherwise the result is one group holding
            // one ResultNode that wraps a copy of this expression, with a copy of the exponent as
            // its superscript.
            if (expr.Terms().Count == 0)
            {
                return reduceOriginal ? this : Copy();
            }
            ResultNode power = new ResultNode(Copy());
            power.Superscript(expr.Copy());
            Expression result = new Expression();
            ExpressionGroup group = new ExpressionGroup();
            group.Factors().Add(power);
            result.Terms().Add(group);

            // With reduceOriginal, this expression takes the new group, and the returned
            // Expression holds that same group object, so changes to that group are seen through
            // both.
            if (reduceOriginal)
            {
                Terms().Clear();
                Terms().AddRange(result.Terms());
            }
            return result;
        }

        public void FlattenTerms()
        {
            List<ExpressionGroup> flattened = new List<ExpressionGroup>();

            for (int i = Terms().Count, j = 0; j < i; j++)
            {
                ExpressionGroup part = Terms()[j];
                flattened.AddRange(part.Flatten());
            }
            Terms().Clear();
            Terms().AddRange(flattened);
        }

        public override bool Equals(object obj)
        {
            // Equal means the same term count and every term of each found in the other, in any
            // order. Duplicates are not counted, so terms a, a, b and a, b, b compare equal.
            if (obj == null || (obj.GetType() != GetType()))
            {
                return false;
            }
            Expression other = (Expression)obj;
            if (Terms().Count != other.Terms().Count)
            {
                return false;
            }
            for (int i = Terms().Count, j = 0; j < i; j++)
            {
                if (!Terms().Contains(other.Terms()[j]))
                {
                    return false;
                }
                if (!other.Terms().Contains(Terms()[j]))
                {
                    return false;
                }
            }
            return true;
        }

        public bool ContainsSymbol(string varname)
        {
            return GetSymbols().Contains(varname);
        }

        public Expression Simplify()
        {
            return this.SimplifyPass(0, new IEvalContext());
        }

        public Expression SimplifyPass(int precedence, IEvalContext context)
        {
            // The string form before the pass shows afterwards whether the pass changed anything.
            string oldString = ToString();
            FlattenTerms();

            // Terms are prepared one precedence level deeper than the expression, and
            // context.Track is called at this level before and after the pass.
            context.Track(precedence);
            foreach (ExpressionGroup term in Terms())
            {
                term.Prepare(precedence + 1, context);
            }
            ExpandTerms(precedence, context);

            // The term at i merges with the first later term it can combine with, and that term is
            // removed. While merges happen, i stays put so the merged term can absorb more; i
            // advances only when a scan finds nothing. Example: if terms 0, 2 and 3 combine, term
            // 0 absorbs term 2 (four terms become three), then the old term 3 (three become two),
            // then i moves on.
            int i = 0;
            while (i < Terms().Count - 1)
            { //Combine terms
                ExpressionGroup current = Terms()[i];
                int size = Terms().Count;
                for (int j = i + 1; j < size; j++)
                {
                    if (j < Terms().Count)
                    {
                        if (current.CanCombine(Terms()[j]))
                        {
                            current = current.Combine(Terms()[j]);
                            Terms()[i] = current;
                            Terms().RemoveAt(j);
                            break;
                        }
                    }
                }
                if (size == Terms().Count)
                {
                    i++;
                }
            }

            this.ForEachTerm(term => term.Reset());
            // Zero terms are dropped only when there are two or more terms and at least one
            // nonzero term survives, so an all-zero expression keeps its terms rather than
            // becoming empty.
            if (Terms().Count > 1)
            {
                List<ExpressionGroup> nonZero = new List<ExpressionGroup>();
                foreach (ExpressionGroup term in Terms())
                {
                    if (!term.IsZero())
                    {
                        nonZero.Add(term);
                    }
                }
                if (nonZero.Count != Terms().Count && nonZero.Count > 0)
                {
                    Terms().Clear();
                    Terms().AddRange(nonZero);
                }

            }
            context.Track(precedence);

            // The pass recurses with the same precedence and context until a pass leaves the
            // string form unchanged.
            if (ToString().Equals(oldString))
            {
                return this;
            }
            return SimplifyPass(precedence, context);
        }

        public Expression ExpandTerms(int precedence, IEvalContext context)
        {
            List<ExpressionGroup> expanded = new List<ExpressionGroup>();
            foreach (ExpressionGroup part in Terms())
            {
                // Each group expands into an Expression whose terms replace it, so one group can
                // become several terms.
                expanded.AddRange(part.Expand(precedence, context).Terms());
            }
            Terms().Clear();
            Terms().AddRange(expanded);
            return this;
        }

        public void SortTerms()
        {
            foreach (ExpressionGroup part in Terms())
            {
                part.SortFactors();
            }
            // Terms are ordered by descending degree, and ties by their Format(2) strings.
            Terms().Sort((a, b) =>
            {
                int degreeA = a.GetDegree();
                int degreeB = b.GetDegree();
                if (degreeA != degreeB)
                {
                    return degreeB.CompareTo(degreeA);
                }
                return a.Format(2).CompareTo(b.Format(2));
            });
        }

        public int GetMaxDegree()
        {
            // -1 marks an expression that is not normalized, but an expression with no terms also
            // gives -1.
            if (!IsNormalized())
            {
                return -1;
            }
            int max = -1;
            foreach (ExpressionGroup part in Terms())
            {
                max = Math.Max(max, part.GetDegree());
            }
            return max;
        }

        public void ForEachTerm(Action<ExpressionGroup> action)
        {
            foreach (ExpressionGroup term in Terms())
            {
                action?.Invoke(term);
            }
        }

        public Expression SelectSymbol(string variable)
        {
            Expression ret = new Expression();
            foreach (ExpressionGroup term in Terms())
            {
                ret.Terms().Add(term.SelectSymbol(variable));
            }

            return ret;
        }

        public double SolveFor(double val)
        {
            SolverContext solver = new SolverContext();

            solver.expression = this;
            List<string> symbols = GetSymbols();

            // Only a single-symbol expression can be solved; none, or two or more, gives NaN.
            if (symbols.Count == 0)
            {
                return double.NaN;
            }

            if (symbols.Count > 1)
            {
                return double.NaN;
            }

            solver.variableName = symbols[0];
            solver.variables = new Dictionary<string, double>();

            // The simplified SelectSymbol result for the symbol is what EvaluateValueAndSlope
            // returns as the slope.
            solver.derivative = SelectSymbol(solver.variableName);
            solver.derivative = solver.derivative.SimplifyPass(0, new IEvalContext());

            NewtonSolver newton = new NewtonSolver(10);

            // The solver starts from val; the root is returned only when the solver reports
            // convergence, otherwise NaN.
            double root = newton.Solve(solver.EvaluateValueAndSlope, val);
            if (newton.Converged())
            {
                return root;
            }
            else
            {
                return double.NaN;
            }
        }

        public string GetLabel()
        {
            foreach (ExpressionGroup term in Terms())
            {
                string label = term.GetLabel();
                if (!string.IsNullOrEmpty(label))
                {
                    return label;
                }
            }
            return StringTable.CachedText54();
        }

        public Dictionary<string, Expression> ParseAssignment()
        {
            Dictionary<string, Expression> assignments = new Dictionary<string, Expression>();
            string text = ToString();
            // The match runs on the formatted string; group 1 becomes the key and group 3 is
            // reparsed as the value, so the result has one entry on a match and is empty
            // otherwise.
            Match match = MathConverter.AssignmentPattern.Match(text);
            if (match.Success)
            {
                assignments[match.Groups[1].Value] = new Expression(match.Groups[3].Value);
            }
            return assignments;
        }

        /// <summary>
        /// Carries the state that SolveFor hands to the Newton solver; one variables dictionary
        /// serves every evaluation.
        /// </summary>
        private sealed class SolverContext
        {
            public Dictionary<string, double> variables;
            public string variableName;
            public Expression expression;
            public Expression derivative;

            internal Tuple<double, double> EvaluateValueAndSlope(double value)
            {
                // Each call overwrites the variable's entry and returns the pair (value, slope) at
                // that point, both evaluated with the same dictionary.
                variables[variableName] = value;
                return new Tuple<double, double>(expression.EvaluateWith(variables), derivative.EvaluateWith(variables));
            }
        }
    }
}
