using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Welnora.SVGraphics;
using SkiaSharp;

namespace App.Search
{
    /// <summary>
    /// Static helpers for parsing and converting colors, fitting content into a target area,
    /// anchoring points and rectangles, and measuring text.
    /// </summary>
    internal class SvgLayout
    {
        /// <summary>
        ///     문자 색을 <see cref="SKColor" /> 형식으로 변환합니다.
        /// </summary>
        /// <param name="text">변환할 문자를 지정합니다.</param>
        /// <returns>변환한 <see cref="SKColor" /> 데이터를 반환합니다.</returns>
        public static SKColor ParseColor(string text)
        {
            // Text starting with "#" is passed to SKColor.Parse. Everything else is treated as a
            // color name, and null text fails on StartsWith.
            if (text.StartsWith("#"))
                return SKColor.Parse(text);
            
            // Spaces are removed and case is ignored, so "Light Blue" and "lightblue" both match a
            // field of SKColors with that name.
            text = text.Replace(" ", "").ToLower();
            // The named colors are looked up by reflection over the public static fields of
            // SKColors. The first match is returned.
            var fieldInfos = typeof(SKColors).GetFields();
            for (var i = 0; i < fieldInfos.Length; i++)
                if (fieldInfos[i].Name.ToLower().Equals(text))
                    return (SKColor)fieldInfos[i].GetValue(null);
            
            // An unknown name returns SKColor.Empty rather than throwing, so callers cannot tell
            // an unknown name from a real value equal to Empty.
            return SKColor.Empty;
        }

        /// <summary>
        ///     원본 크기에 따라 주어진 지시문에 따라 대상 크기를 정렬하는 데 필요한 크기 변경 비율, 변환 및 뷰포트를 계산합니다.
        /// </summary>
        /// <param name="contentWidth">원하는 정렬위치에 있는 개체의 가로값을 지정합니다.</param>
        /// <param name="contentHeight">원하는 정렬위치에 있는 개체의 세로값을 지정합니다.</param>
        /// <param name="targetWidth">배치할 기준 너비를 지정합니다.</param>
        /// <param name="targetHeight">배치할 기준 높이를 지정합니다.</param>
        /// <param name="alignment">개체를 배치할 방법을 지정합니다.</param>
        /// <returns>배치된 개체의 영역을 반환합니다.</returns>
        public static SKRect AlignContent(float contentWidth, float contentHeight, float targetWidth, float targetHeight,
            SVGContentAlignment alignment)
        {
            // Width and height start at the content size. They are replaced by scaled values
            // below, or reset to the content size by the NoScale cases.
            var scaledWidth = contentWidth;
            var scaledHeight = contentHeight;
            // A zero or negative target falls back to the content size, so a call with 0 x 0 keeps
            // the drawing at its own size. For example, content 200 x 100 with target 0 x 0 and
            // TopLeft gives (0, 0, 200, 100).
            targetWidth = targetWidth <= 0f ? scaledWidth : targetWidth;
            targetHeight = targetHeight <= 0f ? scaledHeight : targetHeight;
            // Fit fills the whole target and ignores the aspect ratio, so no offset is applied.
            // The caller's width/height ratio then gives unequal X and Y scales.
            if (alignment == SVGContentAlignment.Fit)
                return new SKRect(0f, 0f, targetWidth, targetHeight);
            
            float freeX;
            float freeY;
            float rawFreeX;
            float rawFreeY;
            float offsetX;
            float offsetY;
            if (targetWidth > 0f)
            {
                // Dividing by a content width or height of zero gives infinity or NaN here. The
                // smaller ratio is then used so the scaled content fits on both axes.
                var scaleX = targetWidth / contentWidth;
                var scaleY = targetHeight / contentHeight;
                // Uniform scale by the smaller ratio. Content 200 x 100 in a 400 x 400 target
                // gives scaleX 2 and scaleY 4, so scale is 2 and the result is 400 x 200.
                var scale = Math.Min(scaleX, scaleY);
                scaledWidth *= scale;
                scaledHeight *= scale;
            }

            // Free space left after scaling. In the 200 x 100 into 400 x 400 example it is freeX 0
            // and freeY 200, so MiddleCenter places the content at (0, 100, 400, 300).
            freeX = targetWidth - scaledWidth;
            freeY = targetHeight - scaledHeight;
            // Free space at the unscaled size, used only by the NoScale cases. It is negative when
            // the content is larger than the target, which pushes the offset left or up and lets
            // the content overflow on both sides.
            rawFreeX = targetWidth - contentWidth;
            rawFreeY = targetHeight - contentHeight;
            offsetX = 0f;
            offsetY = 0f;
            // TopLeft and any value not listed here keep offset (0, 0) with the scaled size.
            switch (alignment)
            {
                case SVGContentAlignment.TopLeft:
                    offsetX = 0f;
                    offsetY = 0f;
                    break;
                case SVGContentAlignment.TopCenter:
                    offsetX = freeX / 2f;
                    break;
                case SVGContentAlignment.TopRight:
                    offsetX = freeX;
                    break;
                case SVGContentAlignment.MiddleLeft:
                    offsetY = freeY / 2f;
                    break;
                case SVGContentAlignment.MiddleCenter:
                    offsetX = freeX / 2f;
                    offsetY = freeY / 2f;
                    break;
                case SVGContentAlignment.MiddleRight:
                    offsetX = freeX;
                    offsetY = freeY / 2f;
                    break;
                case SVGContentAlignment.BottomLeft:
                    offsetY = freeY;
                    break;
                case SVGContentAlignment.BottomCenter:
                    offsetX = freeX / 2f;
                    offsetY = freeY;
                    break;
                case SVGContentAlignment.BottomRight:
                    offsetX = freeX;
                    offsetY = freeY;
                    break;
                // NoScale cases restore the original size, so the scaling above is discarded and
                // only the offset is applied. For example, 200 x 100 in 400 x 400 with
                // MiddleCenterNoScale gives rawFree (200, 300) and the rectangle (100, 150, 300,
                // 250).
                case SVGContentAlignment.TopLeftNoScale:
                    offsetX = 0f;
                    offsetY = 0f;
                    scaledWidth = contentWidth;
                    scaledHeight = contentHeight;
                    break;
                case SVGContentAlignment.TopCenterNoScale:
                    offsetX = rawFreeX / 2f;
                    scaledWidth = contentWidth;
                    scaledHeight = contentHeight;
                    break;
                case SVGContentAlignment.TopRightNoScale:
                    offsetX = rawFreeX;
                    scaledWidth = contentWidth;
                    scaledHeight = contentHeight;
                    break;
                case SVGContentAlignment.MiddleLeftNoScale:
                    offsetY = rawFreeY / 2f;
                    scaledWidth = contentWidth;
                    scaledHeight = contentHeight;
                    break;
                case SVGContentAlignment.MiddleCenterNoScale:
                    offsetX = rawFreeX / 2f;
                    offsetY = rawFreeY / 2f;
                    scaledWidth = contentWidth;
                    scaledHeight = contentHeight;
                    break;
                case SVGContentAlignment.MiddleRightNoScale:
                    offsetX = rawFreeX;
                    offsetY = rawFreeY / 2f;
                    scaledWidth = contentWidth;
                    scaledHeight = contentHeight;
                    break;
                case SVGContentAlignment.BottomLeftNoScale:
                    offsetY = rawFreeY;
                    scaledWidth = contentWidth;
                    scaledHeight = contentHeight;
                    break;
                case SVGContentAlignment.BottomCenterNoScale:
                    offsetX = rawFreeX / 2f;
                    offsetY = rawFreeY;
                    scaledWidth = contentWidth;
                    scaledHeight = contentHeight;
                    break;
                case SVGContentAlignment.BottomRightNoScale:
                    offsetX = rawFreeX;
                    offsetY = rawFreeY;
                    scaledWidth = contentWidth;
                    scaledHeight = contentHeight;
                    break;
            }

            // The returned rectangle is in target coordinates, starting at (0, 0) plus the
            // alignment offset. It never includes a target origin.
            var skRect = new SKRect(offsetX, offsetY, scaledWidth + offsetX, scaledHeight + offsetY);
            return skRect;
        }

        /// <summary>
        ///     사각형 내부 너비와 높이를 기준으로 한 개체 위치를 계산합니다.
        /// </summary>
        /// <param name="bounds">기준 크기를 제공하는 사각형을 지정합니다.</param>
        /// <param name="point">실제 개체의 좌표를 지정합니다.</param>
        /// <param name="alignment">실제 좌표 배치 방법을 지정합니다.</param>
        /// <returns>실제 기존좌표에서 새로운 좌표로 반환합니다.</returns>
        public static SKPoint AlignPoint(SKRect bounds, SKPoint point,
            SVGContentAlignment alignment)
        {
            // Converts a point into coordinates relative to the chosen anchor of the bounds. The
            // anchor is the top-left, centre, or an edge point.
            var left = bounds.Left;
            var top = bounds.Top;
            var x = point.X;
            var y = point.Y;
            var width = bounds.Width;
            var height = bounds.Height;
            var halfWidth = width / 2f;
            var halfHeight = height / 2f;
            // For example, bounds (10, 20, 110, 70) with point (60, 45) gives the relative point
            // (50, 25). MiddleCenter then subtracts half the size (50, 25) and returns (0, 0).
            var relativeX = x - left;
            var relativeY = y - top;
            // TopLeft and every NoScale value fall through, so the result is measured from the
            // top-left corner.
            switch (alignment)
            {
                case SVGContentAlignment.TopCenter:
                    relativeX -= halfWidth;
                    break;
                case SVGContentAlignment.TopRight:
                    relativeX -= width;
                    break;
                case SVGContentAlignment.MiddleLeft:
                    relativeY -= halfHeight;
                    break;
                case SVGContentAlignment.MiddleCenter:
                    relativeX -= halfWidth;
                    relativeY -= halfHeight;
                    break;
                case SVGContentAlignment.MiddleRight:
                    relativeX -= width;
                    relativeY -= halfHeight;
                    break;
                case SVGContentAlignment.BottomLeft:
                    relativeY -= height;
                    break;
                case SVGContentAlignment.BottomCenter:
                    relativeX -= halfWidth;
                    relativeY -= height;
                    break;
                case SVGContentAlignment.BottomRight:
                    relativeX -= width;
                    relativeY -= height;
                    break;
            }

            return new SKPoint(relativeX, relativeY);
        }

        /// <summary>
        ///     주어진 사각형내의 기준 크기와 실제 크기를 기준으로한 새로운 사각형의 위치를 계산합니다.
        /// </summary>
        /// <param name="bounds">새로운 사각형의 기준 크기를 제공하는 사각형을 지정합니다.</param>
        /// <param name="size">실제 크기를 지정합니다.</param>
        /// <param name="margin">기준 크기개체의 크기를 지정합니다.</param>
        /// <param name="alignment">실제 크기을 기준으로 새로운 사각형의 배치 위치를 결정하도록 지정합니다.</param>
        /// <returns>실제 크기 개체에 대한 기준크기 개체 위치에 대한 새로운 좌표를 반환합니다.</returns>
        public static SKRect AlignIntegerRect(SKRectI bounds, SKSize size, SKSize margin,
            SVGContentAlignment alignment)
        {
            // Converts integer bounds to float bounds and passes the sizes on unchanged. This lets
            // rectangles from pixel areas use the same alignment rules.
            var skSize = new SKSize(size.Width, size.Height);
            var skSize2 = new SKSize(margin.Width, margin.Height);
            return AlignRect(
                new SKRect(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom),
                skSize, skSize2, alignment);
        }

        /// <summary>
        ///     기준크기와 실제 크기를 기준으로한 새로운 사각형의 위치를 계산합니다.
        /// </summary>
        /// <param name="bounds">새로운 사각형의 기준 크기를 제공하는 사각형을 지정합니다.</param>
        /// <param name="size">실제 크기를 지정합니다.</param>
        /// <param name="margin">기준 크기개체의 크기를 지정합니다.</param>
        /// <param name="alignment">실제 크기을 기준으로 새로운 사각형의 배치 위치를 결정하도록 지정합니다.</param>
        /// <returns>기준개체에 대한 실제크기 개체 위치에 대한 새로운 좌표를 반환합니다.</returns>
        public static SKRect AlignRect(SKRect bounds, SKSize size, SKSize margin,
            SVGContentAlignment alignment)
        {
            // Margin acts as the inset from the anchored edge. On a centred axis the margin is
            // ignored and replaced by the centring offset.
            var width = size.Width;
            var height = size.Height;
            var marginX = margin.Width;
            var marginY = margin.Height;
            var halfWidth = bounds.Width / 2f;
            var halfHeight = bounds.Height / 2f;
            switch (alignment)
            {
                // Centring on X: left = halfWidth - width / 2. With bounds width 100 and size
                // width 30 that is 35, whatever the margin.
                case SVGContentAlignment.TopCenter:
                    marginX = halfWidth - width / 2f;
                    break;
                case SVGContentAlignment.TopRight:
                    // Right anchoring keeps the margin as the gap to the right edge. With bounds
                    // width 100, margin 5 and width 30, marginX is 65, so the rectangle ends 5 in
                    // from the right.
                    marginX = bounds.Width - marginX - width;
                    break;
                case SVGContentAlignment.MiddleLeft:
                    marginY = halfHeight - height / 2f;
                    break;
                case SVGContentAlignment.MiddleCenter:
                    marginX = halfWidth - width / 2f;
                    marginY = halfHeight - height / 2f;
                    break;
                case SVGContentAlignment.MiddleRight:
                    marginX = bounds.Width - marginX - width;
                    marginY = halfHeight - height / 2f;
                    break;
                case SVGContentAlignment.BottomLeft:
                    // Bottom anchoring mirrors the right case. The margin is the gap between the
                    // rectangle's bottom and the bounds' bottom.
                    marginY = bounds.Height - height - marginY;
                    break;
                case SVGContentAlignment.BottomCenter:
                    marginX = halfWidth - width / 2f;
                    marginY = bounds.Height - height - marginY;
                    break;
                case SVGContentAlignment.BottomRight:
                    marginX = bounds.Width - marginX - width;
                    marginY = bounds.Height - height - marginY;
                    break;
            }

            // The result is moved back into the bounds' coordinate space. The switch worked in
            // offsets relative to the bounds' top-left corner.
            var left = bounds.Left + marginX;
            var top = bounds.Top + marginY;
            var skRect = new SKRect(left, top, width + left, height + top);
            return skRect;
        }

        /// <summary>
        ///     주어진 사각형 내에서 주어진 사각형 크기를 확대하는 <see cref="SKMatrix" />를 계산합니다.
        /// </summary>
        /// <param name="source">사각형 크기를 확대할 원본 사각형을 지정합니다.</param>
        /// <param name="target">사각형 크기를 확대하여 배치할 새로운 사각형을 지정합니다.</param>
        /// <param name="alignment">크기를 확대하여 배치될 사각형의 확장위치를 지정합니다.</param>
        /// <returns>주어진 사각형 크기를 확대하여 배치하기 위한 <see cref="SKMatrix" />를 반환합니다.</returns>
        public static SKMatrix CreateFitMatrix(SKRect source, SKRect target,
            SVGContentAlignment alignment)
        {
            // Scale is derived from the aligned size rather than the target size, so
            // aspect-preserving alignments give equal X and Y scales. Only Fit can stretch them
            // apart.
            var skRect =
                AlignContent(source.Width, source.Height, target.Width, target.Height, alignment);
            var scaleX = skRect.Width / source.Width;
            var scaleY = skRect.Height / source.Height;
            // The translation moves the source origin onto the target origin. For example, source
            // (10, 10, 110, 60) into target (0, 0, 200, 100) with Fit gives scale 2 and
            // translation (-20, -20), so (10, 10) maps to (0, 0). The alignment offset within the
            // target is not included.
            return TransformMath.PostTranslate(
                SKMatrix.CreateScale(scaleX, scaleY, 0f, 0f),
                target.Left - source.Left * scaleX, target.Top - source.Top * scaleY);
        }

        /// <summary>
        ///     문자열 높이와 너비의 <see cref="SKSize" /> 오브젝트를 계산합니다.
        /// </summary>
        /// <param name="text">측정할 문자열을 지정합니다.</param>
        /// <param name="paint">측정할 문자열을 그릴 <see cref="SKPaint" />를 지정합니다.</param>
        /// <param name="paddingWidth">너비에 추가로 확장할 값을 지정합니다.</param>
        /// <param name="paddingHeight">높이에 추가로 확장할 값을 지정합니다.</param>
        /// <returns>문자열의 높이와 너비를 반환합니다.</returns>
        public static SKSize MeasureTextWithPadding(string text, SKPaint paint, float paddingWidth,
            float paddingHeight)
        {
            // MeasureText fills bounds with the glyph box around the text rather than the advance
            // width. Leading and trailing spaces may not widen the result.
            SKRect bounds = default;
            paint.MeasureText(text, ref bounds);
            // Padding is added once to each dimension as a total, not once per side.
            var result = new SKSize(bounds.Size.Width + paddingWidth, bounds.Height + paddingHeight);
            return result;
        }

        /// <summary>
        ///     문자열 높이와 너비의 <see cref="SKSize" /> 오브젝트를 계산합니다.
        /// </summary>
        /// <param name="text">측정할 문자열을 지정합니다.</param>
        /// <param name="paint">측정할 문자열을 그릴 <see cref="SKPaint" />를 지정합니다.</param>
        /// <returns>문자열의 높이와 너비를 반환합니다.</returns>
        public static SKSize MeasureTextSize(string text, SKPaint paint)
        {
            SKRect bounds = default;
            paint.MeasureText(text, ref bounds);
            return bounds.Size;
        }

        /// <summary>
        ///     측정된 문자열의 높이 및 너비를 구합니다.
        /// </summary>
        /// <param name="text">측정할 문자열을 지정합니다.</param>
        /// <param name="paint">문자열을 측정할 <see cref="SKPaint" /> 개체를 지정합니다.</param>
        /// <returns>캡처된 문자열의 높이와 너비를 반환합니다.</returns>
        public static SKRect MeasureTextBounds(string text, SKPaint paint)
        {
            return MeasureTextInto(text, paint, default);
        }

        /// <summary>
        ///     문자열의 높이와 너비를 측정하여 <see cref="SKRect" />에 저장합니다.
        /// </summary>
        /// <param name="text">측정할 문자열입니다.</param>
        /// <param name="paint">문자열 측정 <see cref="SKPaint" />입니다.</param>
        /// <param name="bounds">측정값을 저장할 <see cref="SKRect" /> 개체입니다.</param>
        /// <returns>문자열의 높이와 너비를 측정한 <see cref="SKRect" />입니다.</returns>
        public static SKRect MeasureTextInto(string text, SKPaint paint,
            SKRect bounds)
        {
            // bounds is passed by value and then filled by MeasureText, so the incoming value does
            // not reach the caller. Only the returned rectangle carries the result.
            paint.MeasureText(text, ref bounds);
            return bounds;
        }

        /// <summary>
        ///     주어진 <see cref="SKColor" /> 대비되는 색상을 계산합니다.
        /// </summary>
        /// <param name="color">색상이 존재하는 색상 객체를 지정합니다. </param>
        /// <returns>반전된 색상을 반환합니다.</returns>
        public static SKColor InvertColor(SKColor color)
        {
            // Each channel is a byte from 0 to 255, so 255 minus it never goes below zero. Alpha
            // is kept, so a half-transparent color stays half-transparent.
            var red = (byte)(255 - color.Red);
            var green = (byte)(255 - color.Green);
            var blue = (byte)(255 - color.Blue);
            return new SKColor(red, green, blue, color.Alpha);
        }

        /// <summary>
        ///     <see cref="SKColor" />를 <see cref="String" /> 객체로 변환합니다.
        /// </summary>
        /// <returns>변환된 <see cref="String" /> 객체를 반환합니다.</returns>
        public static string ToRgbString(SKColor color)
        {
            // Alpha is dropped, so the string always describes an opaque color.
            return string.Format("rgb({0},{1},{2})", color.Red, color.Green, color.Blue);
        }

        /// <summary>
        ///     <see cref="SKColor" />를 <see cref="System.Drawing.Color" /> 객체로 변환합니다.
        /// </summary>
        public static System.Drawing.Color ToDrawingColor(SKColor color)
        {
            return System.Drawing.Color.FromArgb(
                (int)color.Alpha,
                (int)color.Red,
                (int)color.Green,
                (int)color.Blue);
        }
    }

    /// <summary>
    /// Holds one parsed SVG drawing, its element registry and a shared paint. It renders the
    /// drawing with temporary root matrices and restores them afterwards.
    /// </summary>
    internal class SvgDocument
    {
        /// <summary>
        ///     렌더링 중인지 여부를 저장합니다.
        /// </summary>
        private bool isRendering;

        /// <summary>
        ///     숨김 상태를 저장합니다.
        /// </summary>
        private bool isHidden;

        /// <summary>
        ///     SVG 데이터에서 만든 문서 요소입니다.
        /// </summary>
        private SvgElement documentElement;

        /// <summary>
        ///     <see cref="SvgDocument" />에 포함된 <see cref="ElementRegistry" />객체를 저장합니다.
        /// </summary>
        public ElementRegistry registry;

        /// <summary>
        ///     그릴 때 사용하는 그리기 개체를 저장합니다.
        /// </summary>
        private SKPaint paint;

        /// <summary>
        ///     렌더링 중인지 여부를 나타냅니다.
        /// </summary>
        /// <returns>렌더링 중인 경우 <c>true</c>; 그렇지 않으면 <c>false</c></returns>
        public bool IsRendering()
        {
            return isRendering;
        }

        /// <summary>
        ///     렌더링 중인지 여부를 설정합니다.
        /// </summary>
        public void SetRendering(bool value)
        {
            // The flag is mirrored into the registry so code holding only the registry can see
            // that a render is in progress.
            isRendering = value;
            registry.SetRendering(value);
        }

        /// <summary>
        ///     숨김 상태를 나타냅니다.
        /// </summary>
        public bool IsHidden()
        {
            return isHidden;
        }

        /// <summary>
        ///     숨김 상태를 설정합니다.
        /// </summary>
        public void SetHidden(bool value)
        {
            isHidden = value;
        }

        /// <summary>
        ///     함께 그릴 그래픽 요소를 설정합니다.
        /// </summary>
        public void SetOverlays(List<SvgElement> elements)
        {
            overlays = elements;
        }

        /// <summary>
        ///     함께 그릴 그래픽 요소를 가져옵니다.
        /// </summary>
        /// <returns>함께 그릴 그래픽 요소를 반환합니다.</returns>
        public List<SvgElement> GetOverlays()
        {
            return overlays;
        }

        /// <summary>
        /// Starts as an empty list. SetOverlays may replace it with null, which the render methods
        /// check for.
        /// </summary>
        private List<SvgElement> overlays = new List<SvgElement>();

        /// <summary>
        ///     <see cref="SvgDocument" />의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="text">SVG 데이터를 지정합니다.</param>
        public SvgDocument(string text)
        {
            // Comments are replaced with a space rather than removed, so text on both sides of a
            // comment is not joined into one token.
            var regex1 = new Regex(@"<!--[\s\S]*?-->", RegexOptions.IgnoreCase);
            text = regex1.Replace(text, " ");
            // This exact two-character sequence is removed from the text before parsing.
            text = Regex.Replace(text, @"\u34b3\u9822", "");
            // The whole defs block is removed before parsing, so no element inside it is
            // registered or drawn. The pattern is case sensitive and matches only a plain <defs>
            // tag without attributes.
            text = Regex.Replace(text, @"<defs>[\s\S]*?</defs>", "");
            // XDocument.Parse throws on text that is not well-formed XML. Nothing is registered in
            // that case.
            var element = XDocument.Parse(text).Root;
            registry = new ElementRegistry();
            // Parsing fills the registry passed here, and the root is parsed with no parent at
            // depth 0. The registry must therefore exist before this call.
            documentElement = SvgElement.Parse(registry, element, null, 0);
            paint = new SKPaint();
            // One antialiased paint is created per document and reused for every draw call.
            paint.IsAntialias = true;
        }

        /// <summary>
        ///     <see cref="ElementRegistry" />의 루트 <see cref="SvgElement" />를 가져옵니다.
        /// </summary>
        /// <returns>그림의 루트 요소를 반환합니다.</returns>
        public SvgElement GetRootElement()
        {
            return registry.rootElement;
        }

        public SvgElement GetElement(string id)
        {
            return registry.GetElementById(id);
        }

        /// <summary>
        ///     <see cref="SvgDocument" />이 그리려는 좌표계 주위의 상자를 가져옵니다.
        /// </summary>
        /// <returns>상자를 반환합니다.</returns>
        public SKRect GetBounds()
        {
            return documentElement.GetBounds();
        }

        /// <summary>
        ///     이 개체의 좌표계 너비를 가져옵니다.
        /// </summary>
        /// <returns>너비를 반환합니다.</returns>
        public float GetWidth()
        {
            return documentElement.Layout.Width;
        }

        /// <summary>
        ///     이 개체의 좌표계 높이를 가져옵니다.
        /// </summary>
        /// <returns>높이를 반환합니다.</returns>
        public float GetHeight()
        {
            return documentElement.Layout.Height;
        }

        /// <summary>
        ///     실제 크기 및 <see cref="SVGContentAlignment" />를 기준으로 배치될 새로운 사각형을 가져옵니다.
        /// </summary>
        /// <param name="width">너비를 지정합니다.</param>
        /// <param name="height">높이를 지정합니다.</param>
        /// <param name="alignment">배치 방법을 지정합니다.</param>
        /// <returns>새로운 사각형의 영역을 반환합니다.</returns>
        public SKRect GetContentRect(float width, float height,
            SVGContentAlignment alignment)
        {
            var coordsWidth = GetWidth();
            var coordsHeight = GetHeight();
            return SvgLayout.AlignContent(coordsWidth, coordsHeight, width, height, alignment);
        }

        /// <summary>
        ///     <see cref="ElementRegistry" />의 루트 <see cref="SvgElement" />에 배치 행렬을 설정합니다.
        /// </summary>
        /// <param name="width">너비를 지정합니다.</param>
        /// <param name="height">높이를 지정합니다.</param>
        /// <param name="alignment">배치 방법을 지정합니다.</param>
        public void SetContentAlignment(float width, float height,
            SVGContentAlignment alignment)
        {
            // This only sets the root's stored matrix and draws nothing. Later renders save this
            // matrix and put it back afterwards.
            registry.rootElement.Layout.Matrix = this.GetAlignmentMatrix(width, height, alignment);
        }

        /// <summary>
        ///     <see cref="ElementRegistry" />의 루트 <see cref="SvgElement" />에 배치방법을 적용하여 재배치 합니다.
        /// </summary>
        public void ResetAlignment()
        {
            // A 0 x 0 target falls back to the content size with scale 1 and offset 0, so this
            // sets an identity matrix, provided the document width is not zero.
            this.SetContentAlignment(0f, 0f, SVGContentAlignment.TopLeft);
        }

        /// <summary>
        ///     <see cref="SvgDocument" />가 좌표계를 대상 영역에 그리는 데 사용하는 <see cref="SKMatrix" />를 계산합니다.
        /// </summary>
        /// <param name="width">너비를 지정합니다.</param>
        /// <param name="height">높이를 지정합니다.</param>
        /// <param name="alignment">배치 방법을 지정합니다.</param>
        /// <returns>계산한 행렬을 반환합니다.</returns>
        public SKMatrix GetAlignmentMatrix(float width, float height,
            SVGContentAlignment alignment)
        {
            // The scale comes from the width alone and is used for both axes. This matches the
            // aligned rectangle for every alignment except Fit, where height may be scaled
            // differently.
            var viewport = this.GetContentRect(width, height, alignment);
            var coordsWidth = this.GetWidth();
            var scale = viewport.Width / coordsWidth;
            var matrix = SKMatrix.CreateScale(scale, scale);
            // The translation is applied after the scale, so the viewport offset is in output
            // pixels rather than document units.
            matrix = TransformMath.PostTranslate(matrix, viewport.Left, viewport.Top);
            return matrix;
        }

        public SKBitmap RenderToBitmap(int width, int height)
        {
            return this.RenderToBitmapAligned(width, height,
                SVGContentAlignment.TopLeft);
        }

        public SKBitmap RenderToBitmapAligned(int width, int height, SVGContentAlignment alignment)
        {
            return this.RenderToBitmapWithOverlays(width, height, alignment, null,
                SKMatrix.CreateIdentity());
        }

        /// <summary>
        ///     <see cref="SvgDocument" />를 변환행렬에 따라 <see cref="SKBitmap" />에 그립니다.
        /// </summary>
        /// <param name="width">너비를 지정합니다.</param>
        /// <param name="height">높이를 지정합니다.</param>
        /// <param name="alignment">배치 방법을 지정합니다.</param>
        /// <param name="elements">함께 그릴 그래픽 요소를 지정합니다.</param>
        /// <param name="viewMatrix">적용할 행렬을 지정합니다.</param>
        public SKBitmap RenderToBitmapWithOverlays(int width, int height,
            SVGContentAlignment alignment,
            List<SvgElement> elements,
            SKMatrix viewMatrix)
        {
            var skRect = this.GetContentRect(width, height, alignment);
            // The bitmap is sized to the aligned content, not to the requested width and height.
            // The float size is truncated, so 199.8 becomes 199 pixels.
            var width2 = (int)skRect.Width;
            var height2 = (int)skRect.Height;
            var skBitmap = new SKBitmap(width2, height2, false);
            var canvas = new SKCanvas(skBitmap);
            // The full requested size is passed on so the scale matches the size computed above.
            // This variant adds no viewport offset, so drawing starts at the bitmap's top-left.
            this.RenderToCanvas(canvas, width, height, alignment, elements, viewMatrix);
            canvas.Dispose();
            return skBitmap;
        }

        /// <summary>
        ///  변환행렬에 따라 주어진 <see cref="SKCanvas" />에 그립니다.
        /// </summary>
        /// <param name="renderArea">출력할 캔버스를 지정합니다.</param>
        /// <param name="width">너비를 지정합니다.</param>
        /// <param name="height">높이를 지정합니다.</param>
        /// <param name="alignment">배치 방법을 지정합니다.</param>
        /// <param name="elements">함께 그릴 그래픽 요소를 지정합니다.</param>
        /// <param name="viewMatrix">적용할 행렬을 지정합니다.</param>
        public void RenderToCanvas(SKCanvas renderArea, int width, int height,
            SVGContentAlignment alignment,
            List<SvgElement> elements, SKMatrix viewMatrix)
        {
            // The flag is set before the root matrix is changed and cleared only after it is
            // restored. While it is set, the registry reports a render in progress.
            this.SetRendering(true);
            var viewport = this.GetContentRect(width, height, alignment);
            // Separate X and Y scales, so Fit can stretch the drawing while the other alignments
            // give equal scales.
            var coordsWidth = documentElement.Layout.Width;
            var coordsHeight = documentElement.Layout.Height;
            var scaleX = viewport.Width / coordsWidth;
            var scaleY = viewport.Height / coordsHeight;
            // The root's own matrix is saved because ApplyMatrix replaces it for the duration of
            // the draw.
            var savedMatrix = registry.rootElement.Layout.Matrix;
            var matrix = SKMatrix.CreateScale(scaleX, scaleY);
            // The view matrix is applied after the fit scale, so pan and zoom work in output
            // pixels.
            matrix = matrix.PostConcat(viewMatrix);
            if (documentElement.Layout.X != 0f ||
                documentElement.Layout.Y != 0f)
            {
                // Pre-translation moves the document's own X/Y origin to zero before scaling.
                // Without it, a drawing that does not start at 0, 0 would be drawn offset by its
                // origin times the scale.
                matrix = TransformMath.PreTranslate(matrix, -documentElement.Layout.X,
                    -documentElement.Layout.Y);
            }

            registry.rootElement.Layout.ApplyMatrix(matrix);
            var skCanvas = renderArea;
            // The document is drawn first, then the given elements, then the overlays, so overlays
            // always appear on top.
            documentElement.Draw(skCanvas, paint);
            if (elements != null) this.DrawElements(elements, skCanvas, matrix);
            
            if (overlays != null) this.DrawElements(overlays, skCanvas, matrix);
            
            // The saved matrix is restored and transforms are recomputed, so later hit tests and
            // renders see the document's stored layout again.
            registry.rootElement.Layout.Matrix = savedMatrix;
            documentElement.ResolveTransform();
            this.SetRendering(false);
        }

        public SKBitmap RenderToBitmapSized(int width, int height, SVGContentAlignment alignment)
        {
            return this.RenderToBitmapSizedWithOverlays(width, height, alignment, null,
                SKMatrix.CreateIdentity());
        }

        public SKBitmap RenderToBitmapSizedWithOverlays(int width, int height,
            SVGContentAlignment alignment,
            List<SvgElement> elements, SKMatrix viewMatrix)
        {
            // Unlike RenderToBitmapWithOverlays, the bitmap has the full requested size. The
            // alignment offset below positions the content inside it.
            var skBitmap = new SKBitmap(width, height, false);
            var canvas = new SKCanvas(skBitmap);
            this.RenderToCanvasSized(canvas, width, height, alignment, elements, viewMatrix);
            canvas.Dispose();
            return skBitmap;
        }

        /// <summary>
        ///     <see cref="SvgDocument" />를 변환행렬에 따라 배치 위치를 포함하여 주어진 <see cref="SKCanvas" />에 그립니다.
        /// </summary>
        /// <param name="renderArea">출력할 캔버스를 지정합니다.</param>
        /// <param name="width">너비를 지정합니다.</param>
        /// <param name="height">높이를 지정합니다.</param>
        /// <param name="alignment">배치 방법을 지정합니다.</param>
        /// <param name="elements">함께 그릴 그래픽 요소를 지정합니다.</param>
        /// <param name="viewMatrix">적용할 행렬을 지정합니다.</param>
        public void RenderToCanvasSized(SKCanvas renderArea, int width, int height,
            SVGContentAlignment alignment, List<SvgElement> elements, SKMatrix viewMatrix)
        {
            this.SetRendering(true);
            var viewport = this.GetContentRect(width, height, alignment);
            var coordsWidth = documentElement.Layout.Width;
            var coordsHeight = documentElement.Layout.Height;
            var scaleX = viewport.Width / coordsWidth;
            var scaleY = viewport.Height / coordsHeight;
            var savedMatrix = registry.rootElement.Layout.Matrix;
            var matrix = SKMatrix.CreateScale(scaleX, scaleY);
            // The viewport offset is added here, so alignment places the content within the
            // full-size canvas. The offset is applied before the view matrix, so panning also
            // moves it.
            matrix = TransformMath.PostTranslate(matrix, viewport.Left, viewport.Top);
            matrix = matrix.PostConcat(viewMatrix);
            registry.rootElement.Layout.ApplyMatrix(matrix);
            var skCanvas = renderArea;
            documentElement.Draw(skCanvas, paint);
            if (elements != null) this.DrawElements(elements, skCanvas, matrix);
            
            if (overlays != null) this.DrawElements(overlays, skCanvas, matrix);
            
            // The saved root matrix is restored and transforms are recomputed. Drawing does not
            // leave the fit matrix on the root.
            registry.rootElement.Layout.Matrix = savedMatrix;
            documentElement.ResolveTransform();
            this.SetRendering(false);
        }

        public SKPoint ScreenToDocumentPoint(SKPoint point, float width,
            float height, SVGContentAlignment alignment, SKMatrix viewMatrix)
        {
            // Transforms are resolved first so the root reflects its current matrix before the
            // mapping is built.
            registry.rootElement.ResolveTransform();
            var skMatrix = this.GetAlignmentMatrix(width, height, alignment);
            skMatrix = skMatrix.PostConcat(viewMatrix);
            // The forward mapping is alignment followed by view, so its inverse turns a pointer
            // position into document coordinates. This is the reverse of the matrix used by
            // HitTest.
            return skMatrix.Invert().MapPoint(point);
        }

        /// <summary>
        ///     주어진 좌표에 있는 그래픽 요소를 찾습니다.
        /// </summary>
        /// <param name="x">찾을 가로 좌표를 지정합니다.</param>
        /// <param name="y">찾을 세로 좌표를 지정합니다.</param>
        /// <param name="width">너비를 지정합니다.</param>
        /// <param name="height">높이를 지정합니다.</param>
        /// <param name="alignment">배치 방법을 지정합니다.</param>
        /// <param name="viewMatrix">대상 개체에 추가로 적용할 행렬을 지정합니다.</param>
        /// <param name="selectableOnly">선택 가능한 요소만 계산할지 여부를 지정합니다.</param>
        /// <param name="visibleOnly">보이는 요소만 계산할지 여부를 지정합니다.</param>
        /// <returns>찾은 그래픽 요소를 반환하며, 없으면 <c>null</c>을 반환합니다.</returns>
        public SvgElement HitTest(float x, float y, float width, float height,
            SVGContentAlignment alignment, SKMatrix viewMatrix,
            bool selectableOnly, bool visibleOnly)
        {
            // Depth-first search using the list as a stack. The last element added is visited
            // first.
            SvgElement found = null;
            var list = new List<SvgElement>();
            var skMatrix = this.GetAlignmentMatrix(width, height, alignment);
            if (!viewMatrix.IsIdentity)
                skMatrix = skMatrix.PostConcat(viewMatrix);
            // The document's matrix is replaced temporarily so Contains works with pointer
            // coordinates. It is restored before returning.
            var savedMatrix = documentElement.Layout.Matrix;
            documentElement.Layout.Matrix = skMatrix;
            documentElement.ResolveTransform();
            list.Add(registry.rootElement);
            while (list.Count > 0)
            {
                var element = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                // Elements that are disabled or not hit-test visible are skipped along with their
                // whole subtree.
                if (element.IsEnabled() && element.IsHitTestVisible())
                {
                    // An element that fails the selectable or visible filter is not chosen, but
                    // its children are still searched.
                    if ((element.IsSelectable() || !selectableOnly) &&
                        (element.IsVisible() || !visibleOnly) &&
                        element.Contains(x, y))
                    {
                        found = element;
                        // A match clears the remaining candidates, and then only its own children
                        // are pushed. The result is the deepest matching element along the first
                        // matching branch, and null if nothing matches.
                        list.Clear();
                    }

                    list.AddRange(element.Children);
                }
            }

            // Restoring and resolving again undoes the temporary pointer-space matrix even when a
            // match was found.
            documentElement.Layout.Matrix = savedMatrix;
            documentElement.ResolveTransform();
            return found;
        }

        /// <summary>
        ///     <see cref="ElementRegistry" />의 루트 <see cref="SvgElement" />에 항등원을 설정합니다.
        /// </summary>
        public void ResetTransform()
        {
            // Only the root's stored matrix is set to identity. Transforms resolved from the old
            // matrix stay until they are resolved again.
            registry.rootElement.Layout.Matrix = SKMatrix.CreateIdentity();
        }

        public static SKPath BuildPath(List<SvgElement> elements)
        {
            // Disabled elements are left out of the merged path, so they do not widen the bounds.
            var path = new SKPath();
            foreach (var element in elements)
                if (element.IsEnabled())
                    path.AddPath(element.GetPath(),
                        SKPathAddMode.Append);

            return path;
        }

        public static SKRect GetTightBounds(List<SvgElement> elements)
        {
            var mergedPaths = BuildPath(elements);
            SKRect skRect = default;
            // Tight bounds follow the curves themselves rather than control points. An empty list
            // or an all-disabled list gives an empty rectangle.
            mergedPaths.GetTightBounds(out skRect);
            return skRect;
        }

        public static SKBitmap RenderElements
        (List<SvgElement> elements, int width, int height,
            SVGContentAlignment alignment, SKMatrix viewMatrix,
            SKColor backgroundColor)
        {
            var mergedBounds = GetTightBounds(elements);
            var alignRect = SvgLayout.AlignContent(mergedBounds.Width,
                mergedBounds.Height, width, height,
                alignment);
            // The bitmap matches the aligned size of the elements' tight bounds, truncated to
            // whole pixels.
            var width2 = (int)alignRect.Width;
            var height2 = (int)alignRect.Height;
            var skBitmap =
                new SKBitmap(width2, height2, false);
            var skCanvas = new SKCanvas(skBitmap);
            // Src replaces every pixel, including alpha, so a transparent background color gives a
            // fully transparent bitmap.
            skCanvas.DrawColor(backgroundColor, SKBlendMode.Src);
            RenderElementsToCanvas(elements, skCanvas, width, height, alignment,
                viewMatrix);
            return skBitmap;
        }

        /// <summary>
        ///     행렬 좌표를 계산하여 새로운 행렬로 지정된 캔버스에 렌더링합니다.
        /// </summary>
        /// <param name="elements">새로운 행렬좌표로 그릴 그래픽 요소를 지정합니다.</param>
        /// <param name="renderArea">새로운 행렬좌표로 지정할 캔버스를 가져옵니다.</param>
        /// <param name="targetWidth">최종 렌더링 대상 개체의 가로값을 지정합니다.</param>
        /// <param name="targetHeight">최종 렌더링 대상 개체의 세로값을 지정합니다.</param>
        /// <param name="svgAlignment">최종 렌더링 대상 개체의 배치 방법을 지정합니다.</param>
        /// <param name="viewMatrix">렌더링에 대한 추가 변환행렬를 설정합니다.</param>
        public static void RenderElementsToCanvas(List<SvgElement> elements,
            SKCanvas renderArea, int targetWidth, int targetHeight,
            SVGContentAlignment svgAlignment, SKMatrix viewMatrix)
        {
            var mergedBounds = GetTightBounds(elements);
            var alignRect = SvgLayout.AlignContent(mergedBounds.Width,
                mergedBounds.Height, targetWidth, targetHeight,
                svgAlignment);
            var width = mergedBounds.Width;
            var height = mergedBounds.Height;
            // Scale maps the tight bounds onto the aligned rectangle. Empty bounds give a width of
            // zero and infinite scales.
            var scaleX = alignRect.Width / width;
            var scaleY = alignRect.Height / height;
            // The translation comes first, so the top-left of the tight bounds lands at 0, 0
            // before scaling. For example, bounds (50, 20, 150, 70) fit into 200 x 100 with scale
            // 2 map (50, 20) to (0, 0).
            var matrix = SKMatrix.CreateTranslation(-mergedBounds.Left,
                -mergedBounds.Top);
            matrix = TransformMath.PostScale(matrix, scaleX, scaleY);
            // The view matrix is applied last, in output pixels, and skipped when it is identity.
            if (!viewMatrix.IsIdentity)
                matrix = matrix.PostConcat(viewMatrix);
            var paint = new SKPaint();
            paint.IsAntialias = true;
            foreach (var element in elements)
            {
                // Each element's own matrix is saved and restored around its draw, and transforms
                // are resolved again, so rendering leaves elements unchanged.
                var savedMatrix = element.Layout.Matrix;
                element.Layout.ApplyMatrix(matrix);
                element.ResolveTransform();
                element.Draw(renderArea, paint);
                element.Layout.Matrix = savedMatrix;
                element.ResolveTransform();
            }
        }

        private void DrawElements(List<SvgElement> elements, SKCanvas canvas,
            SKMatrix matrix)
        {
            foreach (var element in elements)
            {
                // The overlay's matrix is restored after drawing, so repeated renders do not stack
                // the document matrix onto it.
                var savedMatrix = element.Layout.Matrix;
                element.Layout.ApplyMatrix(matrix);
                element.Draw(canvas, paint);
                element.Layout.Matrix = savedMatrix;
            }
        }
    }

    /// <summary>
    ///     Svg Image Document
    ///     문서의 그래픽 요소 정보를 저장합니다.
    /// </summary>
    internal class ElementRegistry
    {
        /// <summary>
        ///     <see cref="ElementRegistry" />가 포함하는 그래픽 요소를 저장할 사전 개체입니다.
        /// </summary>
        private Dictionary<string, SvgElement> elements;

        /// <summary>
        ///     기본 그래픽 요소를 가져오거나 설정합니다.
        /// </summary>
        public SvgElement defaultElement;

        /// <summary>
        ///     그림의 최상위 루트가 되는 <see cref="SvgElement" />를 가져옵니다.
        /// </summary>
        public SvgElement rootElement;

        /// <summary>
        ///     렌더링 중인지 여부를 저장합니다.
        /// </summary>
        private bool isRendering;

        public Dictionary<string, SvgElement> GetElements()
        {
            return elements;
        }

        /// <summary>
        ///     렌더링 중인지 여부를 나타냅니다.
        /// </summary>
        /// <returns>렌더링 중인 경우 <c>true</c>; 그렇지 않으면 <c>false</c></returns>
        public bool IsRendering()
        {
            return isRendering;
        }

        /// <summary>
        ///     렌더링 중인지 여부를 설정합니다.
        /// </summary>
        public void SetRendering(bool value)
        {
            isRendering = value;
        }

        /// <summary>
        ///     <see cref="ElementRegistry" />의 새 인스턴스를 초기화합니다.
        /// </summary>
        public ElementRegistry()
        {
            elements = new Dictionary<string, SvgElement>();
        }

        /// <summary>
        ///     그래픽 요소 목록에 새 그래픽 요소를 추가합니다.
        /// </summary>
        /// <param name="id">그래픽 요소에 사용할 키를 지정합니다.</param>
        /// <param name="element">목록에 추가할 그래픽 요소를 지정합니다.</param>
        public void AddElement(string id, SvgElement element)
        {
            // Dictionary.Add throws on a duplicate or null id, so every id in a document must be
            // unique.
            elements.Add(id, element);
        }

        public SvgElement GetElementById(string id)
        {
            // The indexer throws KeyNotFoundException for an unknown id rather than returning
            // null.
            return elements[id];
        }

        /// <summary>
        ///     문서의 그래픽 요소 목록에서 지정된 키를 제거합니다.
        /// </summary>
        /// <param name="id">문서의 그래픽요소 목록에서 제거할 키를 지정합니다.</param>
        public void RemoveElement(string id)
        {
            // Removing an id that is not present does nothing.
            if (elements.ContainsKey(id)) elements.Remove(id);
        }
    }
}
