/*
 * Holds one equation as two optional Expression sides joined by an operator string, and answers
 * questions about which variables appear on each side. The definition checks look for a side that
 * is a single symbol equal to the YVariableText or CachedText20 text, and require that the other
 * side does not use it. IsSolvable combines the CachedText20 check with ContainsBothVariables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Expressions;
using Localization;

namespace Dialogs
{
    class Equation
    {
        public const string YVariableName = "y";
        public const string XVariableName = "x";

        private Expression left;
        private Expression right;

        public Expression Left()
        {
            return left;
        }
        public void Left(Expression value)
        {
            left = value;
        }
        public Expression Right()
        {
            return right;
        }
        public void Right(Expression value)
        {
            right = value;
        }
        public string Operator()
        {
            return op;
        }
        public void Operator(string value)
        {
            op = value;
        }

        private string op = StringTable.CachedText54();

        public Equation() { }
        public override string ToString()
        {
            // A null side is skipped rather than printed, so an equation with only a left side
            // still renders that side followed by the operator.
            string i = StringTable.CachedText54();
            if (Left() != null)
            {
                i += Left().ToString();
            }
            i += Operator();
            if (Right() != null)
            {
                i += Right().ToString();
            }
            return i;
        }

        public string ToPlainString()
        {
            string it = StringTable.CachedText54();
            if (Left() != null)
            {
                it += Left().ToPlainText();
            }
            it += Operator();
            if (Right() != null)
            {
                it += Right().ToPlainText();
            }

            return it;
        }

        public Equation Clone()
        {
            Equation i = new Equation();
            i.Operator(Operator());

            if (Left() != null)
            {
                // Each side is rebuilt with Expression.Copy, which fills a new term list, so
                // adding or removing terms on the clone leaves this equation's sides as they were.
                i.Left(Left().Copy());
            }

            if (Right() != null)
            {
                i.Right(Right().Copy());
            }
            return i;
        }

        public bool IsDefinitionOfY()
        {
            if (Left() == null || Right() == null)
            {
                return false;
            }
            List<string> a = Left().GetSymbols();
            List<string> y = Right().GetSymbols();
            // When the left side is the single YVariableText symbol, the answer rests on the right
            // side alone, which must use neither that symbol nor the CachedText20 symbol; the
            // mirrored test below is then never tried.
            if (Left().IsSingleSymbol() && Left().ToString().Equals(StringTable.YVariableText()))
            {
                return !y.Contains(StringTable.CachedText20()) && !y.Contains(StringTable.YVariableText());
            }
            return Right().IsSingleSymbol() && Right().ToString().Equals(StringTable.YVariableText()) && !a.Contains(StringTable.CachedText20()) &&
                !a.Contains(StringTable.YVariableText());
        }

        public bool IsDefinitionOfX()
        {
            if (Left() == null)
            {
                return false;
            }
            List<string> a = Left().GetSymbols();


            // With no right side, the left side counts as a definition when it has at least one
            // symbol and none of them is the CachedText20 symbol.
            if (Right() == null)
            {
                if (!a.Contains(StringTable.CachedText20()) && a.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            List<string> b = Right().GetSymbols();
            // Mirrors IsDefinitionOfY, except that only the CachedText20 symbol must be absent
            // from the other side, so a YVariableText symbol there is allowed.
            if (Left().IsSingleSymbol() && Left().ToString().Equals(StringTable.CachedText20()))
            {
                return !b.Contains(StringTable.CachedText20());
            }
            return Right().IsSingleSymbol() && Right().ToString().Equals(StringTable.CachedText20()) && !a.Contains(StringTable.CachedText20());
        }

        public bool ContainsBothVariables()
        {
            if (Left() == null)
            {
                return false;
            }
            if (Right() == null)
            {
                return false;
            }
            List<string> vars1 = Left().GetSymbols();
            List<string> vars2 = Right().GetSymbols();

            List<string> vars = new List<string>(vars1);
            vars.AddRange(vars2);
            vars = vars.Distinct().ToList();

            // Both symbols must appear in the union of the two sides, whether they sit on one side
            // or are split across both.
            if (!vars.Contains(StringTable.CachedText20()) || !vars.Contains(StringTable.YVariableText()))
            {
                return false;
            }
            return true;
        }

        public bool IsSolvable()
        {
            return IsDefinitionOfX() || ContainsBothVariables();
        }

        public List<string> GetVariables()
        {
            List<string> vars1 = new List<string>();
            if (Left() != null)
            {
                vars1.AddRange(Left().GetSymbols());
            }
            if (Right() != null)
            {
                vars1.AddRange(Right().GetSymbols());
            }
            // Left-side symbols come before right-side ones and are not re-sorted together;
            // Distinct keeps each symbol's first occurrence.
            vars1 = vars1.Distinct().ToList();
            return vars1;
        }

        public Expression SideOf(String async)
        {
            // Both sides must be set, since neither is checked for null. The left side wins when
            // both are the named single symbol, and null means neither side is that symbol on its
            // own.
            if (Left().IsSingleSymbol() && Left().ToString().Equals(async))
            {
                return Right();
            }

            if (Right().IsSingleSymbol() && Right().ToString().Equals(async))
            {
                return Left();
            }
            return null;
        }
    }
}
