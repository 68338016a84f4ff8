/*
 * Builds text from glyph outlines taken from an SVG. LoadGlyphs pairs the i-th path element with
 * the i-th character of the sample text, shifts each outline to start at x = 0, and records widths
 * and sizes. LayoutText and FitTextToBox then walk a string and append one path per known
 * character at a running pen position. After each glyph the pen advances by that glyph's width
 * plus Spacing. The constructor calls LoadGlyphs, so the glyph tables are filled before either
 * layout method runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Security.Policy;
using Expressions;
using SkiaSharp;
using App.Search;
using Localization;
namespace Dialogs;
internal class GlyphTextLayout
{
    private float maxHeight;
    private float totalWidth;
    private float meanWidth;
    public int Spacing { get; set; } = 4;
    public string FontFamily { get; set; } = StringTable.CachedText353();
    public string FontWeight { get; set; } = StringTable.CachedText353();
    public float FontSize { get; set; } = 2f;
    private Dictionary<string, List<KeyValuePair<string, float[]>>> dic_glyph = new Dictionary<string, List<KeyValuePair<string, float[]>>>();
    private Dictionary<string, float> dic_glyphWidth = new Dictionary<string, float>();
    
    public GlyphTextLayout (string svg0, string anyText)
    {
        LoadGlyphs(svg0, anyText);
    }
    public void LoadGlyphs (string svg0, string anyText)
    {
        // Only the two glyph tables are cleared. maxHeight and totalWidth are not reset, so they
        // keep the largest values seen across calls.
        dic_glyph.Clear();
        dic_glyphWidth.Clear();
        SvgDocument _SVGDocument = new SvgDocument(svg0); ;
        var items = _SVGDocument.GetRootElement().GetItemsBy(StringTable.PathTag());
        int l = items.Count;
        _SVGDocument.GetRootElement().GetItemsBy();
        float _totalSize = 0;
        for (int i = 0; i < l; i++)
        {
            // anyText must have at least as many characters as there are path elements. If a
            // character repeats, the later glyph replaces the earlier one.
            var key = anyText[i].ToString();
            SvgPathElement element = items[i] as SvgPathElement;
            var size = element.GetBounds();
            dic_glyphWidth[key] = size.Width;//记录下宽度
            // Shifting by -Left puts each outline's left edge at x = 0, so placing it later only
            // needs the pen position.
            dic_glyph[key] = PathDataBuilder.TranslatePathSegments(element.PathData(), -size.Left, 0);
            this.maxHeight = Math.Max(this.maxHeight, size.Height);
            // totalWidth holds the widest single glyph, not a sum; the sum goes into _totalSize.
            this.totalWidth = Math.Max(this.totalWidth, size.Width);
            _totalSize += size.Width;
        }
        this.meanWidth = _totalSize / l;
        // Example: a mean width of 30 gives 30 / 6 = 5. A mean of 9 gives 1, which is raised to
        // the minimum of 2.
        Spacing = Math.Max(2, (int)(meanWidth / 6));
    }

    public SvgDocument LayoutText (string str)
    {
        int l = str.Length;
        SvgDocument svgDoc = new SvgDocument(StringTable.EmptySvgTemplate());
        float _x = Spacing;
        for (int i = 0; i < l; i++)
        {
            var key = str[i].ToString();
            // This character adds a quarter of the widest glyph and no path. Characters that have
            // no glyph are skipped and the pen does not advance.
            if (key.Equals(StringTable.CachedText71()))
            {
                _x += totalWidth / 4;
            }
            else
            if (dic_glyphWidth.ContainsKey(key))
            {
                var size = dic_glyphWidth[key];
                var path = dic_glyph[key];
                SvgPathElement new_fr = (SvgPathElement)svgDoc.GetRootElement().AppendElement(string.Format(StringTable.PathElementFormat(), FontFamily, FontSize));
                new_fr.PathData().Clear();
                new_fr.PathData().AddRange(PathDataBuilder.TranslatePathSegments(path, _x, 0));
                // Example with Spacing 4 and glyph widths 10 and 12: the glyphs land at x = 4 and
                // x = 18, and _x ends at 34, which becomes the document width.
                _x += size + Spacing;
            }
        }
        svgDoc.GetRootElement().SetAttribute(StringTable.WidthAttribute(), _x);
        svgDoc.GetRootElement().SetAttribute(StringTable.HeightAttribute(), maxHeight + Spacing * 2);
        return svgDoc;
    }
    public SvgElement FitTextToBox (string str, SvgDocument svgdoc1, SKRect size, Welnora.SVGraphics.SVGContentAlignment sVGContentAlignment, int margin = 10)
    {
        var svgGlyph = svgdoc1.GetRootElement().AppendElement(StringTable.GroupElementMarkup());
        int l = str.Length;
        float _x = Spacing;
        float first_part_width = -1;
        for (int i = 0; i < l; i++)
        {
            var key = str[i].ToString();
            if (key.Equals(StringTable.CachedText71()))
            {
                _x += totalWidth / 4;
            }
            else if (dic_glyphWidth.ContainsKey(key))
            {
                if (first_part_width < 0)
                { 
                    // This records the width of any leading special characters before the first
                    // glyph, leaving out the initial Spacing. It stays -1 if no glyph is found.
                    first_part_width = _x - Spacing;
                }
                var size2 = dic_glyphWidth[key];
                var path = dic_glyph[key];
                SvgPathElement new_fr = (SvgPathElement)svgGlyph.AppendElement(string.Format(StringTable.GlyphPathFormat(), FontFamily, FontSize, FontSize));
                new_fr.PathData().Clear();
                new_fr.PathData().AddRange(PathDataBuilder.TranslatePathSegments(path, _x, 0));
                _x += size2 + Spacing;
            }
        }
        svgGlyph.GetItemsBy();
        var clone_bounds = svgGlyph.GetBounds();
        // The scale fits the glyph bounds plus that lead width inside the box minus margins on
        // both axes. Example: a box of 200×60, margin 10, bounds 90×20 and lead 0 give min(180/90,
        // 40/20) = 2.
        float final_scale = Math.Min((size.Width - margin * 2) / (clone_bounds.Width+first_part_width), (size.Height - margin * 2) / clone_bounds.Height);
        svgGlyph.ScaleTo(final_scale, final_scale, Welnora.SVGraphics.SVGContentAlignment.TopLeft, true);
        // The left edge is placed at the box's left plus the margin plus the scaled lead, and the
        // group is centred vertically on the box's middle.
        svgGlyph.SetPosition((size.Left + margin + final_scale * first_part_width), (size.MidY), Welnora.SVGraphics.SVGContentAlignment.MiddleLeft, true);
        return svgGlyph;
    }
}
