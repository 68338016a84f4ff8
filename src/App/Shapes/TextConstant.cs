/*
 * Holds a plain text value as an expression leaf. It has no numeric value, so both Evaluate
 * overloads return NaN, and it reports no variables. Both text forms return the stored string
 * unchanged. Clone and Differentiate each produce a new TextConstant with the same text.
 */
using App.Localization;
using App.Mathematics;
using System;
using System.Collections.Generic;

namespace App.Shapes
{
    class TextConstant : Expression
    {
        private string id = Labels.Empty();

        public string GetValue()
        {
            return id;
        }
        public void SetValue(string value)
        {
            id = value;
        }
        public TextConstant()
        { }
        public TextConstant(string id)
        {
            SetValue(id);
        }
        public override string GetText()
        {
            return GetValue();
        }
        public override string GetDisplayText()
        {
            return GetValue();
        }
        public override double Evaluate()
        {
            return double.NaN;
        }
        public override double Evaluate(Dictionary<string, double> valueDic)
        {
            return double.NaN;
        }
        public override List<string> GetVariables()
        {
            return new List<string>();
        }
        public override bool IsVariable()
        {
            return false;
        }
        public override Expression Clone()
        {
            return new TextConstant(GetValue());
        }
        public override bool Equals5(object obj)
        {
            // Only objects of exactly this runtime type can be equal, and equality compares the
            // stored strings.
            if (obj == null || obj.GetType() != GetType())
                return false;
            TextConstant compare = (TextConstant)obj;
            return GetValue().Equals(compare.GetValue());
        }
        public override int GetHashCode()
        {
            // Every instance returns the same hash code, so instances that are equal by Equals5
            // always share a hash.
            return 5;
        }
        public override Expression Differentiate(string id)
        {
            // The id parameter is ignored, and the result keeps the same text.
            return new TextConstant(GetValue());
        }
    }
}
