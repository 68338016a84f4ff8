using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using SkiaSharp;
using Welnora.SVGraphics;
using Localization;

namespace App.Search
{
    /// <summary>
    /// One element of an SVG drawing, read from its XML node. The base class stands for the root
    /// and for groups: it has no geometry of its own and draws its children. Shapes and paths
    /// derive from SvgShapeElement.
    /// </summary>
    internal class SvgElement
    {
        protected ElementRegistry registry;
        protected XElement node;
        protected SvgElement parent;
        protected int level;
        private bool visible = true;

        private List<SvgElement> children = new List<SvgElement>();

        public List<SvgElement> Children
        {
            get { return children; }
        }

        private ElementLayout layout;

        public ElementLayout Layout
        {
            get { return layout; }
        }

        protected SvgElement(ElementRegistry registry, XElement node, SvgElement parent, int level)
        {
            this.registry = registry;
            this.node = node;
            this.parent = parent;
            this.level = level;
            layout = new ElementLayout(this);
        }

        /// <summary>
        /// Builds the element for the node and, depth first, for all nodes below it. Elements
        /// with an id are registered; an element without a parent becomes the registry's root.
        /// </summary>
        public static SvgElement Parse(ElementRegistry registry, XElement node, SvgElement parent, int level)
        {
            SvgElement element;
            string tag = node.Name.LocalName;
            if (tag.Equals(StringTable.PathTag()))
            {
                element = new SvgPathElement(registry, node, parent, level);
            }
            else if (SvgShapeElement.IsShapeTag(tag))
            {
                element = new SvgShapeElement(registry, node, parent, level);
            }
            else
            {
                element = new SvgElement(registry, node, parent, level);
            }
            if (parent == null)
            {
                registry.rootElement = element;
            }
            string id = (string)node.Attribute("id");
            if (id != null)
            {
                registry.AddElement(id, element);
            }
            element.ReadAttributes();
            foreach (XElement child in node.Elements())
            {
                element.children.Add(Parse(registry, child, element, level + 1));
            }
            if (parent == null)
            {
                element.ResolveTransform();
            }
            return element;
        }

        protected static float ParseLength(string text, float defaultValue)
        {
            if (string.IsNullOrEmpty(text))
            {
                return defaultValue;
            }
            int end = 0;
            while (end < text.Length && (char.IsDigit(text[end]) || text[end] == '.' || text[end] == '-' || text[end] == '+'
                || ((text[end] == 'e' || text[end] == 'E') && end > 0 && end + 1 < text.Length && !char.IsLetter(text[end + 1]))))
            {
                end++;
            }
            float value;
            return float.TryParse(text.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        protected float GetLength(string name, float defaultValue)
        {
            return ParseLength((string)node.Attribute(name), defaultValue);
        }

        /// <summary>
        /// A presentation value: the attribute, else the declaration in the style attribute, else
        /// the parent's value.
        /// </summary>
        protected string GetStyle(string name)
        {
            string value = (string)node.Attribute(name);
            if (value != null)
            {
                return value.Trim();
            }
            string style = (string)node.Attribute("style");
            if (style != null)
            {
                foreach (string declaration in style.Split(';'))
                {
                    int colon = declaration.IndexOf(':');
                    if (colon > 0 && declaration.Substring(0, colon).Trim().Equals(name))
                    {
                        return declaration.Substring(colon + 1).Trim();
                    }
                }
            }
            return parent == null ? null : parent.GetStyle(name);
        }

        /// <summary>
        /// Reads the own transform and the size of the coordinate system (the view box, else the
        /// width and height).
        /// </summary>
        protected virtual void ReadAttributes()
        {
            string transform = (string)node.Attribute("transform");
            layout.Matrix = transform == null ? SKMatrix.CreateIdentity() : new TransformParser(transform).Matrix;
            string viewBox = (string)node.Attribute("viewBox");
            if (viewBox != null)
            {
                Dialogs.ViewBox box = new Dialogs.ViewBox(viewBox);
                layout.X = box.MinX;
                layout.Y = box.MinY;
                layout.Width = box.Width;
                layout.Height = box.Height;
            }
            else
            {
                layout.X = 0f;
                layout.Y = 0f;
                layout.Width = GetLength(StringTable.WidthName(), 0f);
                layout.Height = GetLength(StringTable.HeightName(), 0f);
            }
        }

        /// <summary>
        /// Sets the total matrix of this element and all below it from the parent's.
        /// </summary>
        public void ResolveTransform()
        {
            SKMatrix parentMatrix = parent == null ? SKMatrix.CreateIdentity() : parent.layout.TotalMatrix;
            layout.TotalMatrix = parentMatrix.PreConcat(layout.Matrix);
            foreach (SvgElement child in children)
            {
                child.ResolveTransform();
            }
        }

        /// <summary>
        /// Reads the attributes of this element and of all below it again.
        /// </summary>
        public void Refresh()
        {
            ReadAttributes();
            foreach (SvgElement child in children)
            {
                child.Refresh();
            }
            ResolveTransform();
        }

        /// <summary>
        /// The own geometry in own coordinates; a group has none.
        /// </summary>
        protected virtual SKPath BuildPath()
        {
            return new SKPath();
        }

        /// <summary>
        /// The geometry of this element and of its enabled children, in resolved coordinates.
        /// </summary>
        public SKPath GetPath()
        {
            SKPath path = new SKPath();
            SKPath own = BuildPath();
            if (!own.IsEmpty)
            {
                own.Transform(layout.TotalMatrix);
                path.AddPath(own, SKPathAddMode.Append);
            }
            foreach (SvgElement child in children)
            {
                if (child.IsEnabled())
                {
                    path.AddPath(child.GetPath(), SKPathAddMode.Append);
                }
            }
            return path;
        }

        public SKRect GetBounds()
        {
            SKRect bounds;
            GetPath().GetTightBounds(out bounds);
            return bounds;
        }

        /// <summary>
        /// True when the point (in resolved coordinates) lies in the filled area or on the
        /// stroke.
        /// </summary>
        public bool Contains(float x, float y)
        {
            SKPath path = GetPath();
            if (path.Contains(x, y))
            {
                return true;
            }
            float strokeWidth = GetLength(StringTable.StrokeWidthName(), 1f) * layout.TotalMatrix.ScaleX;
            using (SKPaint stroke = new SKPaint() { Style = SKPaintStyle.Stroke, StrokeWidth = Math.Max(strokeWidth, 1f) })
            {
                return stroke.GetFillPath(path).Contains(x, y);
            }
        }

        /// <summary>
        /// Draws this element, when visible, and then its children.
        /// </summary>
        public void Draw(SKCanvas canvas, SKPaint paint)
        {
            if (!IsEnabled())
            {
                return;
            }
            if (IsVisible())
            {
                DrawSelf(canvas, paint);
            }
            foreach (SvgElement child in children)
            {
                child.Draw(canvas, paint);
            }
        }

        /// <summary>
        /// Fills and strokes the own geometry with the element's presentation values.
        /// </summary>
        protected virtual void DrawSelf(SKCanvas canvas, SKPaint paint)
        {
            SKPath path = BuildPath();
            if (path.IsEmpty)
            {
                return;
            }
            float opacity = ParseLength(GetStyle("opacity"), 1f);
            canvas.Save();
            canvas.SetMatrix(layout.TotalMatrix);
            string fill = GetStyle(StringTable.FillName()) ?? "black";
            if (!fill.Equals("none"))
            {
                paint.Reset();
                paint.IsAntialias = true;
                paint.Style = SKPaintStyle.Fill;
                paint.Color = WithOpacity(SvgLayout.ParseColor(fill), opacity * ParseLength(GetStyle("fill-opacity"), 1f));
                canvas.DrawPath(path, paint);
            }
            string stroke = GetStyle(StringTable.StrokeName());
            float strokeWidth = ParseLength(GetStyle(StringTable.StrokeWidthName()), 1f);
            if (stroke != null && !stroke.Equals("none") && strokeWidth > 0)
            {
                paint.Reset();
                paint.IsAntialias = true;
                paint.Style = SKPaintStyle.Stroke;
                paint.StrokeWidth = strokeWidth;
                paint.StrokeCap = "round".Equals(GetStyle("stroke-linecap")) ? SKStrokeCap.Round : "square".Equals(GetStyle("stroke-linecap")) ? SKStrokeCap.Square : SKStrokeCap.Butt;
                paint.StrokeJoin = "round".Equals(GetStyle("stroke-linejoin")) ? SKStrokeJoin.Round : "bevel".Equals(GetStyle("stroke-linejoin")) ? SKStrokeJoin.Bevel : SKStrokeJoin.Miter;
                paint.Color = WithOpacity(SvgLayout.ParseColor(stroke), opacity * ParseLength(GetStyle("stroke-opacity"), 1f));
                canvas.DrawPath(path, paint);
            }
            canvas.Restore();
        }

        private static SKColor WithOpacity(SKColor color, float opacity)
        {
            return color.WithAlpha((byte)Math.Max(0, Math.Min(255, color.Alpha * opacity)));
        }

        /// <summary>
        /// False when the element is hidden by SetVisible, by its visibility value or by a hidden
        /// parent. A hidden element still takes its place.
        /// </summary>
        public bool IsVisible()
        {
            return visible && !"hidden".Equals(GetStyle("visibility")) && (parent == null || parent.IsVisible());
        }

        public void SetVisible(bool value)
        {
            visible = value;
        }

        /// <summary>
        /// False when the element is not displayed at all: it neither draws nor counts in bounds.
        /// </summary>
        public bool IsEnabled()
        {
            return !"none".Equals(GetStyle("display"));
        }

        /// <summary>
        /// Only elements with geometry of their own can be selected; groups are searched through.
        /// </summary>
        public virtual bool IsSelectable()
        {
            return false;
        }

        public bool IsHitTestVisible()
        {
            return !"none".Equals(GetStyle("pointer-events"));
        }

        /// <summary>
        /// Writes the attribute and reads the element's attributes again at once.
        /// </summary>
        public virtual void SetAttribute(string name, object value)
        {
            IFormattable number = value as IFormattable;
            node.SetAttributeValue(name, number != null ? number.ToString(null, CultureInfo.InvariantCulture) : value);
            ReadAttributes();
            ResolveTransform();
        }

        /// <summary>
        /// Parses the markup as a new last child of this element and returns it.
        /// </summary>
        public SvgElement AppendElement(string markup)
        {
            XElement childNode = XElement.Parse(markup);
            node.Add(childNode);
            SvgElement element = Parse(registry, childNode, this, level + 1);
            children.Add(element);
            element.ResolveTransform();
            return element;
        }

        /// <summary>
        /// All elements below this one, depth first; with a tag, only those of that tag.
        /// </summary>
        public List<SvgElement> GetItemsBy(string tag = null)
        {
            List<SvgElement> items = new List<SvgElement>();
            foreach (SvgElement child in children)
            {
                if (tag == null || child.node.Name.LocalName.Equals(tag))
                {
                    items.Add(child);
                }
                items.AddRange(child.GetItemsBy(tag));
            }
            return items;
        }

        /// <summary>
        /// Moves the element so that the anchor of its bounds given by the alignment lands on the
        /// point. With persist the move is written to the transform attribute, so it outlasts
        /// Refresh.
        /// </summary>
        public void SetPosition(float x, float y, SVGContentAlignment alignment, bool persist)
        {
            SKPoint delta = SvgLayout.AlignPoint(GetBounds(), new SKPoint(x, y), alignment);
            ApplyTransform(SKMatrix.CreateTranslation(delta.X, delta.Y), persist);
        }

        /// <summary>
        /// Scales the element around the anchor of its bounds given by the alignment.
        /// </summary>
        public void ScaleTo(float scaleX, float scaleY, SVGContentAlignment alignment, bool persist)
        {
            SKPoint offset = SvgLayout.AlignPoint(GetBounds(), new SKPoint(0f, 0f), alignment);
            ApplyTransform(SKMatrix.CreateScale(scaleX, scaleY, -offset.X, -offset.Y), persist);
        }

        /// <summary>
        /// Applies a matrix given in resolved coordinates to the own transform.
        /// </summary>
        private void ApplyTransform(SKMatrix matrix, bool persist)
        {
            SKMatrix parentMatrix = parent == null ? SKMatrix.CreateIdentity() : parent.layout.TotalMatrix;
            SKMatrix inverse;
            if (!parentMatrix.TryInvert(out inverse))
            {
                inverse = SKMatrix.CreateIdentity();
            }
            layout.Matrix = layout.Matrix.PostConcat(parentMatrix).PostConcat(matrix).PostConcat(inverse);
            ResolveTransform();
            if (persist)
            {
                TransformParser transform = new TransformParser(StringTable.CachedText54());
                transform.Matrix = layout.Matrix;
                string[] values = Array.ConvertAll(transform.GetSvgMatrixValues(), v => v.ToString(CultureInfo.InvariantCulture));
                node.SetAttributeValue("transform", StringTable.MatrixKeyword() + "(" + string.Join(" ", values) + ")");
            }
        }
    }
}
