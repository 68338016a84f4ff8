using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Expressions;
using Localization;

namespace Dialogs
{
    /// <summary>
    /// Text side of the expression engine: recognises what starts at the front of the input,
    /// consumes it into a node, splits brackets and arguments, and converts between the written
    /// notation, the engine's plain notation and the script notation.
    /// </summary>
    internal static class MathConverter
    {
        /// <summary>
        /// Group 1 is the function name, group 2 the input after it.
        /// </summary>
        public static readonly Regex FunctionPattern = new Regex(StringTable.MathFunctionPattern(), RegexOptions.Singleline);

        /// <summary>
        /// Group 2 is the text, group 3 the input after it.
        /// </summary>
        public static readonly Regex TextPattern = new Regex(StringTable.MathTextPattern(), RegexOptions.Singleline);

        /// <summary>
        /// Group 1 is the assigned name, group 3 the value.
        /// </summary>
        public static readonly Regex AssignmentPattern = new Regex(StringTable.MathAssignmentPattern(), RegexOptions.Singleline);

        /// <summary>
        /// Functions that take the rest of the input as their one argument.
        /// </summary>
        public static readonly List<string> RawArgumentFunctions = StringTable.MathRawArgumentFunctions()
            .Split(new string[] { StringTable.CachedText80() }, StringSplitOptions.RemoveEmptyEntries).ToList();

        /// <summary>
        /// Named constants and their values.
        /// </summary>
        public static readonly Dictionary<string, double> Constants = new Dictionary<string, double>()
        {
            { StringTable.MathPiName(), Math.PI },
            { StringTable.MathEulerName(), Math.E },
        };

        /// <summary>
        /// Written notation (typed or recognised) to the input the parser reads: white space is
        /// dropped and one pair of enclosing brackets is removed.
        /// </summary>
        public static string Convert(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                if (!char.IsWhiteSpace(c))
                {
                    sb.Append(c);
                }
            }
            return Clean(sb.ToString());
        }

        /// <summary>
        /// Plain notation to script notation: functions lose their prefix and numbers are written
        /// out in decimals.
        /// </summary>
        public static string ToScript(string plain)
        {
            return ToDisplay(plain.Replace(StringTable.CachedText93(), StringTable.CachedText54()));
        }

        /// <summary>
        /// Index of the bracket that closes the one at the start of the text, or -1.
        /// </summary>
        private static int MatchingBracket(string text)
        {
            string openers = StringTable.MathOpeningBrackets();
            string closers = StringTable.MathClosingBrackets();
            if (text.Length == 0 || openers.IndexOf(text[0]) < 0)
            {
                return -1;
            }
            int depth = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (openers.IndexOf(text[i]) >= 0)
                {
                    depth++;
                }
                else if (closers.IndexOf(text[i]) >= 0)
                {
                    depth--;
                    if (depth == 0)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Trims the text and removes one pair of brackets that encloses all of it.
        /// </summary>
        public static string Clean(string text)
        {
            text = text.Trim();
            if (text.Length > 1 && MatchingBracket(text) == text.Length - 1)
            {
                return text.Substring(1, text.Length - 2).Trim();
            }
            return text;
        }

        /// <summary>
        /// Splits off the leading unit: a bracketed part (with its brackets), a number, or one
        /// character. Returns the unit and the rest.
        /// </summary>
        public static string[] SplitBracket(string input)
        {
            if (input.Length == 0)
            {
                return new string[] { input, input };
            }
            int end = MatchingBracket(input);
            if (end < 0)
            {
                end = char.IsDigit(input[0]) ? NumberLength(input) - 1 : 0;
            }
            return new string[] { input.Substring(0, end + 1), input.Substring(end + 1) };
        }

        /// <summary>
        /// Splits at the separators that are outside any bracket. An empty text gives no parts.
        /// </summary>
        public static List<string> SplitArguments(string text, string separator)
        {
            List<string> parts = new List<string>();
            if (text.Length == 0)
            {
                return parts;
            }
            string openers = StringTable.MathOpeningBrackets();
            string closers = StringTable.MathClosingBrackets();
            int depth = 0;
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (openers.IndexOf(text[i]) >= 0)
                {
                    depth++;
                }
                else if (closers.IndexOf(text[i]) >= 0)
                {
                    depth--;
                }
                else if (depth == 0 && string.CompareOrdinal(text, i, separator, 0, separator.Length) == 0)
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + separator.Length;
                    i = start - 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts;
        }

        /// <summary>
        /// Length of the decimal number at the start of the text (digits with one decimal point).
        /// </summary>
        private static int NumberLength(string text)
        {
            string point = NumberFormatInfo.InvariantInfo.NumberDecimalSeparator;
            int i = 0;
            bool hasPoint = false;
            while (i < text.Length)
            {
                if (char.IsDigit(text[i]))
                {
                    i++;
                }
                else if (!hasPoint && string.CompareOrdinal(text, i, point, 0, point.Length) == 0
                    && i + point.Length < text.Length && char.IsDigit(text[i + point.Length]))
                {
                    hasPoint = true;
                    i += point.Length;
                }
                else
                {
                    break;
                }
            }
            return i;
        }

        /// <summary>
        /// Numbers written in exponent form become plain decimals.
        /// </summary>
        public static string ToDisplay(string text)
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                int length = char.IsDigit(text[i]) && (i == 0 || !char.IsLetter(text[i - 1])) ? NumberLength(text.Substring(i)) : 0;
                if (length == 0)
                {
                    sb.Append(text[i]);
                    i++;
                    continue;
                }
                int end = i + length;
                int exponentEnd = ExponentEnd(text, end);
                double value;
                if (exponentEnd > end && double.TryParse(text.Substring(i, exponentEnd - i), NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                    && Math.Abs(value) < 7.9e27)
                {
                    sb.Append(((decimal)value).ToString(CultureInfo.InvariantCulture));
                    i = exponentEnd;
                }
                else
                {
                    sb.Append(text, i, length);
                    i = end;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// End of an exponent part (E, an optional sign, digits) that starts at the given index, or
        /// the index itself when there is none.
        /// </summary>
        private static int ExponentEnd(string text, int start)
        {
            if (start >= text.Length || char.ToUpperInvariant(text[start]) != 'E')
            {
                return start;
            }
            int i = start + 1;
            if (i < text.Length && (text[i] == NumberFormatInfo.InvariantInfo.PositiveSign[0] || text[i] == NumberFormatInfo.InvariantInfo.NegativeSign[0]))
            {
                i++;
            }
            int digits = i;
            while (i < text.Length && char.IsDigit(text[i]))
            {
                i++;
            }
            return i > digits ? i : start;
        }

        /// <summary>
        /// The input without a leading multiplication or division sign.
        /// </summary>
        private static string FactorBody(string input)
        {
            if (input.StartsWith(StringTable.MathMultiplySign()))
            {
                return input.Substring(StringTable.MathMultiplySign().Length);
            }
            if (input.StartsWith(StringTable.MathDivideSign()))
            {
                return input.Substring(StringTable.MathDivideSign().Length);
            }
            return input;
        }

        private static string ConstantNameAt(string input)
        {
            foreach (string name in Constants.Keys.OrderByDescending(k => k.Length))
            {
                if (input.StartsWith(name) && (input.Length == name.Length || !char.IsLetter(input[name.Length])))
                {
                    return name;
                }
            }
            return null;
        }

        public static bool IsTermStart(string input)
        {
            return input.StartsWith(StringTable.MathPlusSign()) || input.StartsWith(StringTable.CachedText132());
        }

        public static bool IsGroupingStart(string input)
        {
            return ConstantNameAt(FactorBody(input)) != null;
        }

        public static bool IsNumberStart(string input)
        {
            return NumberLength(FactorBody(input)) > 0;
        }

        /// <summary>
        /// A symbol is one letter that is not followed by another letter or an argument bracket.
        /// </summary>
        public static bool IsNegationStart(string input)
        {
            string body = FactorBody(input);
            if (body.Length == 0 || !char.IsLetter(body[0]))
            {
                return false;
            }
            string rest = body.Substring(1);
            return rest.Length == 0 || (!char.IsLetter(rest[0]) && !rest.StartsWith(StringTable.ArgumentsOpen()));
        }

        public static bool IsResultStart(string input)
        {
            return MatchingBracket(FactorBody(input)) > 0;
        }

        public static bool IsFunctionStart(string input)
        {
            return FunctionPattern.IsMatch(FactorBody(input));
        }

        /// <summary>
        /// Reads the sign that opens a term.
        /// </summary>
        public static string Consume(string input, ExpressionGroup part)
        {
            if (input.StartsWith(StringTable.MathPlusSign()))
            {
                return input.Substring(StringTable.MathPlusSign().Length);
            }
            if (input.StartsWith(StringTable.CachedText132()))
            {
                part.MarkNegative();
                return input.Substring(StringTable.CachedText132().Length);
            }
            return input;
        }

        /// <summary>
        /// Reads the sign that joins a factor to its term; a division sign puts the factor in the
        /// denominator.
        /// </summary>
        public static string Consume(string input, IExpression node)
        {
            if (input.StartsWith(StringTable.MathDivideSign()))
            {
                node.IsNegative(true);
            }
            return FactorBody(input);
        }

        public static string Consume(string input, Grouping node)
        {
            string name = ConstantNameAt(input);
            node.SetName(name);
            return input.Substring(name.Length);
        }

        public static string Consume(string input, ConstantNode node)
        {
            int length = NumberLength(input);
            node.SetValue(double.Parse(input.Substring(0, length), NumberStyles.Float, CultureInfo.InvariantCulture));
            return input.Substring(length);
        }

        public static string Consume(string input, Negation node)
        {
            node.SetName(input.Substring(0, 1));
            return input.Substring(1);
        }

        public static string Consume(string input, ResultNode node)
        {
            string[] parts = SplitBracket(input);
            node.Value(new Expression(Clean(parts[0])));
            return parts[1];
        }
    }
}
