/*
 * Concrete SvgNode shapes that turn parsed element values into SkiaSharp geometry through
 * BuildPath and paint it through Draw. Circle, ellipse and line geometry is drawn by the inherited
 * __n21c067dc6baf8054608a6d16. Rectangles draw through a supplied callback, bitmaps draw
 * themselves with the node's dlx.djg matrix, and the group and empty nodes draw nothing. Group and
 * combined nodes build their paths from their children's results. The combined node skips any
 * child for which dmk, dmn, dmo or dmm returns true, and it draws its children in order of
 * element.dip.
 */
using a;
using b;
using c;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using static System.Net.Mime.MediaTypeNames;
using Image = SkiaSharp.SKImage;

namespace App.Shapes
{
    /// <summary>
    /// 圆形
    /// </summary>
    class CircleShape : SvgNode//圆形
    {
        public CircleShape(SvgContext ibase, XElement node, SvgNode father, int level) :
            base(ibase, node, father, level)
        {
            this.name = Labels.kyj();
        }

        public override SKPath BuildPath()
        {
            SKPath path = new SKPath();
            // AddCircle takes center x, center y and radius, so dgz and dha give the center and
            // dgy the radius.
            path.AddCircle(element.dgz, element.dha, element.dgy, SKPathDirection.Clockwise);
            return path;
        }

        public override void Draw(SKCanvas canvas, SKPaint paint)
        {
            __n21c067dc6baf8054608a6d16(canvas, paint);
        }
    }


    ///<summary>
    ///分组
    ///</summary>
    class CompoundShape : SvgNode//分组
    {
        public CompoundShape(SvgContext ibase, XElement node, SvgNode father, int level) : base(ibase, node, father, level)
        {
            this.name = Labels.kye();
            this.dmb = false;
        }

        public override SKPath BuildPath()
        {
            SKPath path = new SKPath();
            // Children with empty paths are skipped; the rest are appended as separate contours
            // rather than merged into one outline.
            foreach (SvgNode child in childs)
            {
                SKPath childPath = child.dms();
                if (!childPath.IsEmpty)
                {
                    path.AddPath(childPath, SKPathAddMode.Append);
                }
            }
            return path;
        }

        public override void Draw(SKCanvas canvas, SKPaint paint)
        {
        }

        public SKRegion ToRegion()
        {
            SKRegion region = new SKRegion();
            SKPath path = this.dms();
            SKRect bounds;
            // The clip rectangle comes from the tight bounds truncated toward zero, so a right
            // bound of 10.7 becomes 10 and the fractional edge beyond it falls outside the region.
            path.GetTightBounds(out bounds);
            region.SetPath(this.dms(), new SKRegion(new SKRectI((int)bounds.Left, (int)bounds.Top, (int)bounds.Right, (int)bounds.Bottom)));
            return region;
        }
    }
    ///<summary>
    ///关联编辑(空)
    ///</summary>
    class EmptyShape : SvgNode//关联编辑
    {
        public EmptyShape(SvgContext ibase, XElement node, SvgNode father, int level) : base(ibase, node, father, level)
        {
            this.name = Labels.kyc();
            this.dmb = false;
        }

        public override SKPath BuildPath()
        {
            return new SKPath();
        }

        public override void Draw(SKCanvas canvas, SKPaint paint)
        {
        }
    }


    ///<summary>
    ///椭圆
    ///</summary>
    class EllipseShape : SvgNode//椭圆
    {
        public EllipseShape(SvgContext ibase, XElement node, SvgNode father, int level) : base(ibase, node, father, level)
        {
            this.name = Labels.kyk();
        }

        public override SKPath BuildPath()
        {
            SKPath path = new SKPath();
            float x = element.dgz - element.dhb;
            float y = element.dha - element.dhc;
            float w = element.dhb * 2;
            float h = element.dhc * 2;
            // The oval box is centered on (dgz, dha) with half sizes dhb and dhc: values 50, 40,
            // 20 and 10 give the box from (30, 30) to (70, 50).
            SKRect _rect = new SKRect(x, y, w + x, h + y);
            path.AddOval(_rect, SKPathDirection.Clockwise);
            return path;
        }

        public override void Draw(SKCanvas canvas, SKPaint paint)
        {
            __n21c067dc6baf8054608a6d16(canvas, paint);
        }

        public SKRect GetBounds()
        {
            float x = element.dgz - element.dhb;
            float y = element.dha - element.dhc;
            float w = element.dhb * 2;
            float h = element.dhc * 2;
            return new SKRect(x, y, w + x, h + y);
        }
    }


    // <summary>
    // 按钮
    // </summary>
    class RectangleShape : SvgNode//按钮
    {
        private Action<SKCanvas, SKPaint, SKRect> renderAction;

        public RectangleShape(SvgContext ibase, XElement node, SvgNode father, int level) : base(ibase, node, father, level)
        {
            this.name = Labels.kyg();
        }


        public void SetDrawAction(Action<SKCanvas, SKPaint, SKRect> action)
        {
            renderAction = action;
        }

        public SKRect GetBounds()
        {
            // dhd and dhe give the top-left corner, and dgw and dgx the width and height: values
            // 10, 20, 100 and 30 give the box from (10, 20) to (110, 50).
            return new SKRect(element.dhd, element.dhe, element.dgw + element.dhd, element.dgx + element.dhe);
        }

        public override SKPath BuildPath()
        {
            SKPath path = new SKPath();
            var rect = GetBounds();
            path.AddRect(rect, SKPathDirection.Clockwise);
            return path;
        }

        public override void Draw(SKCanvas canvas, SKPaint paint)
        {
            paint.Reset();
            paint.IsAntialias = true;
            // Without a callback from SetDrawAction, the rectangle paints nothing; with one,
            // SetMatrix replaces the canvas matrix with dlx.djg, and Restore brings back the saved
            // state.
            if (renderAction != null)
            {
                canvas.Save();
                //变形
                canvas.SetMatrix(dlx.djg());
                renderAction?.Invoke(canvas, paint, GetBounds());
                canvas.Restore();
            }
        }

    }


    ///<summary>
    ///多边形
    ///</summary>
    class CombinedShape : SvgNode//多边形
    {
        public CombinedShape(SvgContext ibase, XElement node, SvgNode father, int level) : base(ibase, node, father, level)
        {
            this.name = Labels.kyb();
        }

        public override SKPath BuildPath()
        {
            SKPath path = new SKPath();
            foreach (SvgNode child in childs)
            {
                if (child != null && !child.dmk() && !child.dmn() && !child.dmo() && !child.dmm())
                {
                    SKPath childPath = child.dms();
                    if (!childPath.IsEmpty)
                    {
                        path.AddPath(childPath, SKPathAddMode.Append);
                    }
                }
            }
            return path;
        }

        public override SKPath BuildCombinedPath()
        {
            SKPath path = new SKPath();
            foreach (SvgNode child in childs)
            {
                if (child != null && !child.dmk() && !child.dmn() && !child.dmo() && !child.dmm())
                {
                    SKPath childPath = child.BuildCombinedPath();
                    if (!childPath.IsEmpty)
                    {
                        path.AddPath(childPath, SKPathAddMode.Append);
                    }
                }
            }
            return path;
        }

        public override void Draw(SKCanvas canvas, SKPaint paint)
        {
            List<SvgNode> cs = new List<SvgNode>(childs);
            // List.Sort is not stable, so children with equal dip values may draw in any order
            // among themselves.
            cs.Sort((SvgNode first, SvgNode second) =>
            {
                return first.element.dip.CompareTo(second.element.dip);
            });
            foreach (var child in cs)
            {
                child.dms(canvas, paint);
            }
        }

        public override SKPath BuildSubtractedPath()
        {
            SKPath path = new SKPath();
            foreach (SvgNode child in childs)
            {
                if (child != null && !child.dmk() && !child.dmn() && !child.dmo() && !child.dmm())
                {
                    SKPath childPath = child.BuildCombinedPath();
                    if (!childPath.IsEmpty)
                    {
                        // Each child's combined path is intersected with the path that dme returns
                        // for dlx.dhq, whenever that path is not null.
                        SKPath parent = this.dme(dlx.dhq);
                        if (parent != null)
                        {
                            childPath = childPath.Op(parent, SKPathOp.Intersect);
                        }
                        path.AddPath(childPath, SKPathAddMode.Append);
                    }
                }
            }
            return path;
        }


    }


    /// <summary>
    /// 图片
    /// </summary>
    class BitmapShape : SvgNode//图片
    {
        private SKBitmap imgCache;

        public BitmapShape(SvgContext ibase, XElement node, SvgNode father, int level) : base(ibase, node, father, level)
        {
            this.name = Labels.kfb();
        }

        public void SetBase64Data(string base64)
        {
            this.element.diq = base64;
            // Dropping the cache makes the next LoadBitmap decode the new data.
            imgCache = null;
        }

        public void SetBitmap(SKBitmap img)
        {
            // LoadBitmap returns the supplied bitmap until the cache is cleared, and the stored
            // base64 is left unchanged.
            imgCache = img;
        }
        public SKRect GetBounds()
        {
            return new SKRect(element.dhd, element.dhe, element.dgw + element.dhd, element.dgx + element.dhe);
        }
        public override SKPath BuildPath()
        {
            SKPath path = new SKPath();
            var rect = GetBounds();
            path.AddRect(rect, SKPathDirection.Clockwise);
            return path;
        }
        public override void Draw(SKCanvas canvas, SKPaint paint)
        {
            paint.Reset();
            paint.IsAntialias = true;
            if (dlx.dih >= 0)
            {
                // A non-negative dih installs an alpha threshold filter built from an empty
                // region, with 0 and dih as its limits.
                var region = new SKRegion();
                paint.ImageFilter = SKImageFilter.CreateAlphaThreshold(region, 0f, dlx.dih);
            }
            var rect = GetBounds();
            var img = LoadBitmap();
            // A single scale factor, the smaller of the width and height ratios, keeps the aspect
            // ratio: a 400 by 400 image in a 200 by 100 box scales by 0.25 to 100 by 100.
            var imgw = rect.Width / img.Width; var imgh = rect.Height / img.Height; var s = Math.Min(imgw, imgh);
            //第二步 根据分辨率比率和高度比率放大（一样的比率比率）
            var scaleMatrix = SKMatrix.CreateScale(s, s);
            //第三步 缩放过后做平移位置
            scaleMatrix = go.dce(scaleMatrix, rect.Left, rect.Top);
            //第四步 与初始钢笔矩阵结合
            scaleMatrix = scaleMatrix.PostConcat(dlx.djg());
            // SetMatrix replaces the canvas matrix, so the combined scale, offset and node matrix
            // alone set the placement until Restore.
            canvas.Save();
            //变形
            canvas.SetMatrix(scaleMatrix);
            canvas.DrawBitmap(img, new SKPoint(0, 0), paint);
            canvas.Restore();
        }
        public SKBitmap LoadBitmap()
        {
            if (imgCache != null)
            {
                return imgCache;
            }

            try
            {
                var imgb = Convert.FromBase64String(element.diq);
                imgCache = SKBitmap.Decode(imgb);
                if (imgCache != null)
                {
                    return imgCache;
                }
            }
            catch (Exception)
            {
            }
            // Invalid base64 throws and is caught silently. An undecodable image also ends up
            // here, and both fall back to a blank bitmap the size of the bounds. That bitmap is
            // not cached, so each later call tries decoding again.
            var r = GetBounds();
            return new SKBitmap((int)r.Width, (int)r.Height, false);
        }

        /// <summary>
        /// Clears both decoded and supplied bitmaps, so the next draw decodes element.diq again.
        /// </summary>
        public override void ClearCache()
        {
            imgCache = null;
        }

    }


    /// <summary>
    /// 线条
    /// </summary>
    class LineShape : SvgNode//线条
    {
        public LineShape(SvgContext ibase, XElement node, SvgNode father, int level) : base(ibase, node, father, level)
        {
            this.name = Labels.kyh();
        }

        public override SKPath BuildPath()
        {
            SKPath path = new SKPath();
            // Builds an open two-point path from (dhh, dhi) to (dhj, dhk).
            path.MoveTo(element.dhh, element.dhi);
            path.LineTo(element.dhj, element.dhk);
            return path;
        }

        public override void Draw(SKCanvas canvas, SKPaint paint)
        {
            __n21c067dc6baf8054608a6d16(canvas, paint);
        }
    }


}
