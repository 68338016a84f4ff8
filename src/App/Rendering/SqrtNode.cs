/*
 * Represents a square root node. It evaluates Math.Sqrt of its first argument, which gives NaN for
 * negative input, and formats itself in two text forms. Its derivative is built with the chain
 * rule as u' / (2·√u), where the factors 2 and √u are both marked as denominators in a product
 * that starts from 1.
 */
using App.Localization;
using App.Mathematics;
using App.Shapes;
using System;
using System.Collections.Generic;

namespace App.Rendering
{
    class SqrtNode : FunctionBase
    {
        public SqrtNode() : base() { }
        public SqrtNode(List<Term> mathematics)
        {
            MathematicsList.AddRange(mathematics);
        }

        public override string ToString()
        {
            // With no argument a fixed empty-root label is returned. Otherwise IsCountParentheses
            // chooses between the parenthesized delimiter labels and the plain opening label.
            if (MathematicsList.Count == 0)
                return Labels.SqrtEmpty();
            if (IsCountParentheses())
                return Labels.SqrtOpenParenthesized() +
                    MathematicsList[0].GetErrorText() +
                    Labels.SqrtCloseParenthesized();
            else
                return Labels.SqrtOpen() +
                    MathematicsList[0].GetErrorText() +
                    Labels.CloseParenthesis();
        }
        public override string ToStringDepth(int TabCount)
        {
            // Starts from ShowText2, then appends exponent and coefficient in that order, each
            // after decimal transformation.
            string dMSize = ShowText2();
            if (NowExponentiation != null)
                dMSize += Labels.ExponentStart() +
                    MathHelper.DecimalTransformation(NowExponentiation.GetErrorText()) +
                    Labels.CloseParenthesis();
            if (NowCoefficient != null)
                dMSize += Labels.CoefficientStart() +
                    MathHelper.DecimalTransformation(NowCoefficient.GetErrorText()) +
                    Labels.CloseParenthesis();
            return dMSize;
        }
        public override double Evaluate()
        {
            return Math.Sqrt(MathematicsList[0].CalculateValue());
        }
        public override double Evaluate(Dictionary<string, double> valueDic)
        {
            return Math.Sqrt(MathematicsList[0].CalculateValue(valueDic));
        }
        public override Expression Differentiate(string id)
        {
            Term anMath = MathematicsList[0];
            // A derivative with respect to a variable absent from the argument is the constant 0.
            if (!anMath.IsContainOnlyId().Contains(id))
                return new Constant(0d);
            // Builds 1 / 2 / √u. For u = x² the chain rule multiplies this by 2x, giving 2x /
            // (2·√(x²)).
            Operation newDerivationMath = new Operation(new Constant(1d));
            Constant two = new Constant(2d);
            two.SetDenominator(true);
            newDerivationMath.Items.Add(two);
            // The inner term is cloned, so the new denominator root does not share the original
            // argument.
            SqrtNode newMath = new SqrtNode(new List<Term>() { anMath.Clone() });
            newMath.SetDenominator(true);
            newDerivationMath.Items.Add(newMath);
            return new TermExpression(new Term(newDerivationMath).MultiplyBy(anMath.Derivation(id), false));
        }
    }
}
