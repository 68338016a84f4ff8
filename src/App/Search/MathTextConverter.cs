/*
 * Converts Office Math (OMML) elements into a LaTeX-style string and returns it as an unformatted
 * FormattedRun. The general Convert walks an element's direct children and sends each recognized
 * kind to its own overload. Those overloads call the general Convert on their argument parts, so
 * nesting is handled by recursion. Base and argument wrappers have no overload of their own, so
 * the general Convert flattens them. Any child kind not listed adds nothing to the output.
 */
using DocumentFormat.OpenXml.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using Math = DocumentFormat.OpenXml.Math;

namespace App.Search
{
    internal class MathTextConverter
    {
        public MathTextConverter()
        {

        }

        /// <summary>
        /// Both branches return a run whose formatting flags are all false; only Text differs. An
        /// empty conversion leaves Text at its default.
        /// </summary>
        public FormattedRun ConvertMath(OfficeMath math)
        {
            string element = Convert(math);

            if (string.IsNullOrEmpty(element))
            {
                return new FormattedRun();
            }
            else
            {
                FormattedRun math2 = new FormattedRun();

                math2.Text = element;

                return math2;
            }
        }

        /// <summary>
        /// The casts pick the overload at compile time. Base has no specific overload, so that call
        /// lands back here and converts the Base's own children.
        /// </summary>
        private string Convert(DocumentFormat.OpenXml.OpenXmlElement element)
        {
            string equa = "";

            foreach (DocumentFormat.OpenXml.OpenXmlElement item in element.Elements())
            {
                if (item is Run)
                {
                    equa = equa + Convert(item as Run);
                }
                else if (item is Fraction)
                {
                    equa = equa + Convert(item as Fraction);
                }
                else if (item is Subscript)
                {
                    equa = equa + Convert(item as Subscript);
                }
                else if (item is Superscript)
                {
                    equa = equa + Convert(item as Superscript);
                }
                else if (item is Nary)
                {
                    equa = equa + Convert(item as Nary);
                }
                else if (item is Radical)
                {
                    equa = equa + Convert(item as Radical);
                }
                else if (item is Matrix)
                {
                    equa = equa + Convert(item as Matrix);
                }
                else if (item is MathFunction)
                {
                    equa = equa + Convert(item as MathFunction);
                }
                else if (item is Delimiter)
                {
                    equa = equa + Convert(item as Delimiter);
                }
                else if (item is LimitLower)
                {
                    equa = equa + Convert(item as LimitLower);
                }
                else if (item is EquationArray)
                {
                    equa = equa + Convert(item as EquationArray);
                }
                else if (item is Base)
                {
                    equa = equa + Convert(item as Base);
                }
            }

            return equa;
        }

        /// <summary>
        /// InnerText joins the text of all descendants of the run and drops the run properties.
        /// </summary>
        private string Convert(Run run)
        {
            return run.InnerText;
        }
        /// <summary>
        /// Example: numerator a and denominator b give \frac{a}{b}. A missing part leaves its
        /// braces empty.
        /// </summary>
        private string Convert(Fraction fractio)
        {
            string denominatorStr = "";
            string numeratorStr = "";

            foreach (DocumentFormat.OpenXml.OpenXmlElement item in fractio.Elements())
            {
                if (item is Numerator)
                {
                    numeratorStr = Convert(item);
                }
                else if (item is Denominator)
                {
                    denominatorStr = Convert(item);
                }
            }


            return "\\frac{" + numeratorStr + "}{" + denominatorStr + "}";

        }
        /// <summary>
        /// Example: base x with subscript i gives x_{i}. The superscript overload below builds
        /// x^{2} the same way.
        /// </summary>
        private string Convert(Subscript subscript)
        {
            string baseArgStr = "";
            string subArgStr = "";

            foreach (DocumentFormat.OpenXml.OpenXmlElement item in subscript.Elements())
            {
                if (item is Base)
                {
                    baseArgStr = Convert(item);
                }
                else if (item is SubArgument)
                {
                    subArgStr = Convert(item);
                }
            }

            return baseArgStr + "_{" + subArgStr + "}";

        }
        private string Convert(Superscript superscript)
        {
            string baseArgStr = "";
            string superArgStr = "";

            foreach (DocumentFormat.OpenXml.OpenXmlElement item in superscript.Elements())
            {
                if (item is Base)
                {
                    baseArgStr = Convert(item);
                }
                else if (item is SuperArgument)
                {
                    superArgStr = Convert(item);
                }
            }

            return baseArgStr + "^{" + superArgStr + "}";

        }
        /// <summary>
        /// Builds an n-ary operator from its operator character, its lower and upper limits, and
        /// its body.
        /// </summary>
        private string Convert(Nary nary)
        {
            string chr = "";
            string lowerStr = "";
            string upperStr = "";
            string exprStr = "";

            foreach (DocumentFormat.OpenXml.OpenXmlElement item in nary.Elements())
            {
                if (item is NaryProperties)
                {
                    //找小标的是什么
                    foreach (DocumentFormat.OpenXml.OpenXmlElement item1 in ((NaryProperties)item).Elements())
                    {
                        if (item1 is AccentChar)
                        {
                            chr = ((AccentChar)item1).Val.Value;
                        }
                    }
                }
                else if (item is SubArgument)
                {
                    lowerStr = Convert(item);
                }
                else if (item is SuperArgument)
                {
                    upperStr = Convert(item);
                }
                else if (item is Base)
                {
                    exprStr = Convert(item);
                }
            }


            string orgStr = "";

            // Only these three characters are mapped. Any other character, or none at all, falls
            // to \int.
            if (chr == "∑")
            {
                orgStr = "\\sum";
            }
            else if (chr == "∫")
            {
                orgStr = "\\int";
            }
            else if (chr == "∏")
            {
                orgStr = "\\prod";
            }
            else
            {
                //暂不支持的类型先用\int代替
                orgStr = "\\int";
            }


            // Limits are added only when non-empty. Example: a sum from i=1 to n over x_{i}
            // becomes \sum_{i=1}^{n}, followed by the body between two string-table pieces.
            if (!string.IsNullOrEmpty(lowerStr))
            {
                orgStr += "_{" + lowerStr + "}";
            }

            if (!string.IsNullOrEmpty(upperStr))
            {
                orgStr += "^{" + upperStr + "}";
            }

            if (!string.IsNullOrEmpty(exprStr))
            {
                orgStr += Localization.StringTable.luw() + exprStr + Localization.StringTable.CachedText323();
            }

            return orgStr;

        }
        /// <summary>
        /// Example: degree 3 and base x give \sqrt[3]{x}.
        /// </summary>
        private string Convert(Radical radical)
        {
            string degStr = "";
            string baseStr = "";

            foreach (DocumentFormat.OpenXml.OpenXmlElement item in radical.Elements())
            {
                if (item is Degree)
                {
                    degStr = Convert(item);
                }
                else if (item is Base)
                {
                    baseStr = Convert(item);
                }
            }

            // An empty degree (a square root) writes no optional argument.
            return "\\sqrt" + (degStr.Length > 0 ? "[" + degStr + "]" : "") + "{" + baseStr + "}";
        }
        /// <summary>
        /// Starts from string-table opening text and appends rows one at a time.
        /// </summary>
        private string Convert(Matrix matrix)
        {
            string mathStr = Localization.StringTable.luy();

            //1行行的遍历
            foreach (MatrixRow rowItem in matrix.Elements<MatrixRow>())
            {
                //一行里, 多个列的遍历
                foreach (DocumentFormat.OpenXml.OpenXmlElement item in rowItem.Elements())
                {
                    if (item is Base)
                    {
                        // Each cell is followed by " & ". At the end of a row this trailing
                        // separator is trimmed and a row break of two backslashes is added.
                        mathStr += Convert(item) + " & ";
                    }
                }

                //方阵的下一行
                mathStr = mathStr.TrimEnd(' ', '&') + "\\\\";
            }

            // The last row break is trimmed before the closing text. Example: rows (a, b) and (c,
            // d) give the opening text, then a & b\\c & d, then \end{array}\]}.
            mathStr = mathStr.TrimEnd(' ', '\\') + "\\end{array}\\]}";

            return mathStr;
        }
        /// <summary>
        /// Example: name sin and base x give sin\left(x\right). The name is the run text as
        /// written, so no backslash is added.
        /// </summary>
        private string Convert(MathFunction function)
        {
            string fName = "";
            string fBase = "";

            foreach (DocumentFormat.OpenXml.OpenXmlElement item in function.Elements())
            {
                if (item is FunctionName)
                {
                    fName = Convert(item);
                }
                else if (item is Base)
                {
                    fBase = Convert(item);
                }
            }

            return fName + "\\left(" + fBase + "\\right)";
        }
        /// <summary>
        /// The defaults are round brackets with a vertical bar between parts, and the properties
        /// can override them. Several Base children are joined with the separator; for example,
        /// begin [, end ] and separator , around a and b give \left[a,b\right].
        /// </summary>
        private string Convert(Delimiter delimiter)
        {
            string begingChr = "(";
            string closeChr = ")";
            string sepChr = "|";
            List<string> bases = new List<string>();

            foreach (DocumentFormat.OpenXml.OpenXmlElement item in delimiter.Elements())
            {
                if (item is DelimiterProperties)
                {
                    foreach (DocumentFormat.OpenXml.OpenXmlElement item1 in item.Elements())
                    {
                        if (item1 is BeginChar)
                        {
                            begingChr = ((BeginChar)item1).Val.Value;
                        }
                        else if (item1 is EndChar)
                        {
                            closeChr = ((EndChar)item1).Val.Value;
                        }
                        else if (item1 is SeparatorChar)
                        {
                            sepChr = ((SeparatorChar)item1).Val.Value;
                        }
                    }
                }
                else if (item is Base)
                {
                    bases.Add(Convert(item));
                }
            }

            // An opening brace must be escaped as "\{"; an empty begin character becomes "." so
            // \left still has an argument.
            if (begingChr.StartsWith("{"))
            {
                begingChr = "\\" + begingChr;
            }
            else if (string.IsNullOrEmpty(begingChr))
            {
                begingChr += ".";
            }

            if (closeChr.StartsWith("}"))
            {
                closeChr = "\\" + closeChr;
            }
            else if (string.IsNullOrEmpty(closeChr))
            {
                closeChr = ".";
            }

            return "\\left" + begingChr + string.Join(sepChr, bases) + "\\right" + closeChr;
        }
        /// <summary>
        /// The base and then the limit are placed between three string-table pieces.
        /// </summary>
        private string Convert(LimitLower lowerLimit)
        {
            string limitStr = "";
            string baseStr = "";

            foreach (DocumentFormat.OpenXml.OpenXmlElement item in lowerLimit.Elements())
            {
                if (item is Base)
                {
                    baseStr = Convert(item);
                }
                else if (item is Limit)
                {
                    limitStr = Convert(item);
                }
            }

            return Localization.StringTable.CachedText93() + baseStr + Localization.StringTable.luo() + limitStr + Localization.StringTable.lvh();
        }
        /// <summary>
        /// Each Base becomes one row, and rows are joined with " \\ ". For example, x=1 and y=2
        /// give {\[\begin{array}{ccl}x=1 \\ y=2\end{array}\]}. Other children are skipped.
        /// </summary>
        private string Convert(Math.EquationArray array)
        {
            List<string> strArray = new List<string>();

            foreach (var item in array.Elements())
            {
                if (item is Math.Base)
                {
                    strArray.Add(Convert(item));
                }
            }

            return "{\\[\\begin{array}{ccl}" + string.Join(" \\\\ ", strArray) + "\\end{array}\\]}";
        }
    }
}
