using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using SkiaSharp;
using Localization;

namespace App.Search
{
    /// <summary>
    /// An element with geometry of its own: a rectangle, circle, ellipse, line, polyline or
    /// polygon read from its attributes. Paths derive from it.
    /// </summary>
    internal class SvgShapeElement : SvgElement
    {
        private static readonly string[] ShapeTags = { "rect", "circle", "ellipse", "line", "polyline", "polygon" };

        public SvgShapeElement(ElementRegistry registry, XElement node, SvgElement parent, int level)
            : base(registry, node, parent, level)
        {
        }

        public static bool IsShapeTag(string tag)
        {
            return System.Array.IndexOf(ShapeTags, tag) >= 0;
        }

        public override bool IsSelectable()
        {
            return true;
        }

        protected override SKPath BuildPath()
        {
            SKPath path = new SKPath();
            switch (node.Name.LocalName)
            {
                case "rect":
                    SKRect rect = SKRect.Create(GetLength("x", 0f), GetLength("y", 0f), GetLength(StringTable.WidthName(), 0f), GetLength(StringTable.HeightName(), 0f));
                    float rx = GetLength("rx", GetLength("ry", 0f));
                    float ry = GetLength("ry", rx);
                    if (rx > 0 || ry > 0)
                    {
                        path.AddRoundRect(rect, rx, ry, SKPathDirection.Clockwise);
                    }
                    else
                    {
                        path.AddRect(rect, SKPathDirection.Clockwise);
                    }
                    break;
                case "circle":
                    path.AddCircle(GetLength("cx", 0f), GetLength("cy", 0f), GetLength("r", 0f), SKPathDirection.Clockwise);
                    break;
                case "ellipse":
                    float cx = GetLength("cx", 0f);
                    float cy = GetLength("cy", 0f);
                    float erx = GetLength("rx", 0f);
                    float ery = GetLength("ry", 0f);
                    path.AddOval(new SKRect(cx - erx, cy - ery, cx + erx, cy + ery), SKPathDirection.Clockwise);
                    break;
                case "line":
                    path.MoveTo(GetLength("x1", 0f), GetLength("y1", 0f));
                    path.LineTo(GetLength("x2", 0f), GetLength("y2", 0f));
                    break;
                case "polyline":
                case "polygon":
                    string[] numbers = ((string)node.Attribute("points") ?? string.Empty).Split(new char[] { ' ', ',', '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
                    List<SKPoint> points = new List<SKPoint>();
                    for (int i = 0; i + 1 < numbers.Length; i += 2)
                    {
                        points.Add(new SKPoint(float.Parse(numbers[i], CultureInfo.InvariantCulture), float.Parse(numbers[i + 1], CultureInfo.InvariantCulture)));
                    }
                    if (points.Count > 0)
                    {
                        path.AddPoly(points.ToArray(), node.Name.LocalName.Equals("polygon"));
                    }
                    break;
            }
            return path;
        }
    }
}
