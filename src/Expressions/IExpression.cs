using System.Collections.Generic;
using Dialogs;
using Localization;

namespace Expressions
{
    /// <summary>
    /// One factor of a product term (ExpressionGroup): a number, a symbol, a named constant, a
    /// bracketed sum, a text or a function. A factor may carry a superscript (its power), a
    /// subscript and a suffix mark; the negative flag puts it in the denominator of its term.
    /// </summary>
    internal abstract class IExpression
    {
        private Expression superscript;
        private Expression subscript;
        private bool isNegative;
        private string suffix = StringTable.CachedText54();

        public Expression Superscript()
        {
            return superscript;
        }
        public void Superscript(Expression value)
        {
            superscript = value;
        }
        public Expression Subscript()
        {
            return subscript;
        }
        public void Subscript(Expression value)
        {
            subscript = value;
        }

        /// <summary>
        /// True when this factor divides its term instead of multiplying it.
        /// </summary>
        public bool IsNegative()
        {
            return isNegative;
        }
        public void IsNegative(bool value)
        {
            isNegative = value;
        }

        public void AppendSuffix(string text)
        {
            suffix += text;
        }

        /// <summary>
        /// Brings the bounds up to date (simplified) before they are printed.
        /// </summary>
        public virtual void Refresh()
        {
            if (superscript != null)
            {
                superscript = superscript.Simplify();
            }
            if (subscript != null)
            {
                subscript = subscript.Simplify();
            }
        }

        /// <summary>
        /// Name form of the factor, without bounds.
        /// </summary>
        public abstract override string ToString();

        public virtual string ToDisplayString()
        {
            return ToString();
        }

        /// <summary>
        /// Display form of the factor body, without bounds.
        /// </summary>
        public virtual string ToPlainString()
        {
            return ToString();
        }

        /// <summary>
        /// Display form with bounds and suffix. A factor after the first gets the product joiner;
        /// a factor in the denominator always gets the division prefix.
        /// </summary>
        public virtual string ToPlainString(int position)
        {
            string text = ToPlainString();
            Refresh();
            if (Superscript() != null)
            {
                text = text + StringTable.CachedText244() + Superscript().ToString() + StringTable.CachedText243();
            }
            if (Subscript() != null)
            {
                text = text + StringTable.CachedText245() + Subscript().ToString() + StringTable.CachedText243();
            }
            text += suffix;
            if (!IsNegative())
            {
                if (position > 0)
                {
                    text = StringTable.CachedText255() + text;
                }
            }
            else
            {
                text = StringTable.CachedText92() + text;
            }
            return text;
        }

        /// <summary>
        /// Plain (parseable) form with bounds and suffix; the term writes the joiners.
        /// </summary>
        public virtual string FormatWithDepth(int precedence)
        {
            string text = ToString();
            if (Subscript() != null)
            {
                text += StringTable.SubscriptOpen() + MathConverter.Clean(Subscript().ToPlainText()) + StringTable.CachedText323();
            }
            if (Superscript() != null)
            {
                text += StringTable.SuperscriptOpen() + MathConverter.Clean(Superscript().ToPlainText()) + StringTable.CachedText323();
            }
            return text + suffix;
        }

        public abstract double Evaluate();

        public abstract double Evaluate(Dictionary<string, double> variables);

        public abstract IExpression Clone();

        public abstract List<string> GetVariables();

        public abstract bool IsConstant();

        /// <summary>
        /// Simplifies the parts of this factor; the base simplifies the bounds.
        /// </summary>
        public virtual void Prepare(int precedence, IEvalContext context)
        {
            if (superscript != null)
            {
                superscript.SimplifyPass(precedence, context);
            }
            if (subscript != null)
            {
                subscript.SimplifyPass(precedence, context);
            }
        }

        public virtual int Precedence()
        {
            return 3;
        }

        /// <summary>
        /// Derivative of the factor body with respect to the variable; the term applies the
        /// power and the denominator flag.
        /// </summary>
        public abstract IExpression Derive(string variable);

        public virtual IExpression Substitute(string symbol)
        {
            return Derive(symbol);
        }

        /// <summary>
        /// Copies the bounds, the suffix and the denominator flag of this factor onto the given one.
        /// </summary>
        protected IExpression CopyStateTo(IExpression other)
        {
            other.Superscript(superscript == null ? null : superscript.Copy());
            other.Subscript(subscript == null ? null : subscript.Copy());
            other.isNegative = isNegative;
            other.suffix = suffix;
            return other;
        }
    }
}
