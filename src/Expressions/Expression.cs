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
    /// <summary>
    /// A sum of terms; each ExpressionGroup is one term, an empty list is a valid empty expression.
    /// </summary>
    internal class Expression : IDescribable
    {
        //0 or more
        private List<ExpressionGroup> terms = new List<ExpressionGroup>();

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
        public Expression(ExpressionGroup expr)
        {
            // Groups passed in are copied so the new expression owns its terms.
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

            if (val < 0)
            {
                // Sign lives on the group and the constant stores the magnitude, e.g. -2.5 becomes
                // a negative group holding 2.5.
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

        public static Expression operator +(Expression expr2, Expression expr)
        {
            return expr2.Add2(expr, false);
        }
        public static Expression operator -(Expression expr2, Expression expr)
        {
            return expr2.Subtract(expr, false);
        }
        public static Expression operator *(Expression expr2, Expression expr)
        {
            return expr2.Multiply(expr, false);
        }
        public static Expression operator /(Expression expr2, Expression expr)
        {
            return expr2.Divide(expr, false);
        }
        public static Expression operator ^(Expression expr2, Expression expr)
        {
            return expr2.Power(expr, false);
        }

        public static bool operator ==(Expression expr2, Expression expr)
        {
            // Guards the null case before calling Equals, so null == null is true and no instance
            // method runs on null.
            if (expr2 is null)
            {
                return expr is null;
            }
            return expr2.Equals(expr);
        }
        public static bool operator !=(Expression expr2, Expression expr)
        {
            return !(expr2 == expr);
        }

        public void Parse(string input)
        {
            Terms().Clear();
            ExpressionGroup part = new ExpressionGroup();
            // Parsing always starts with one group, so even empty input yields a single empty
            // term.
            Terms().Add(part);
            input = MathConverter.Consume(input, part);
            while (input.Length > 0)
            {
                if (MathConverter.IsGroupingStart(input))
                {
                    Grouping grouping = new Grouping();
                    part.Factors().Add(grouping);
                    // Each node consumes input twice: first through the shared IExpression
                    // overload for sign and prefix, then through its own overload for its body.
                    input = MathConverter.Consume(input, (IExpression)grouping);
                    input = MathConverter.Consume(input, grouping);
                }
                else if (MathConverter.IsNumberStart(input))
                {
                    ConstantNode n = new ConstantNode();
                    part.Factors().Add(n);
                    input = MathConverter.Consume(input, (IExpression)n);
                    input = MathConverter.Consume(input, n);
                }
                else if (MathConverter.IsNegationStart(input))
                {
                    Negation n = new Negation();
                    part.Factors().Add(n);
                    input = MathConverter.Consume(input, (IExpression)n);
                    input = MathConverter.Consume(input, n);
                }
                else if (MathConverter.IsResultStart(input))
                {
                    ResultNode r = new ResultNode();
                    part.Factors().Add(r);
                    input = MathConverter.Consume(input, (IExpression)r);
                    input = MathConverter.Consume(input, r);
                }
                else if (input.StartsWith(StringTable.SuperscriptMarker()) || input.StartsWith(StringTable.CachedText348()))
                {
                    // A bound marker with nothing before it has nothing to attach to, so only the
                    // marker character is dropped.
                    if (part.Factors().Count == 0)
                    {
                        input = input.Substring(1);
                    }
                    else
                    {
                        // A bound attaches to the last factor parsed in the current term.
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
                    ConstantNode sign = new ConstantNode();
                    // The sign before a function name is read into a temporary constant and later
                    // moved to the function node.
                    input = MathConverter.Consume(input, (IExpression)sign);
                    Match match = MathConverter.FunctionPattern.Match(input);
                    String funcName = match.Groups[1].Value;

                    Operation expr = Operation.Create(funcName, new List<Expression>());

                    if (expr == null)
                    {
                        // Unknown names still parse, as a generic named operation, so input is
                        // never rejected for an unrecognised function.
                        expr = new NamedOperation(funcName, new List<Expression>());
                    }

                    input = match.Groups[2].Value;

                    String inPreviousFormOfReducedInput;
                    do
                    {
                        // Bounds are read repeatedly until input stops changing, so "name^a_b" and
                        // repeated markers are all taken.
                        inPreviousFormOfReducedInput = input;
                        input = ParseBounds(input, expr);
                    } while (!inPreviousFormOfReducedInput.Equals(input));

                    string[] functionArgsOrMatrixArgsAndWhatsLeftInInput;
                    if (MathConverter.RawArgumentFunctions.Contains(funcName))
                    {
                        // Raw-argument functions take all remaining input as one argument and
                        // leave nothing after.
                        functionArgsOrMatrixArgsAndWhatsLeftInInput = new String[] { input, StringTable.CachedText54() };
                    }
                    else
                    {
                        functionArgsOrMatrixArgsAndWhatsLeftInInput = MathConverter.SplitBracket(input);
                    }

                    List<Expression> args = MathConverter.SplitArguments(MathConverter.Clean(functionArgsOrMatrixArgsAndWhatsLeftInInput[0]),
                        StringTable.CachedText80()).Select(p => new Expression(p)).ToList();
                    expr.Operands().AddRange(args);
                    expr.IsNegative(sign.IsNegative());

                    part.Factors().Add(expr);

                    input = functionArgsOrMatrixArgsAndWhatsLeftInInput[1];
                }
                else if (MathConverter.TextPattern.Match(input).Success)
                {
                    // Text always starts its own term so it is never multiplied with earlier
                    // factors.
                    if (part.Factors().Count > 0)
                    {
                        part = new ExpressionGroup();
                        Terms().Add(part);
                    }
                    TextValue r = new TextValue();
                    part.Factors().Add(r);
                    input = MathConverter.Consume(input, (IExpression)r);
                    Match match = MathConverter.TextPattern.Match(input);
                    r.Text = match.Groups[2].Value;

                    input = match.Groups[3].Value;
                }
                else
                {
                    string s = input[0].ToString();
                    if (s.Equals(StringTable.SuffixMarker()) && part.Factors().Count > 0)
                    {
                        // A suffix attaches to the first factor of the current term, not the last.
                        part.Factors()[0].AppendSuffix(s);
                        input = input.Substring(1);
                    }

                    else
                    {
                        if (part.Factors().Count > 0)
                        {
                            part = new ExpressionGroup();
                            Terms().Add(part);
                        }

                        // Any other single character becomes its own text term, and a fresh term
                        // is opened so the next factor does not join it.
                        part.Factors().Add(new TextValue(input[0].ToString()));
                        part = new ExpressionGroup();
                        Terms().Add(part);
                        input = input.Substring(1);
                    }
                }
            }
        }

        public static string ParseBounds(string input, IExpression part)
        {
            if (input.StartsWith(StringTable.SuperscriptMarker()))
            {
                // Only the marker is dropped when nothing follows, so a trailing marker leaves no
                // bound.
                input = input.Substring(1);
                if (input.Length > 0)
                {
                    string[] i = MathConverter.SplitBracket(input);
                    part.Superscript(new Expression(MathConverter.Clean(i[0])));
                    input = i[1];
                }
            }
            if (input.StartsWith(StringTable.CachedText348()))
            {
                input = input.Substring(1);
                if (input.Length > 0)
                {
                    string[] j = MathConverter.SplitBracket(input);
                    part.Subscript(new Expression(MathConverter.Clean(j[0])));
                    input = j[1];
                }
            }

            return input;
        }



        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = Terms().Count, j = 0; j < i; j++)
            {
                int jj = j;
                // A term after a separator is formatted as if first, so it gets no leading joiner.
                if (j > 0 && Terms()[j - 1].IsSeparator())
                {
                    jj = 0;
                }
                sb.Append(Terms()[j].Format(jj));
            }

            return MathConverter.Clean(sb.ToString());
        }

        public string ToPlainText()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = Terms().Count, j = 0; j < i; j++)
            {
                int jj = j;
                if (j > 0 && Terms()[j - 1].IsSeparator())
                {
                    jj = 0;
                }
                sb.Append(Terms()[j].FormatPlain(jj));
            }

            return MathConverter.Clean(sb.ToString());
        }
        public List<string> GetSymbols()
        {
            List<string> ret = new List<string>();
            foreach (ExpressionGroup ie in Terms())
            {
                ret.AddRange(ie.GetVariables());
            }
            return ret.Distinct().OrderBy(a => a).ToList();
        }

        public double Evaluate()
        {
            double ret = 0.0;
            foreach (ExpressionGroup ie in Terms())
            {
                ret += ie.Evaluate();
            }
            return ret;
        }

        public double EvaluateWith(Dictionary<string, double> otherMap)
        {
            double ret = 0;
            foreach (ExpressionGroup ie in Terms())
            {
                ret += ie.EvaluateWith(otherMap);
            }
            return ret;
        }



        public int EvaluateInt()
        {
            // Rounds to the nearest integer with banker's rounding, e.g. 2.5 gives 2; values
            // beyond Int32 range throw.
            return Convert.ToInt32(Evaluate());
        }

        public bool IsMonomialSum()
        {

            if (Terms().Count == 0)
            {
                return false;
            }
            foreach (ExpressionGroup ie in Terms())
            {
                if (!ie.IsMonomial())
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsPureVariable()
        {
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
            foreach (ExpressionGroup ie in Terms())
            {
                if (!ie.IsNormalized())
                {
                    return false;
                }
            }
            return true;
        }
        public Expression Copy()
        {
            Expression expression = new Expression();
            foreach (ExpressionGroup ie in Terms())
            {
                expression.Terms().Add(ie.Copy());
            }
            return expression;
        }
        public void EvaluateWith(Dictionary<string, object> otherMap)
        {
            foreach (ExpressionGroup ie in Terms())
            {
                ie.Substitute(otherMap);
            }
        }

        public Expression Normalize()
        {
            foreach (ExpressionGroup ie in Terms())
            {
                // Despite the name, this flips the sign of every term in place, which Subtract
                // uses.
                ie.Negate();
            }
            return this;
        }

        public Expression Add2(Expression expr, bool reduceOriginal = false)
        {
            Expression r = reduceOriginal ? this : Copy();

            r.Terms().AddRange(expr.Copy().Terms());

            return r;
        }
        public Expression Subtract(Expression expr, bool reduceOriginal = false)
        {
            Expression r = reduceOriginal ? this : Copy();
            // Subtraction appends the negated copy of each term; like terms are only merged by
            // SimplifyPass.
            r.Terms().AddRange(expr.Copy().Normalize().Terms());
            return r;
        }

        public Expression Multiply(Expression expr, bool reduceOriginal = false)
        {
            Expression r = reduceOriginal ? this : Copy();
            List<ExpressionGroup> codeArray = new List<ExpressionGroup>();
            foreach (ExpressionGroup part in r.Terms())
            {
                foreach (ExpressionGroup epart in expr.Terms())
                {
                    // Full distribution: m terms times n terms give m·n groups, e.g. (a+b)(c+d)
                    // gives four.
                    codeArray.Add(part.Multiply(epart, false));
                }
            }
            r.Terms().Clear();
            r.Terms().AddRange(codeArray);
            return r;
        }

        public Expression Divide(Expression expr, bool reduceOriginal = false)
        {
            Expression r = reduceOriginal ? this : Copy();
            // Dividing by an empty expression leaves the value unchanged rather than failing.
            if (expr.Terms().Count == 0)
            {
                return r;
            }
            if (expr.Terms().Count == 1)
            {
                foreach (ExpressionGroup part in r.Terms())
                {
                    // A single-term divisor is divided into each term in place.
                    part.Divide(expr.Terms()[0], true);
                }
            }
            else
            {
                foreach (ExpressionGroup part in r.Terms())
                {
                    // A multi-term divisor is attached as a negated result node in each term; the
                    // meaning of that flag rests on ResultNode.
                    ResultNode ep = new ResultNode(expr.Copy());
                    ep.IsNegative(true);
                    part.Factors().Add(ep);
                }
            }
            return r;
        }



        public Expression Power(Expression expr, bool reduceOriginal = false)
        {
            if (expr.Terms().Count == 0)
            {
                return reduceOriginal ? this : Copy();
            }
            // Base is wrapped as a whole with the exponent as its superscript; the power is not
            // expanded.
            ResultNode ep = new ResultNode(Copy());
            ep.Superscript(expr.Copy());
            Expression r = new Expression();
            ExpressionGroup np = new ExpressionGroup();
            np.Factors().Add(ep);
            r.Terms().Add(np);

            if (reduceOriginal)
            {
                Terms().Clear();
                Terms().AddRange(r.Terms());
            }
            return r;
        }

        public void FlattenTerms()
        {
            List<ExpressionGroup> codeArray = new List<ExpressionGroup>();

            for (int i = Terms().Count, j = 0; j < i; j++)
            {
                ExpressionGroup part = Terms()[j];
                codeArray.AddRange(part.Flatten());
            }
            Terms().Clear();
            Terms().AddRange(codeArray);
        }

        public override bool Equals(object obj)
        {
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
                // Terms are matched as a multiset-free set comparison in both directions, so order
                // does not matter but repeated terms are not counted.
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

        public Expression SimplifyPass(int precedence, IEvalContext wQue)
        {
            // The text before the pass is kept so the loop can stop once a pass changes nothing.
            string oldString = ToString();
            FlattenTerms();

            wQue.Track(precedence);
            foreach (ExpressionGroup part2 in Terms())
            {
                part2.Prepare(precedence + 1, wQue);
            }
            ExpandTerms(precedence, wQue);

            int i = 0;
            while (i < Terms().Count - 1)
            { //Combine terms
                ExpressionGroup epart2 = Terms()[i];
                int size = Terms().Count;
                for (int j = i + 1; j < size; j++)
                {
                    if (j < Terms().Count)
                    {
                        // After one merge the inner loop restarts from the same i, because the
                        // list has shrunk.
                        if (epart2.CanCombine(Terms()[j]))
                        {
                            epart2 = epart2.Combine(Terms()[j]);
                            Terms()[i] = epart2;
                            Terms().RemoveAt(j);
                            break;
                        }
                    }
                }
                // i advances only when no term was merged, so each term is tried against all later
                // ones.
                if (size == Terms().Count)
                {
                    i++;
                }
            }

            this.ForEachTerm(a => a.Reset());
            if (Terms().Count > 1)
            {
                List<ExpressionGroup> cparts = new List<ExpressionGroup>();
                foreach (ExpressionGroup ce2 in Terms())
                {
                    if (!ce2.IsZero())
                    {
                        cparts.Add(ce2);
                    }
                }
                // Zero terms are dropped unless every term is zero, so at least one term always
                // remains.
                if (cparts.Count != Terms().Count && cparts.Count > 0)
                {
                    Terms().Clear();
                    Terms().AddRange(cparts);
                }

            }
            wQue.Track(precedence);

            if (ToString().Equals(oldString))
            {
                return this;
            }
            // Repeats until the printed form is stable; an expression whose form keeps changing
            // would recurse without end.
            return SimplifyPass(precedence, wQue);
        }

        public Expression ExpandTerms(int precedence, IEvalContext wQue)
        {
            List<ExpressionGroup> codeArray = new List<ExpressionGroup>();
            foreach (ExpressionGroup part in Terms())
            {
                codeArray.AddRange(part.Expand(precedence, wQue).Terms());
            }
            Terms().Clear();
            Terms().AddRange(codeArray);
            return this;
        }

        public void SortTerms()
        {
            foreach (ExpressionGroup part in Terms())
            {
                part.SortFactors();
            }
            Terms().Sort((a, b) =>
            {
                int degreeA = a.GetDegree();
                int degreeB = b.GetDegree();
                if (degreeA != degreeB)
                {
                    // Higher degree first, then by formatted text for a fixed order among equal
                    // degrees.
                    return degreeB.CompareTo(degreeA);
                }
                return a.Format(2).CompareTo(b.Format(2));
            });
        }

        public int GetMaxDegree()
        {
            if (!IsNormalized())
            {
                // -1 marks an expression that is not normalized or has no terms.
                return -1;
            }
            int max = -1;
            foreach (ExpressionGroup part in Terms())
            {
                max = Math.Max(max, part.GetDegree());
            }
            return max;
        }

        public void ForEachTerm(Action<ExpressionGroup> f)
        {
            foreach (ExpressionGroup ie in Terms())
            {
                f?.Invoke(ie);
            }
        }

        public Expression SelectSymbol(string allVars)
        {
            Expression ret = new Expression();
            foreach (ExpressionGroup ie in Terms())
            {
                ret.Terms().Add(ie.SelectSymbol(allVars));
            }

            return ret;
        }

        public double SolveFor(double val)
        {
            SolverContext newtonpp = new SolverContext();

            newtonpp.expression = this;
            List<string> di = GetSymbols();

            if (di.Count == 0)
            {
                // Solving needs exactly one unknown; none or several give NaN.
                return double.NaN;
            }

            if (di.Count > 1)
            {
                return double.NaN;
            }

            newtonpp.variableName = di[0];
            newtonpp.variables = new Dictionary<string, double>();

            // Slope expression is taken from SelectSymbol on the unknown and simplified once
            // before iterating.
            newtonpp.derivative = SelectSymbol(newtonpp.variableName);
            newtonpp.derivative = newtonpp.derivative.SimplifyPass(0, new IEvalContext());

            // Newton iteration is set with 10; a result that does not converge is reported as NaN,
            // not as the last estimate.
            NewtonSolver newton = new NewtonSolver(10);

            double d = newton.Solve(newtonpp.EvaluateValueAndSlope, val);
            if (newton.Converged())
            {
                return d;
            }
            else
            {
                return double.NaN;
            }
        }

        public string GetLabel()
        {
            foreach (ExpressionGroup ie in Terms())
            {
                string vp = ie.GetLabel();
                if (!string.IsNullOrEmpty(vp))
                {
                    return vp;
                }
            }
            return StringTable.CachedText54();
        }

        public Dictionary<string, Expression> ParseAssignment()
        {
            Dictionary<string, Expression> zm = new Dictionary<string, Expression>();
            string s = ToString();
            Match m = MathConverter.AssignmentPattern.Match(s);
            if (m.Success)
            {
                // Only the first match is taken; the third group becomes the value expression
                // under the first group's name.
                zm[m.Groups[1].Value] = new Expression(m.Groups[3].Value);
            }
            return zm;
        }

        private sealed class SolverContext
        {
            public Dictionary<string, double> variables;
            public string variableName;
            public Expression expression;
            public Expression derivative;

            internal Tuple<double, double> EvaluateValueAndSlope(double value)
            {
                // The same dictionary is reused and overwritten on every call, so this context is
                // not for concurrent use.
                variables[variableName] = value;
                return new Tuple<double, double>(expression.EvaluateWith(variables), derivative.EvaluateWith(variables));
            }
        }
    }
}
