using System.Collections.Generic;
using Localization;

namespace Expressions
{
    /// <summary>
    /// A whole sum used as one factor, written in brackets: a bracketed part of the input, or a
    /// result the engine builds (a divisor, a power, a derivative).
    /// </summary>
    internal class ResultNode : IExpression
    {
        private Expression value = new Expression();

        public Expression Value()
        {
            return value;
        }
        public void Value(Expression value)
        {
            this.value = value;
        }

        public ResultNode() { }

        public ResultNode(Expression value)
        {
            Value(value);
        }

        public override string ToString()
        {
            return StringTable.ArgumentsOpen() + Value().ToPlainText() + StringTable.ArgumentsClose();
        }

        public override string ToPlainString()
        {
            return StringTable.ArgumentsOpen() + Value().ToString() + StringTable.ArgumentsClose();
        }

        public override double Evaluate()
        {
            return Value().Evaluate();
        }

        public override double Evaluate(Dictionary<string, double> variables)
        {
            return Value().EvaluateWith(variables);
        }

        public override IExpression Clone()
        {
            return CopyStateTo(new ResultNode(Value().Copy()));
        }

        public override List<string> GetVariables()
        {
            return Value().GetSymbols();
        }

        public override bool IsConstant()
        {
            return GetVariables().Count == 0;
        }

        public override void Prepare(int precedence, IEvalContext context)
        {
            base.Prepare(precedence, context);
            Value().SimplifyPass(precedence, context);
        }

        public override IExpression Derive(string variable)
        {
            return new ResultNode(Value().SelectSymbol(variable));
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }
            return Value().Equals(((ResultNode)obj).Value());
        }

        public override int GetHashCode()
        {
            return 4;
        }
    }
}
