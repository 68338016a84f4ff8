/*
 * Computes the tangent of a node's first argument, either from its stored value or from a variable
 * dictionary. It also builds the symbolic derivative with the chain rule, as the first argument's
 * derivative divided by the cosine of that argument squared.
 */
using App.Mathematics;
using App.Rendering;
using App.Shapes;
using System;
using System.Collections.Generic;

namespace App.Quiz
{
    class TanNode : TrigFunction
    {
        /// <summary>
        /// Only the first item of MathematicsList is read by evaluation and differentiation, so at
        /// least one term must be present before either is called.
        /// </summary>
        public TanNode() : base() { }
        public TanNode(List<Term> mathematics)
        {
            MathematicsList.AddRange(mathematics);
        }

        public override double Evaluate()
        {
            return Math.Tan(MathematicsList[0].CalculateValue());
        }
        public override double Evaluate(Dictionary<string, double> valueDic)
        {
            return Math.Tan(MathematicsList[0].CalculateValue(valueDic));
        }
        public override Expression Differentiate(string id)
        {
            Term anMath = MathematicsList[0];
            // If the argument does not depend on id, the derivative is the constant 0.
            if (!anMath.IsContainOnlyId().Contains(id))
                return new Constant(0d);
            // The product starts from 1 and gains cos(u)^2 as a denominator factor, giving
            // 1/cos²(u); the chain rule then multiplies it by u'. For u = 3x this yields
            // 3/cos²(3x).
            Operation newDerivationMath = new Operation(new Constant(1d));
            // The argument is cloned so the derivative tree shares no term with this node.
            Cosine newDenominatorMath = new Cosine(new List<Term>() { anMath.Clone() });
            newDenominatorMath.SetExponentiation(new Term(2d));//二次幂
            newDenominatorMath.SetDenominator(true);
            newDerivationMath.Items.Add(newDenominatorMath);
            return new TermExpression(new Term(newDerivationMath).MultiplyBy(anMath.Derivation(id), false));
        }
    }
}
