using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dialogs;
using Localization;

namespace Expressions
{
    // A standard function, represented by the form name(arg[,arg]*) where each arg is an Expression
    /// <summary>
    /// Standard function: name(arg, arg, ..., arg)
    /// Specific functions are created by name through the factory method Create.
    /// </summary>
    internal abstract class Operation : IExpression
    {
        /// <summary>
        /// A list of argument expressions.
        /// </summary>
        private List<Expression> operands = new List<Expression>();

        public List<Expression> Operands()
        {
            return operands;
        }
        private void Operands(List<Expression> value)
        {
            operands = value;
        }

        /// <summary>
        /// Get the name of this function. This should not include the '(' or arguments.
        /// The default is derived from the type name.
        /// </summary>
        /// <returns>the name.</returns>
        public virtual string GetKeyword()
        {
            string name = GetType().Name.ToLower();
            // The keyword is the type name without the suffix that Create appends, e.g. the sine
            // class gives its short name.
            string suffix = StringTable.TypeNameSuffix().ToLower();
            if (name.EndsWith(suffix))
            {
                name = name.Substring(0, name.Length - suffix.Length);
            }
            return name;
        }

        /// <summary>
        /// this overriding method concatenates the args returned by a call to ToPlainText();
        /// </summary>
        /// <returns>the string.</returns>
        public override string ToString()
        {
            string n = GetKeyword();
            if (Operands().Count == 0)
            {
                return n;
            }
            // Arguments are written in plain-text form, joined by the argument separator; a
            // function with no operands prints only its keyword.
            return n + StringTable.ArgumentsOpen() + string.Join(StringTable.CachedText80(), Operands().Select(a => a.ToPlainText()))
                + StringTable.ArgumentsClose();
        }

        public override string ToDisplayString()
        {
            string n = GetKeyword();
            if (Operands().Count == 0)
            {
                return n;
            }
            // Display form uses each operand's ToString rather than ToPlainText, so nested
            // expressions appear in display notation.
            return n + StringTable.DisplayArgumentsOpen() + string.Join(StringTable.CachedText80(), Operands().Select(a => a.ToString()))
            + StringTable.CachedText243();
        }

        public override string FormatWithDepth(int precedence)
        {
            string ss = StringTable.CachedText93() + GetKeyword();

            if (Subscript() != null)
            {
                // Subscript is emitted before superscript here, the reverse of FormatNested;
                // callers parsing this output rely on that order.
                ss += StringTable.SubscriptOpen() + MathConverter.Clean(Subscript().ToPlainText()) + StringTable.CachedText323();
            }
            if (Superscript() != null)
            {
                ss += StringTable.SuperscriptOpen() + MathConverter.Clean(Superscript().ToPlainText()) + StringTable.CachedText323();
            }

            if (Operands().Count == 0)
            {
                return ss;
            }

            // Nothing is appended when there are no operands, so a bare name with bounds stays
            // without brackets.
            ss += StringTable.ArgumentsOpen() + string.Join(StringTable.CachedText80(), Operands().Select(a => a.ToPlainText())) + StringTable.ArgumentsClose();
            return ss;
        }

        /// <summary>
        /// Implementation of the clone interface.
        /// </summary>
        /// <returns>the clone object.</returns>
        public override IExpression Clone()
        {
            List<Expression> elements = new List<Expression>();
            foreach (Expression h in Operands())
            {
                // Each operand is deep-copied so the clone shares no argument tree with this
                // function.
                elements.Add(h.Copy());
            }
            // Requires every concrete subclass to have a public constructor taking a
            // List<Expression>; otherwise CreateInstance throws. Bounds and sign go to the clone.
            Operation other = Activator.CreateInstance(GetType(), elements) as Operation;
            return CopyStateTo(other);
        }

        /// <summary>
        /// Creates the function of the given name.
        /// </summary>
        /// <param name="name">the name of the function.</param>
        /// <param name="args">the arguments of the function.</param>
        /// <returns>the function, or null if the name is not recognized.</returns>
        public static Operation Create(string name, List<Expression> args)
        {

            // Builds the full type name from the functions' namespace, a prefix, the given name and
            // a suffix; the lookup ignores case, so "Sin" and "sin" find the same type.
            string cn = string.Concat(typeof(App.Validation.FunctionCall).Namespace + StringTable.TypeNamePrefix(), name, StringTable.TypeNameSuffix());
            // Passing false means an unknown name yields null instead of an exception, which lets
            // the parser fall back to a NamedOperation.
            Type TypeToCreate = Assembly.GetExecutingAssembly().GetType(cn, false, true);
            if (TypeToCreate != null)
            {
                // A type with a matching name that is not an Operation is rejected rather than
                // instantiated.
                if (typeof(Operation).IsAssignableFrom(TypeToCreate))
                {
                    Operation operation = Activator.CreateInstance(TypeToCreate, args) as Operation;
                    if (operation != null)
                    {
                        return operation;
                    }
                    return null;
                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Variables used in all arguments of this function.
        /// </summary>
        /// <returns>the variables.</returns>
        public override List<string> GetVariables()
        {
            List<string> ret = new List<string>();
            foreach (Expression expression in Operands())
            {
                ret.AddRange(expression.GetSymbols());
            }
            // Symbols from all arguments are merged, de-duplicated and sorted, so the result order
            // does not depend on argument order.
            return ret.Distinct().OrderBy(a => a).ToList();
        }

        /// <summary>
        /// Return true if all arguments are monomial sums; false when there are no arguments.
        /// </summary>
        /// <returns>true or false.</returns>
        public override bool IsConstant()
        {
            // A function with no arguments is never treated as constant.
            if (Operands().Count == 0)
            {
                return false;
            }
            foreach (Expression h in Operands())
            {
                if (!h.IsMonomialSum())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Provide a mapping of the variables used in this function.
        /// </summary>
        /// <param name="otherMap">the variables to use in evaluation.</param>
        public void Substitute(Dictionary<string, object> otherMap)
        {
            int size = Operands().Count;
            for (int i = 0; i < size; i++)
            {
                // Substitution changes the operand trees in place; nothing is copied first.
                Operands()[i].EvaluateWith(otherMap);
            }
        }

        /// <summary>
        /// This overriding method checks whether the functions have the same structure.
        /// </summary>
        /// <param name="other">the object to compare.</param>
        /// <returns>true or false.</returns>
        public override bool Equals(object other)
        {
            // Functions of different concrete types are never equal even when their operands
            // match.
            if (other == null || (other.GetType() != GetType()))
            {
                return false;
            }
            Operation o = (Operation)other;
            if (Operands().Count != o.Operands().Count)
            {
                return false;
            }
            int size = Operands().Count;
            for (int i = 0; i < size; i++)
            {
                // Operands are compared by position, so f(a,b) and f(b,a) are different.
                if (!Operands()[i].Equals(o.Operands()[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Simplifies all child argument expressions.
        /// </summary>
        /// <param name="precedence">the precedence level.</param>
        /// <param name="decpoint">the evaluation context.</param>
        public override void Prepare(int precedence, IEvalContext decpoint)
        {
            int size = Operands().Count;
            for (int i = 0; i < size; i++)
            {
                // Each argument is simplified on its own at the same precedence; the function
                // itself is not rewritten here.
                Operands()[i].SimplifyPass(precedence, decpoint);
            }
        }

        /// <summary>
        /// Expands the terms of all child argument expressions.
        /// </summary>
        /// <param name="precedence">the precedence level.</param>
        /// <param name="decpoint">the evaluation context.</param>
        public virtual void Expand(int precedence, IEvalContext decpoint)
        {
            int size = Operands().Count;
            for (int i = 0; i < size; i++)
            {
                Operands()[i].ExpandTerms(precedence, decpoint);
            }
        }
        /// <summary>
        /// returns an integer indicating the precedence of this expression.
        /// </summary>
        /// <returns>the precedence.</returns>
        public override int Precedence()
        {
            // Function calls bind at precedence level 3 when the formatter decides on brackets.
            return 3;
        }

        /// <summary>
        /// Display form with bounds; see FormatNested.
        /// </summary>
        public override string ToPlainString(int position)
        {
            return FormatNested(position);
        }

        /// <summary>
        /// A copy of this function whose arguments are their derivatives for the symbol.
        /// </summary>
        protected IExpression ReplaceSymbol(string symbol)
        {
            Operation other = (Operation)Clone();
            other.Operands().Clear();
            other.Operands().AddRange(ChildrenNamed(symbol));
            return other;
        }

        /// <summary>
        /// The plain form of the function with its arguments, which precedes the bounds.
        /// </summary>
        protected string GetPrefix()
        {
            return StringTable.CachedText93() + GetKeyword() + StringTable.ArgumentsOpen()
                + string.Join(StringTable.CachedText80(), Operands().Select(a => a.ToPlainText())) + StringTable.ArgumentsClose();
        }

        /// <summary>
        /// True when the first argument is a sum of several terms and must be bracketed.
        /// </summary>
        protected bool NeedsWrap()
        {
            return Operands().Count > 0 && Operands()[0].Terms().Count > 1;
        }

        public List<Expression> ChildrenNamed(string begin)
        {
            List<Expression> varsList = new List<Expression>();
            foreach (Expression var in Operands())
            {
                // Builds one entry per operand, so the list keeps the operand count and order.
                varsList.Add(var.SelectSymbol(begin));
            }
            return varsList;
        }

        protected string FormatSymbolic(int precedence)
        {
            string ss = StringTable.CachedText93() + GetKeyword();

            if (Subscript() != null)
            {
                ss = ss + StringTable.SubscriptOpen() + MathConverter.Clean(Subscript().ToPlainText()) + StringTable.CachedText323();
            }
            if (Superscript() != null)
            {
                ss = ss + StringTable.SuperscriptOpen() + MathConverter.Clean(Superscript().ToPlainText()) + StringTable.CachedText323();
            }

            if (Operands().Count == 0)
            {
                return ss;
            }

            // Operand list ends with the same closing text that ends the bounds.
            ss = ss + StringTable.SymbolicArgumentsOpen() + string.Join(StringTable.CachedText80(), Operands().Select(a => a.ToPlainText())) + StringTable.CachedText323();
            return ss;
        }

        protected string FormatNested(int position)
        {
            string name = GetKeyword();
            // Refresh runs before the bounds are read, so they reflect the current state.
            Refresh();
            if (Superscript() != null)
            {
                name = name + StringTable.CachedText244() + Superscript().ToString() + StringTable.CachedText243();
            }
            if (Subscript() != null)
            {
                name = name + StringTable.CachedText245() + Subscript().ToString() + StringTable.CachedText243();
            }
            if (Operands().Count > 0)
            {
                name = name + StringTable.DisplayArgumentsOpen() + string.Join(StringTable.CachedText80(), Operands().Select(a => a.ToString())) + StringTable.CachedText243();
            }
            // A non-negative function gets a leading joiner only when it is not the first term; a
            // negative one always gets the negative prefix.
            if (!IsNegative())
            {
                if (position > 0)
                {
                    name = StringTable.CachedText255() + name;
                }

            }
            else
            {
                name = StringTable.CachedText92() + name;
            }
            return name;
        }
    }
}
