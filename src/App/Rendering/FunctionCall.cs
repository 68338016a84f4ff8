/*
 * Represents a named function call whose arguments are kept in MathematicsList but which has no
 * numeric meaning, so both Evaluate overloads return NaN. Differentiation returns another
 * FunctionCall built from DerivativeArguments(id). Several string forms are produced for different
 * displays. Each form starts from GetName() and appends the arguments joined by the label
 * separator. They differ in whether parentheses, a function prefix, exponent, coefficient and sign
 * or denominator markers are added.
 */
using App.Localization;
using App.Mathematics;
using App.Shapes;
using System.Collections.Generic;
using System.Linq;

namespace App.Rendering
{
    class FunctionCall : FunctionBase
    {
        public FunctionCall() : base() { }
        public FunctionCall(List<Term> mathematics)
        {
            MathematicsList.AddRange(mathematics);
        }

        public override double Evaluate()
        {
            return double.NaN;
        }
        public override double Evaluate(Dictionary<string, double> valueDic)
        {
            return double.NaN;
        }
        public override Expression Differentiate(string id)
        {
            // The result is a new call node holding whatever DerivativeArguments returns for id,
            // so it too evaluates to NaN.
            return new FunctionCall(DerivativeArguments(id));
        }
        public override string ToString5()
        {
            string name = GetName();
            // A call with no arguments is shown as its bare name, with no empty parentheses.
            if (MathematicsList.Count == 0)
                return name;
            return name + Labels.OpenParenthesis() +
                string.Join(Labels.ArgumentSeparator(), MathematicsList.Select(p => p.GetErrorText())) +
                Labels.CloseParenthesis();
        }
        public override string ToStringPlain()
        {
            string name = GetName();
            if (MathematicsList.Count == 0)
                return name;
            // Unlike ToString5, no parentheses are added, and arguments use ToString instead of
            // GetErrorText.
            return name + string.Join(Labels.ArgumentSeparator(), MathematicsList.Select(p => p.ToString()));
        }
        public override string ToStringAt(int TabCount)
        {
            // Exponent is appended before coefficient here, each wrapped in its start label and a
            // closing parenthesis after decimal transformation. Arguments come last, and only when
            // there are any.
            string dMSize = Labels.FunctionPrefix() + GetName();
            if (NowExponentiation != null)
                dMSize += Labels.ExponentStart() +
                    MathHelper.DecimalTransformation(NowExponentiation.GetErrorText()) +
                    Labels.CloseParenthesis();
            if (NowCoefficient != null)
                dMSize += Labels.CoefficientStart() +
                    MathHelper.DecimalTransformation(NowCoefficient.GetErrorText()) +
                    Labels.CloseParenthesis();
            if (MathematicsList.Count == 0)
                return dMSize;
            dMSize += Labels.OpenParenthesis() +
                string.Join(Labels.ArgumentSeparator(), MathematicsList.Select(p => p.GetErrorText())) +
                Labels.CloseParenthesis();
            return dMSize;
        }
        public override string ToStringWithPrefix(int depth)
        {
            string text = GetName();
            // UpdateState runs before NowCoefficient and NowExponentiation are read, so the prefix
            // text reflects the current state. Note that coefficient precedes exponent in this
            // form.
            UpdateState();
            if (NowCoefficient != null)
                text += Labels.CoefficientOpen() + NowCoefficient.ToString() + Labels.CloseBrace();
            if (NowExponentiation != null)
                text += Labels.ExponentOpen() + NowExponentiation.ToString() + Labels.CloseBrace();
            if (MathematicsList.Count > 0)
                text += Labels.ArgumentsOpen() +
                    string.Join(Labels.ArgumentSeparator(), MathematicsList.Select(p => p.ToString())) +
                    Labels.CloseBrace();
            // A denominator always gets the denominator prefix. Otherwise the plus prefix is added
            // only when depth > 0, so a term at depth 0 is shown with no leading sign.
            if (!IsDenominator())
            {
                if (depth > 0)
                    text = Labels.PlusPrefix() + text;
            }
            else
                text = Labels.DenominatorPrefix() + text;
            return text;
        }
    }
}
