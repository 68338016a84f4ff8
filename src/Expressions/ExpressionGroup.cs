using System;
using System.Collections.Generic;
using System.Linq;
using Dialogs;
using Localization;

namespace Expressions
{
    /// <summary>
    /// One term of a sum: a signed product of factors. A factor flagged negative divides the term.
    /// An empty term counts as zero.
    /// </summary>
    internal class ExpressionGroup
    {
        private List<IExpression> factors = new List<IExpression>();

        /// <summary>
        /// Sign of the term: empty for plus, the minus sign for a negative term.
        /// </summary>
        private string op = StringTable.CachedText54();

        public ExpressionGroup() { }

        public ExpressionGroup(IExpression factor)
        {
            factors.Add(factor);
        }

        public List<IExpression> Factors()
        {
            return factors;
        }

        public void SetOperator(string value)
        {
            op = value;
        }

        public void MarkNegative()
        {
            op = StringTable.CachedText132();
        }

        public bool IsNegative()
        {
            return op.Equals(StringTable.CachedText132());
        }

        public void Negate()
        {
            op = IsNegative() ? StringTable.CachedText54() : StringTable.CachedText132();
        }

        /// <summary>
        /// A term that holds only a text (a relation sign, a comma) separates the terms around it.
        /// </summary>
        public bool IsSeparator()
        {
            return factors.Count == 1 && factors[0] is TextValue;
        }

        public ExpressionGroup Copy()
        {
            ExpressionGroup group = new ExpressionGroup();
            group.op = op;
            foreach (IExpression factor in factors)
            {
                group.factors.Add(factor.Clone());
            }
            return group;
        }

        private string SignText(int position)
        {
            if (!op.Equals(StringTable.CachedText54()))
            {
                return op;
            }
            return position > 0 && !IsSeparator() ? StringTable.MathPlusSign() : StringTable.CachedText54();
        }

        /// <summary>
        /// Display form; each factor writes its own joiner.
        /// </summary>
        public string Format(int position)
        {
            string text = SignText(position);
            for (int i = 0; i < factors.Count; i++)
            {
                text += factors[i].ToPlainString(i);
            }
            return text;
        }

        /// <summary>
        /// Plain (parseable) form.
        /// </summary>
        public string FormatPlain(int position)
        {
            string text = SignText(position);
            for (int i = 0; i < factors.Count; i++)
            {
                if (factors[i].IsNegative())
                {
                    text += StringTable.MathDivideSign();
                }
                else if (i > 0)
                {
                    text += StringTable.MathMultiplySign();
                }
                text += factors[i].FormatWithDepth(i);
            }
            return text;
        }

        public List<string> GetVariables()
        {
            List<string> ret = new List<string>();
            foreach (IExpression factor in factors)
            {
                ret.AddRange(factor.GetVariables());
                if (factor.Superscript() != null)
                {
                    ret.AddRange(factor.Superscript().GetSymbols());
                }
            }
            return ret.Distinct().OrderBy(a => a).ToList();
        }

        private static double ApplyBounds(IExpression factor, double value, Func<Expression, double> evaluate)
        {
            if (factor.Superscript() != null)
            {
                value = Math.Pow(value, evaluate(factor.Superscript()));
            }
            return factor.IsNegative() ? 1.0 / value : value;
        }

        public double Evaluate()
        {
            if (factors.Count == 0)
            {
                return 0;
            }
            double ret = 1.0;
            foreach (IExpression factor in factors)
            {
                ret *= ApplyBounds(factor, factor.Evaluate(), e => e.Evaluate());
            }
            return IsNegative() ? -ret : ret;
        }

        public double EvaluateWith(Dictionary<string, double> otherMap)
        {
            if (factors.Count == 0)
            {
                return 0;
            }
            double ret = 1.0;
            foreach (IExpression factor in factors)
            {
                ret *= ApplyBounds(factor, factor.Evaluate(otherMap), e => e.EvaluateWith(otherMap));
            }
            return IsNegative() ? -ret : ret;
        }

        private static bool HasNumericPower(IExpression factor)
        {
            return factor.Subscript() == null && (factor.Superscript() == null || factor.Superscript().IsPureNumber());
        }

        /// <summary>
        /// Numbers, named constants and symbols with numeric powers only.
        /// </summary>
        public bool IsMonomial()
        {
            foreach (IExpression factor in factors)
            {
                if (!(factor is ConstantNode || factor is Grouping || factor is Negation) || !HasNumericPower(factor))
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsPureVariable()
        {
            return factors.Count > 0 && factors.All(f => f is Negation);
        }

        public bool IsPureNumber()
        {
            return factors.Count > 0 && factors.All(f => f is ConstantNode);
        }

        public bool IsFunction()
        {
            return factors.Count == 1 && factors[0] is Operation;
        }

        public bool IsSingleSymbol()
        {
            return factors.Count == 1 && factors[0] is Negation && !IsNegative() && !factors[0].IsNegative()
                && factors[0].Superscript() == null && factors[0].Subscript() == null;
        }

        public bool IsFraction()
        {
            return factors.Any(f => f.IsNegative());
        }

        /// <summary>
        /// A polynomial term: a monomial with whole, non-negative powers and no denominator.
        /// </summary>
        public bool IsNormalized()
        {
            if (!IsMonomial() || IsFraction())
            {
                return false;
            }
            foreach (IExpression factor in factors)
            {
                if (factor.Superscript() != null)
                {
                    double power = factor.Superscript().Evaluate();
                    if (power < 0 || power != Math.Floor(power))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool IsZero()
        {
            if (factors.Count == 0)
            {
                return true;
            }
            foreach (IExpression factor in factors)
            {
                if (factor is ConstantNode && !factor.IsNegative() && ((ConstantNode)factor).GetValue() == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces the symbols found in the map, in place.
        /// </summary>
        public void Substitute(Dictionary<string, object> otherMap)
        {
            for (int i = 0; i < factors.Count; i++)
            {
                IExpression factor = factors[i];
                if (factor is Negation)
                {
                    Negation symbol = (Negation)factor;
                    if (otherMap.ContainsKey(symbol.GetName()))
                    {
                        factors[i] = symbol.ToExpression(otherMap[symbol.GetName()]);
                    }
                }
                else if (factor is Operation)
                {
                    ((Operation)factor).Substitute(otherMap);
                }
                else if (factor is ResultNode)
                {
                    ((ResultNode)factor).Value().EvaluateWith(otherMap);
                }
            }
        }

        public ExpressionGroup Multiply(ExpressionGroup other, bool reduceOriginal = false)
        {
            ExpressionGroup r = reduceOriginal ? this : Copy();
            ExpressionGroup o = other.Copy();
            r.factors.AddRange(o.factors);
            if (o.IsNegative())
            {
                r.Negate();
            }
            return r;
        }

        public ExpressionGroup Divide(ExpressionGroup other, bool reduceOriginal = false)
        {
            ExpressionGroup r = reduceOriginal ? this : Copy();
            ExpressionGroup o = other.Copy();
            foreach (IExpression factor in o.factors)
            {
                factor.IsNegative(!factor.IsNegative());
                r.factors.Add(factor);
            }
            if (o.IsNegative())
            {
                r.Negate();
            }
            return r;
        }

        private static bool IsPlainSum(IExpression factor)
        {
            return factor is ResultNode && !factor.IsNegative() && factor.Superscript() == null && factor.Subscript() == null;
        }

        /// <summary>
        /// Lifts bracketed sums that need no brackets: a term that is only a sum becomes its terms,
        /// and a one-term sum inside a product gives its factors to the product.
        /// </summary>
        public List<ExpressionGroup> Flatten()
        {
            if (factors.Count == 1 && IsPlainSum(factors[0]))
            {
                List<ExpressionGroup> ret = new List<ExpressionGroup>();
                foreach (ExpressionGroup part in ((ResultNode)factors[0]).Value().Copy().Terms())
                {
                    if (IsNegative())
                    {
                        part.Negate();
                    }
                    ret.AddRange(part.Flatten());
                }
                return ret;
            }
            for (int i = 0; i < factors.Count; i++)
            {
                if (IsPlainSum(factors[i]) && ((ResultNode)factors[i]).Value().Terms().Count == 1)
                {
                    ExpressionGroup inner = ((ResultNode)factors[i]).Value().Terms()[0].Copy();
                    factors.RemoveAt(i);
                    factors.InsertRange(i, inner.factors);
                    if (inner.IsNegative())
                    {
                        Negate();
                    }
                    i--;
                }
            }
            return new List<ExpressionGroup>() { this };
        }

        /// <summary>
        /// Simplifies every factor, folds the numbers into one coefficient and joins equal symbols
        /// into powers.
        /// </summary>
        public void Prepare(int precedence, IEvalContext context)
        {
            foreach (IExpression factor in factors)
            {
                factor.Prepare(precedence, context);
            }
            double numerator = 1.0;
            double denominator = 1.0;
            bool folded = false;
            Dictionary<string, double> powers = new Dictionary<string, double>();
            List<IExpression> rest = new List<IExpression>();
            foreach (IExpression factor in factors)
            {
                if (factor is ConstantNode && HasNumericPower(factor))
                {
                    double value = factor.Evaluate();
                    if (factor.Superscript() != null)
                    {
                        value = Math.Pow(value, factor.Superscript().Evaluate());
                    }
                    if (factor.IsNegative())
                    {
                        denominator *= value;
                    }
                    else
                    {
                        numerator *= value;
                    }
                    folded = true;
                }
                else if (factor is Negation && HasNumericPower(factor))
                {
                    string name = ((Negation)factor).GetName();
                    double power = factor.Superscript() == null ? 1.0 : factor.Superscript().Evaluate();
                    if (factor.IsNegative())
                    {
                        power = -power;
                    }
                    powers[name] = powers.ContainsKey(name) ? powers[name] + power : power;
                }
                else
                {
                    rest.Add(factor);
                }
            }
            List<IExpression> result = new List<IExpression>();
            if (folded)
            {
                if (numerator < 0)
                {
                    Negate();
                    numerator = -numerator;
                }
                if (denominator < 0)
                {
                    Negate();
                    denominator = -denominator;
                }
                double quotient = numerator / denominator;
                if (denominator == 1 || quotient == Math.Floor(quotient))
                {
                    result.Add(new ConstantNode(quotient));
                }
                else
                {
                    result.Add(new ConstantNode(numerator));
                    ConstantNode divisor = new ConstantNode(denominator);
                    divisor.IsNegative(true);
                    result.Add(divisor);
                }
            }
            foreach (KeyValuePair<string, double> power in powers)
            {
                if (power.Value == 0)
                {
                    continue;
                }
                Negation symbol = new Negation(power.Key);
                if (power.Value < 0)
                {
                    symbol.IsNegative(true);
                }
                if (Math.Abs(power.Value) != 1)
                {
                    symbol.Superscript(new Expression(Math.Abs(power.Value)));
                }
                result.Add(symbol);
            }
            result.AddRange(rest);
            factors = result;
        }

        private bool HasText()
        {
            return factors.Any(f => f is TextValue);
        }

        /// <summary>
        /// Signed product of the numbers of this term.
        /// </summary>
        private double Coefficient()
        {
            double value = 1.0;
            foreach (IExpression factor in factors.Where(f => f is ConstantNode && HasNumericPower(f)))
            {
                value *= ApplyBounds(factor, factor.Evaluate(), e => e.Evaluate());
            }
            return IsNegative() ? -value : value;
        }

        private List<IExpression> NonConstantFactors()
        {
            return factors.Where(f => !(f is ConstantNode && HasNumericPower(f))).ToList();
        }

        private string LikeTermKey()
        {
            return string.Join(StringTable.MathMultiplySign(), NonConstantFactors()
                .Select(f => (f.IsNegative() ? StringTable.MathDivideSign() : StringTable.CachedText54()) + f.FormatWithDepth(0))
                .OrderBy(s => s, StringComparer.Ordinal));
        }

        /// <summary>
        /// Like terms differ only in their numbers.
        /// </summary>
        public bool CanCombine(ExpressionGroup other)
        {
            if (factors.Count == 0 || other.factors.Count == 0 || HasText() || other.HasText())
            {
                return false;
            }
            return LikeTermKey().Equals(other.LikeTermKey());
        }

        public ExpressionGroup Combine(ExpressionGroup other)
        {
            double value = Coefficient() + other.Coefficient();
            ExpressionGroup group = new ExpressionGroup();
            group.factors.Add(new ConstantNode(Math.Abs(value)));
            foreach (IExpression factor in NonConstantFactors())
            {
                group.factors.Add(factor.Clone());
            }
            if (value < 0)
            {
                group.MarkNegative();
            }
            return group;
        }

        /// <summary>
        /// Drops the neutral factor 1 that combining may leave in front of other factors; a term
        /// keeps a leading 1 when it would otherwise start with a divisor.
        /// </summary>
        public void Reset()
        {
            if (factors.Count > 1)
            {
                factors.RemoveAll(f => f is ConstantNode && !f.IsNegative() && f.Superscript() == null && f.Subscript() == null && ((ConstantNode)f).GetValue() == 1);
                if (factors.Count == 0 || factors[0].IsNegative())
                {
                    factors.Insert(0, new ConstantNode(1));
                }
            }
        }

        /// <summary>
        /// Multiplies out the bracketed sums of this term (also those raised to a whole power) and
        /// returns the resulting sum.
        /// </summary>
        public Expression Expand(int precedence, IEvalContext context)
        {
            ExpressionGroup rest = new ExpressionGroup();
            rest.op = op;
            List<Expression> sums = new List<Expression>();
            foreach (IExpression factor in factors)
            {
                ResultNode sum = factor as ResultNode;
                if (sum != null && !sum.IsNegative() && sum.Subscript() == null
                    && (sum.Superscript() == null || sum.Superscript().IsPositiveInteger()))
                {
                    int count = sum.Superscript() == null ? 1 : sum.Superscript().EvaluateInt();
                    for (int i = 0; i < count; i++)
                    {
                        sums.Add(sum.Value().Copy().ExpandTerms(precedence + 1, context));
                    }
                }
                else
                {
                    if (factor is Operation)
                    {
                        ((Operation)factor).Expand(precedence + 1, context);
                    }
                    rest.factors.Add(factor);
                }
            }
            Expression result = new Expression(rest);
            foreach (Expression sum in sums)
            {
                result = result.Multiply(sum, false);
            }
            return result;
        }

        private static int SortRank(IExpression factor)
        {
            if (factor is ConstantNode)
            {
                return 0;
            }
            if (factor is Grouping)
            {
                return 1;
            }
            if (factor is Negation)
            {
                return 2;
            }
            return 3;
        }

        public void SortFactors()
        {
            factors = factors.OrderBy(f => SortRank(f)).ThenBy(f => f.FormatWithDepth(0), StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// Sum of the powers of the symbols of this term.
        /// </summary>
        public int GetDegree()
        {
            double degree = 0;
            foreach (IExpression factor in factors.Where(f => f is Negation))
            {
                double power = factor.Superscript() == null ? 1.0 : factor.Superscript().Evaluate();
                degree += factor.IsNegative() ? -power : power;
            }
            return (int)degree;
        }

        /// <summary>
        /// Derivative of this term with respect to the variable, by the product, power and chain
        /// rules; several summands are returned as one bracketed sum.
        /// </summary>
        public ExpressionGroup SelectSymbol(string variable)
        {
            Expression sum = new Expression();
            for (int i = 0; i < factors.Count; i++)
            {
                IExpression factor = factors[i];
                if (factor.GetVariables().Count == 0 && factor.Superscript() != null && factor.Superscript().ContainsSymbol(variable))
                {
                    // A constant base b with the variable in the power u: b^u * ln(b) * u'
                    ExpressionGroup exponential = Copy();
                    exponential.factors.Add(new ConstantNode(Math.Log(factor.Evaluate())));
                    exponential.factors.Add(new ResultNode(factor.Superscript().SelectSymbol(variable)));
                    if (factor.IsNegative())
                    {
                        exponential.Negate();
                    }
                    sum.Terms().Add(exponential);
                    continue;
                }
                if (!factor.GetVariables().Contains(variable))
                {
                    continue;
                }
                IExpression body = factor.Clone();
                body.Superscript(null);
                body.IsNegative(false);
                double power = factor.Superscript() == null ? 1.0 : factor.Superscript().Evaluate();
                if (factor.IsNegative())
                {
                    power = -power;
                }
                ExpressionGroup part = new ExpressionGroup();
                part.op = op;
                for (int j = 0; j < factors.Count; j++)
                {
                    if (j != i)
                    {
                        part.factors.Add(factors[j].Clone());
                    }
                }
                // power * body^(power - 1) * body'
                if (power < 0)
                {
                    part.Negate();
                }
                if (Math.Abs(power) != 1)
                {
                    part.factors.Add(new ConstantNode(Math.Abs(power)));
                }
                if (power - 1 != 0)
                {
                    IExpression rest = body.Clone();
                    if (power - 1 < 0)
                    {
                        rest.IsNegative(true);
                    }
                    if (Math.Abs(power - 1) != 1)
                    {
                        rest.Superscript(new Expression(Math.Abs(power - 1)));
                    }
                    part.factors.Add(rest);
                }
                part.factors.Add(body.Derive(variable));
                sum.Terms().Add(part);
            }
            if (sum.Terms().Count == 0)
            {
                return new ExpressionGroup(new ConstantNode(0));
            }
            return new ExpressionGroup(new ResultNode(sum));
        }

        /// <summary>
        /// The text of the first text factor, or an empty text.
        /// </summary>
        public string GetLabel()
        {
            foreach (IExpression factor in factors)
            {
                if (factor is TextValue)
                {
                    return ((TextValue)factor).Text;
                }
            }
            return StringTable.CachedText54();
        }

        private List<string> FactorKeys()
        {
            return factors.Select(f => (f.IsNegative() ? StringTable.MathDivideSign() : StringTable.CachedText54()) + f.FormatWithDepth(0))
                .OrderBy(s => s, StringComparer.Ordinal).ToList();
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }
            ExpressionGroup other = (ExpressionGroup)obj;
            return IsNegative() == other.IsNegative() && FactorKeys().SequenceEqual(other.FactorKeys());
        }

        public override int GetHashCode()
        {
            return factors.Count;
        }
    }
}
