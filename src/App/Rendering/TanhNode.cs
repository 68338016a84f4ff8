/*
 * Evaluates the hyperbolic tangent of the first argument. Its derivative is built as (1 −
 * tanh²(u)) · u' by chain rule, and returns the constant 0 when the argument does not depend on
 * the variable.
 */
using App.Localization;
using App.Mathematics;
using App.Shapes;
using System;
using System.Collections.Generic;

namespace App.Rendering
{
    class TanhNode : FunctionBase
    {
        public TanhNode() : base() { }
        public TanhNode(List<Term> mathematics)
        {
            MathematicsList.AddRange(mathematics);
        }
        public override double Evaluate()
        {
            return Math.Tanh(MathematicsList[0].CalculateValue());
        }
        public override double Evaluate(Dictionary<string, double> valueDic)
        {
            return Math.Tanh(MathematicsList[0].CalculateValue(valueDic));
        }
        public override Expression Differentiate(string id)
        {
            Term anMath = MathematicsList[0];
            if (!anMath.IsContainOnlyId().Contains(id))
                return new Constant(0d);
            // The operation holds the minus operator and tanh(u) squared. Adding it to the term 1
            // forms 1 − tanh²(u), which is then multiplied by the argument's derivative. For u =
            // 2x this gives 2·(1 − tanh²(2x)).
            Operation newDerivationMath = new Operation();
            newDerivationMath.SetOperator(Labels.MinusOperator());
            TanhNode newMath = new TanhNode(new List<Term>() { anMath.Clone() });
            newMath.SetExponentiation(new Term(2d));
            newDerivationMath.Items.Add(newMath);
            Term one = new Term(1d);
            one.Operations.Add(newDerivationMath);
            return new TermExpression(one.MultiplyBy(anMath.Derivation(id), false));
        }
    }
}
