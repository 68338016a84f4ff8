/*
 * Builds a SkiaSharp linear gradient shader for a shape from an SvgNode element and its stop
 * children. When element.dhu is set, the referenced node's stops come first, and its element is
 * copied, merged with this one and assigned to element, so the merge stays in effect for later
 * calls. End points are resolved against the shape's outer bounds or the passed bounds, the stops
 * become color and position arrays, and the shape and gradient transforms are combined into the
 * shader's local matrix.
 */
using System;
using a;
using c;
using App.Shapes;
using SkiaSharp;
using System.Collections.Generic;
using System.Xml.Linq;
using static System.Net.Mime.MediaTypeNames;
using Image = SkiaSharp.SKImage;

namespace App.Rendering
{
    class LinearGradientFill : PaintServer//线性
    {
        public LinearGradientFill(SvgContext ibase, XElement node, SvgNode father, int level) : base(ibase, node, father, level)
        {
            this.name = Labels.kyq();
        }

        public override SKShader CreateShader(SKRect bounds, SvgNode shape)
        {
            //上下文边界
            var outerBounds = shape.__n2c40b6fe0743c77103277e46();
            List<SvgNode> stops = new List<SvgNode>();
            if (!string.IsNullOrEmpty(element.dhu))
            {
                // The first character of dhu is dropped before the lookup through father.dks.
                var paretn = father.dks(element.dhu.Substring(1));
                stops.AddRange(paretn.childs);
                stops.AddRange(childs);
                var fi = paretn.element.diz();
                fi.diy(element);
                element = fi;
            }
            else
            {
                stops = childs;
            }
            var rect = outerBounds;
            if (!string.IsNullOrEmpty(element.din) && element.din.Equals(Labels.nbd()))
            {
                var rects = bounds;
                rect = rects;
            }

            // Each coordinate is offset from the rectangle's left or top. When diy reports true
            // for the matching label, the value is a percentage of the size, so Left 10, Width 200
            // and dhh 25 give x0 = 60; otherwise x0 is 10 + 25 = 35.
            float x0 = rect.Left + (element.diy(Labels.kvk()) ? rect.Width * element.dhh / 100f : element.dhh);
            float y0 = rect.Top + (element.diy(Labels.kvm()) ? rect.Height * element.dhi / 100f : element.dhi);
            float x1 = rect.Left + (element.diy(Labels.kvl()) ? rect.Width * element.dhj / 100f : element.dhj);
            float y1 = rect.Top + (element.diy(Labels.kvn()) ? rect.Height * element.dhk / 100f : element.dhk);

            int count = stops.Count;
            SKColor[] gradientColors = new SKColor[count];
            float[] gradientPositions = new float[count];

            for (int i = 0; i < count; i++)
            {
                var nd = (PaintElement)stops[i];
                gradientColors[i] = nd.GetFillColorWithOpacity(shape.dlx);
                // The first and last stops are pinned to 0 and 1 whatever their own offsets; with
                // three stops, the middle one keeps its dhv.
                gradientPositions[i] = i == 0 ? 0 : (i == (count - 1)) ? 1 : nd.element.dhv;
            }


            //处理线性渐变上下文
            var matrix = SKMatrix.CreateIdentity();
            if (!shape.dlx.dhq.IsIdentity)
            {
                matrix = matrix.PostConcat(shape.dlx.dhq);
            }
            if (!element.dht.IsIdentity)
            {
                // PreConcat makes the gradient's own transform apply to points before the shape
                // transform added by PostConcat.
                matrix = matrix.PreConcat(element.dht);
            }
            //设置线性渐变颜色
            return SKShader.CreateLinearGradient(new SKPoint(x0, y0), new SKPoint(x1, y1), gradientColors, gradientPositions, element.djl(), matrix);

        }

    }
}
