using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using SkiaSharp;

namespace App.Search
{
    /// <summary>
    /// A path element. Its commands are kept as (command letter, values) pairs, read once from
    /// the d attribute; callers may edit the list directly, and the geometry is built from it on
    /// every use.
    /// </summary>
    internal class SvgPathElement : SvgShapeElement
    {
        private List<KeyValuePair<string, float[]>> pathData = new List<KeyValuePair<string, float[]>>();

        public SvgPathElement(ElementRegistry registry, XElement node, SvgElement parent, int level)
            : base(registry, node, parent, level)
        {
            pathData = ParsePathData((string)node.Attribute("d") ?? string.Empty);
        }

        public List<KeyValuePair<string, float[]>> PathData()
        {
            return pathData;
        }

        public override void SetAttribute(string name, object value)
        {
            base.SetAttribute(name, value);
            if (name.Equals("d"))
            {
                pathData = ParsePathData((string)node.Attribute("d") ?? string.Empty);
            }
        }

        /// <summary>
        /// Number of values each command takes.
        /// </summary>
        private static int ValueCount(char command)
        {
            switch (char.ToUpperInvariant(command))
            {
                case 'M': case 'L': case 'T': return 2;
                case 'H': case 'V': return 1;
                case 'S': case 'Q': return 4;
                case 'C': return 6;
                case 'A': return 7;
                default: return 0;
            }
        }

        /// <summary>
        /// Splits path text into commands; values beyond a command's count repeat it (after a
        /// move, as a line).
        /// </summary>
        private static List<KeyValuePair<string, float[]>> ParsePathData(string text)
        {
            List<KeyValuePair<string, float[]>> result = new List<KeyValuePair<string, float[]>>();
            char command = '\0';
            List<float> values = new List<float>();
            int i = 0;
            while (i <= text.Length)
            {
                char c = i < text.Length ? text[i] : '\0';
                if (i == text.Length || (char.IsLetter(c) && c != 'e' && c != 'E'))
                {
                    if (command != '\0')
                    {
                        int count = ValueCount(command);
                        if (count == 0)
                        {
                            result.Add(new KeyValuePair<string, float[]>(command.ToString(), new float[0]));
                        }
                        char current = command;
                        for (int start = 0; count > 0 && start + count <= values.Count; start += count)
                        {
                            result.Add(new KeyValuePair<string, float[]>(current.ToString(), values.GetRange(start, count).ToArray()));
                            if (current == 'M')
                            {
                                current = 'L';
                            }
                            else if (current == 'm')
                            {
                                current = 'l';
                            }
                        }
                    }
                    command = c;
                    values.Clear();
                    i++;
                }
                else if (char.IsDigit(c) || c == '.' || c == '-' || c == '+')
                {
                    int start = i;
                    bool point = false;
                    i++;
                    while (i < text.Length)
                    {
                        char d = text[i];
                        if (char.IsDigit(d))
                        {
                            i++;
                        }
                        else if (d == '.' && !point && text[start] != '.')
                        {
                            point = true;
                            i++;
                        }
                        else if ((d == 'e' || d == 'E') && i + 1 < text.Length)
                        {
                            i++;
                            if (text[i] == '-' || text[i] == '+')
                            {
                                i++;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    float value;
                    if (float.TryParse(text.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    {
                        values.Add(value);
                    }
                }
                else
                {
                    i++;
                }
            }
            return result;
        }

        protected override SKPath BuildPath()
        {
            SKPath path = new SKPath();
            float x = 0, y = 0, startX = 0, startY = 0;
            float controlX = 0, controlY = 0;
            char previous = '\0';
            foreach (KeyValuePair<string, float[]> segment in pathData)
            {
                if (segment.Key.Length == 0)
                {
                    continue;
                }
                char command = segment.Key[0];
                float[] v = segment.Value;
                bool relative = char.IsLower(command);
                float ox = relative ? x : 0;
                float oy = relative ? y : 0;
                char upper = char.ToUpperInvariant(command);
                switch (upper)
                {
                    case 'M':
                        x = ox + v[0];
                        y = oy + v[1];
                        path.MoveTo(x, y);
                        startX = x;
                        startY = y;
                        break;
                    case 'L':
                        x = ox + v[0];
                        y = oy + v[1];
                        path.LineTo(x, y);
                        break;
                    case 'H':
                        x = ox + v[0];
                        path.LineTo(x, y);
                        break;
                    case 'V':
                        y = (relative ? y : 0) + v[0];
                        path.LineTo(x, y);
                        break;
                    case 'C':
                        path.CubicTo(ox + v[0], oy + v[1], ox + v[2], oy + v[3], ox + v[4], oy + v[5]);
                        controlX = ox + v[2];
                        controlY = oy + v[3];
                        x = ox + v[4];
                        y = oy + v[5];
                        break;
                    case 'S':
                        // The first control point mirrors the last one of a preceding cubic.
                        float sx = "CS".IndexOf(char.ToUpperInvariant(previous)) >= 0 ? 2 * x - controlX : x;
                        float sy = "CS".IndexOf(char.ToUpperInvariant(previous)) >= 0 ? 2 * y - controlY : y;
                        path.CubicTo(sx, sy, ox + v[0], oy + v[1], ox + v[2], oy + v[3]);
                        controlX = ox + v[0];
                        controlY = oy + v[1];
                        x = ox + v[2];
                        y = oy + v[3];
                        break;
                    case 'Q':
                        path.QuadTo(ox + v[0], oy + v[1], ox + v[2], oy + v[3]);
                        controlX = ox + v[0];
                        controlY = oy + v[1];
                        x = ox + v[2];
                        y = oy + v[3];
                        break;
                    case 'T':
                        // The control point mirrors the last one of a preceding quadratic.
                        controlX = "QT".IndexOf(char.ToUpperInvariant(previous)) >= 0 ? 2 * x - controlX : x;
                        controlY = "QT".IndexOf(char.ToUpperInvariant(previous)) >= 0 ? 2 * y - controlY : y;
                        x = ox + v[0];
                        y = oy + v[1];
                        path.QuadTo(controlX, controlY, x, y);
                        break;
                    case 'A':
                        x = ox + v[5];
                        y = oy + v[6];
                        path.ArcTo(v[0], v[1], v[2], v[3] != 0 ? SKPathArcSize.Large : SKPathArcSize.Small,
                            v[4] != 0 ? SKPathDirection.Clockwise : SKPathDirection.CounterClockwise, x, y);
                        break;
                    case 'Z':
                        path.Close();
                        x = startX;
                        y = startY;
                        break;
                }
                previous = command;
            }
            return path;
        }
    }
}
