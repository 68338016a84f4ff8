using System.Collections.Generic;
using Dialogs;
using Localization;

namespace Expressions
{
    /// <summary>
    /// A named constant from MathConverter.Constants; its value comes with its name.
    /// </summary>
    internal class Grouping : IExpression
    {
        private string name = StringTable.CachedText54();
        private double value = double.NaN;

        public string GetName()
        {
            return name;
        }
        public void SetName(string name)
        {
            this.name = name;
            value = MathConverter.Constants[name];
        }

        public Grouping() { }

        public Grouping(string name)
        {
            SetName(name);
        }

        public override string ToString()
        {
            return GetName();
        }

        public override double Evaluate()
        {
            return value;
        }

        public override double Evaluate(Dictionary<string, double> variables)
        {
            return value;
        }

        public override IExpression Clone()
        {
            return CopyStateTo(new Grouping(GetName()));
        }

        public override List<string> GetVariables()
        {
            return new List<string>();
        }

        public override bool IsConstant()
        {
            return true;
        }

        public override IExpression Derive(string variable)
        {
            return new ConstantNode(0);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }
            return GetName().Equals(((Grouping)obj).GetName());
        }

        public override int GetHashCode()
        {
            return 1;
        }
    }
}
