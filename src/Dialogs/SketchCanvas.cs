/*
 * Records freehand strokes in a WinForms panel. Mouse events go to a TouchGestureHandler, whose
 * press, drag and release callbacks start, extend and finish strokes. Each stroke is kept twice:
 * as a list of points in Strokes, and as move and line commands in the ink path of an SVG document
 * that also holds a background rectangle and a grid. Render lays that document out at the client
 * size and draws it through SkiaSharp into a cached bitmap, which OnPaint copies to the screen.
 * Undo, clearing and bitmap export rebuild or reuse the same stroke data, and listeners registered
 * through AddModified and AddPointAdded hear about changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using System.Windows.Forms;
using SkiaSharp;
using App.Search;
using Expressions;
using Localization;

namespace Dialogs
{
    partial class SketchCanvas : Panel
    {
        /// <summary>
        /// 墨水笔的画布
        /// </summary>
        protected SvgDocument Document;
        /// <summary>
        /// 渲染得到的图像
        /// </summary>
        private Bitmap canvasBitmap;
        /// <summary>
        /// 更新中
        /// </summary>
        private bool isUpdating;
        /// <summary>
        /// 在更新过程中是否有拒绝的更新请求<br/>
        /// 如果有，则在更新完成后再尝试一次更新
        /// </summary>
        private bool pendingUpdate;
        /// <summary>
        /// Invalidate flag saved from a Render call that was refused while busy, so the replayed
        /// render follows that caller's choice.
        /// </summary>
        private bool pendingInvalidate = true;
        /// <summary>
        /// Flipped by every drag. ContinueStroke renders only when it turns false, so live drawing
        /// redraws on every second point.
        /// </summary>
        private bool renderToggle = true;
        /// <summary>
        /// 手势处理组件
        /// </summary>
        private TouchGestureHandler gestureHandler;
        /// <summary>
        /// 等待修改回调的最长时间（毫秒）
        /// </summary>
        const int MaxWaitMilliseconds = 300;

        // 操作与调用
        /// <summary>
        /// 待执行的修改回调
        /// </summary>
        private Action pendingCallback;

        private bool showGrid;
        /// <summary>
        /// Background, ink and grid layers of the canvas document.
        /// </summary>
        private SvgShapeElement backgroundRect;
        private SvgPathElement inkPath;
        private SvgShapeElement gridElement;
        /// <summary>
        /// 在控件中修改墨水后调用
        /// </summary>
        private Action<SketchCanvas> modified;
        /// <summary>
        /// 在控件中修改前调用
        /// </summary>
        private Action<SketchCanvas> pointAdded;
        /// <summary>
        /// 画布组件
        /// </summary>
        public SvgDocument PreviewDocument
        {
            get { return previewDocument; }
            private set { previewDocument = value; }
        }
        /// <summary>
        /// 正在输入中的路径
        /// </summary>
        public List<List<Point>> Strokes
        {
            get { return strokes; }
            set { strokes = value; }
        }
        /// <summary>
        /// 是否正在更新图像
        /// </summary>
        public bool IsVisibleFlag
        {
            // Reports isUpdating, which is true only while Render is building a bitmap.
            get { return isUpdating; }
        }
        /// <summary>
        /// 刷子大小
        /// </summary>
        public int StrokeWidth
        {
            get { return strokeWidth; }
            // Writes the width straight into the ink path's attribute; the screen only changes on
            // the next Render.
            set { strokeWidth = value; inkPath.SetAttribute(StringTable.StrokeWidthName(), strokeWidth); }
        }
        /// <summary>
        /// 刷子颜色
        /// </summary>
        public Color StrokeColor
        {
            get { return strokeColor; }
            set { strokeColor = value; inkPath.SetAttribute(StringTable.StrokeName(), ColorTranslator.ToHtml(strokeColor)); }
        }
        /// <summary>
        /// 画布背景颜色
        /// </summary>
        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; backgroundRect.SetAttribute(StringTable.FillName(), ColorTranslator.ToHtml(backgroundColor)); }
        }
        /// <summary>
        /// 是否显示网格
        /// </summary>
        public bool ShowGrid
        {
            get { return showGrid; }
            // Only stored here; Render reads it to show or hide the grid layer.
            set { showGrid = value; }
        }
        /// <summary>
        /// 网格颜色
        /// </summary>
        public Color GridColor
        {
            get { return gridColor; }
            // Only stored here; Render copies it to the grid stroke, so a change shows after the
            // next render.
            set { gridColor = value; }
        }

        /// <summary>
        /// 在控件中修改墨水后的操作和事件注册
        /// </summary>
        public void AddModified(Action<SketchCanvas> handler) { modified += handler; }
        public void RemoveModified(Action<SketchCanvas> handler) { modified -= handler; }
        /// <summary>
        /// 在控件中开始修改墨水前的操作和事件注册
        /// </summary>
        public void AddPointAdded(Action<SketchCanvas> handler) { pointAdded += handler; }
        public void RemovePointAdded(Action<SketchCanvas> handler) { pointAdded -= handler; }
        // 网格单元大小
        protected int CellSize = 8;
        // 预览画布
        private SvgDocument previewDocument = new SvgDocument(StringTable.PreviewDocumentMarkup());
        /// <summary>
        /// 正在输入中的路径
        /// </summary>
        private List<List<Point>> strokes = new List<List<Point>>();

        /// <summary>
        /// 刷子大小
        /// </summary>
        private int strokeWidth = 2;
        /// <summary>
        /// 刷子颜色
        /// </summary>
        private Color strokeColor = Color.Black;
        /// <summary>
        /// 画布背景颜色
        /// </summary>
        private Color backgroundColor = Color.White;
        /// <summary>
        /// 网格颜色
        /// </summary>
        private Color gridColor = ColorTranslator.FromHtml(StringTable.CachedText335());
        /// <summary>
        /// All setup lives in InitializeCanvas, so the field initializers above (colors, width,
        /// CellSize) have already run when it reads them.
        /// </summary>
        public SketchCanvas()
        {
            InitializeCanvas();
        }

        protected void InitializeCanvas()
        {
            // User-painted, double-buffered and redrawn on resize, so OnPaint only has to draw the
            // cached bitmap.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.Cursor = Cursors.Hand;
            gestureHandler = new TouchGestureHandler();
            // Tap and drag-start are accepted but ignored; strokes begin on Pressed and grow on
            // Dragged.
            gestureHandler.Tapped += (x, y) => { };
            gestureHandler.Dragged += OnDragged;
            gestureHandler.Pressed += OnPressed;
            gestureHandler.DragStarted += (x, y) => { };
            gestureHandler.Released += OnReleased;
            // Layers are appended in the order background, ink, grid, so in SVG painting order the
            // grid lies above the ink and the ink above the background.
            Document = new SvgDocument(StringTable.CanvasDocumentMarkup());
            backgroundRect = Document.GetRootElement().AppendElement(string.Format(StringTable.BackgroundMarkup(), CellSize, CellSize)) as SvgShapeElement;
            backgroundRect.SetAttribute(StringTable.FillName(), ColorTranslator.ToHtml(backgroundColor));
            inkPath = Document.GetRootElement().AppendElement(StringTable.PathMarkup()) as SvgPathElement;
            // The ink path starts with no commands. From here on its path data holds one move per
            // stroke plus one line for each later point, matching Strokes.
            inkPath.PathData().Clear();
            inkPath.SetAttribute(StringTable.StrokeName(), ColorTranslator.ToHtml(strokeColor));
            inkPath.SetAttribute(StringTable.StrokeWidthName(), strokeWidth);
            gridElement = Document.GetRootElement().AppendElement(string.Format(StringTable.GridMarkup(), CellSize, CellSize)) as SvgShapeElement;
            gridElement.SetAttribute(StringTable.StrokeName(), ColorTranslator.ToHtml(GridColor));
        }
        /// <summary>
        /// Runs on release. A lone tap is either dropped or turned into a tiny square: a tap at
        /// (10,10) becomes (10,10), (11,10), (11,9), (10,9), a visible dot. Dropping a tap
        /// re-renders but notifies no one; every other case schedules the delayed modified
        /// notification.
        /// </summary>
        private void FinishStroke()
        {
            if (TryRemoveSinglePoint())
            {
                Render();
                return;
            }
            //如果有一个点则执行自闭合
            if (Strokes.Count > 0 && Strokes[Strokes.Count - 1].Count == 1)
            {
                var point = Strokes[Strokes.Count - 1][0];
                this.AddPoint(point.X + 1, point.Y);
                this.AddPoint(point.X + 1, point.Y - 1);
                this.AddPoint(point.X, point.Y - 1);
                Render();
            }
            // Fire-and-forget: the notification runs after a short wait without blocking the
            // release handler.
            _ = NotifyModifiedAsync();
        }
        /// <summary>
        /// Stores RaiseModified as the pending callback and polls on a worker thread until
        /// BeginStroke clears it or 300 ms pass. It then calls the callback only if it is still
        /// set, so a new stroke started within that window suppresses the notification for the
        /// finished one.
        /// </summary>
        private async Task NotifyModifiedAsync()
        {
            if (modified != null)
            {
                pendingCallback = RaiseModified;
                await Task.Run(WaitForPendingCallback);
                if (pendingCallback != null)
                {
                    pendingCallback();
                }
            }
        }
        /// <summary>
        /// Returns true after deleting a last stroke that is a single point, and takes its move
        /// command off the path too, since a one-point stroke owns exactly that last entry. The
        /// point is kept when it lies closer than 16 pixels to any point of an earlier stroke: a
        /// tap at (100,100) beside an earlier point at (110,105) is about 11.2 away and stays.
        /// </summary>
        private bool TryRemoveSinglePoint()
        {
            //如果最后一条路径只有一个点
            if (Strokes.Count > 0 && Strokes[Strokes.Count - 1].Count == 1)
            {
                var first = Strokes[Strokes.Count - 1][0];
                List<KeyValuePair<string, float[]>> pathData = inkPath.PathData();
                // When it is the only stroke there is nothing to measure against, so it is
                // removed.
                if (Strokes.Count == 1)
                {
                    Strokes.RemoveAt(Strokes.Count - 1);
                    pathData.RemoveAt(pathData.Count - 1);
                    return true;
                }
                else
                {
                    // 如果与之前路径上的点距离过近，则不能移除
                    for (int i = Strokes.Count - 2; i >= 0; i--)
                    {
                        var stroke = Strokes[i];
                        foreach (var point in stroke)
                        {
                            if (Math.Sqrt(Math.Pow(first.X - point.X, 2) + Math.Pow(first.Y - point.Y, 2)) < 16)
                            {
                                return false;
                            }
                        }
                    }
                    Strokes.RemoveAt(Strokes.Count - 1);
                    pathData.RemoveAt(pathData.Count - 1);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Runs on press. Clears any pending modified callback so a waiting NotifyModifiedAsync
        /// skips it, then opens a new stroke with a move command at the current gesture position,
        /// which, unlike AddPoint, is not clamped. Finally it tells pointAdded listeners.
        /// </summary>
        private void BeginStroke()
        {
            pendingCallback = null;
            inkPath.PathData().Add(new KeyValuePair<string, float[]>(StringTable.CachedText112(), new float[]
            {
                gestureHandler.CurrentX,
                gestureHandler.CurrentY
            }));
            Strokes.Add(new List<Point>()
            {
                new Point(gestureHandler.CurrentX, gestureHandler.CurrentY)
            });
            pointAdded?.Invoke(this);
        }
        /// <summary>
        /// Runs on each drag. A position equal to the stroke's first point is ignored; otherwise
        /// the point is clamped and appended, and every second call renders.
        /// </summary>
        private void ContinueStroke()
        {
            if (Strokes[Strokes.Count - 1].Count > 0)
            {
                var first = Strokes[Strokes.Count - 1][0];
                if (first.X == gestureHandler.CurrentX && first.Y == gestureHandler.CurrentY)
                {
                    return;
                }
            }
            this.AddPoint(gestureHandler.CurrentX, gestureHandler.CurrentY);
            renderToggle = !renderToggle;
            if (renderToggle)
            {
                return;
            }
            Render();
        }
        /// <summary>
        /// Keeps the point at least 2 pixels inside the control: with Width 300, x = -5 becomes 2
        /// and x = 310 becomes 298. Both the path data and the last stroke get the clamped point,
        /// so they stay in step.
        /// </summary>
        private void AddPoint(int x, int y)
        {
            x = Math.Min(Math.Max(x, 2), Width - 2);
            y = Math.Min(Math.Max(y, 2), Height - 2);
            inkPath.PathData().Add(new KeyValuePair<string, float[]>(StringTable.CachedText118(), new float[]
            {
                x,
                y
            }));
            Strokes[Strokes.Count - 1].Add(new Point(x, y));
        }
        /// <summary>
        /// Rebuilds the cached bitmap at the client size. Calls that arrive while a render is
        /// running, or while the document is rendering or hidden, are folded into one pending
        /// request, which is replayed once at the end with the last requested invalidate flag.
        /// </summary>
        public void Render(bool invalidate = true)
        {
            int clientWidth = ClientSize.Width;
            int clientHeight = ClientSize.Height;
            // Skips when there is no document or the client area is under 2 pixels in either
            // direction, since layers are sized to the client size minus 2.
            if (Document == null || clientWidth < 2 || clientHeight < 2)
            {
                return;
            }
            if (isUpdating || Document.IsRendering() || Document.IsHidden())
            {
                pendingUpdate = true;
                pendingInvalidate = invalidate;
                return;
            }
            isUpdating = true;
            // The previous bitmap is disposed before a new one is made; OnPaint draws nothing
            // while the field is null.
            if (canvasBitmap != null)
            {
                canvasBitmap.Dispose();
                canvasBitmap = null;
                GC.Collect();
            }
            // The root takes the full client size, while the background and grid get 2 pixels less
            // in each direction.
            Document.GetRootElement().SetAttribute(StringTable.WidthName(), clientWidth);
            Document.GetRootElement().SetAttribute(StringTable.HeightName(), clientHeight);
            backgroundRect.SetAttribute(StringTable.WidthName(), clientWidth - 2);
            backgroundRect.SetAttribute(StringTable.HeightName(), clientHeight - 2);
            gridElement.SetAttribute(StringTable.WidthName(), clientWidth - 2);
            gridElement.SetAttribute(StringTable.HeightName(), clientHeight - 2);
            gridElement.SetVisible(ShowGrid);
            gridElement.SetAttribute(StringTable.StrokeName(), ColorTranslator.ToHtml(GridColor));
            // The preview document is resized and refreshed only when it has children, which are
            // then passed as overlays to the render below.
            if (PreviewDocument.GetRootElement().Children.Count > 0)
            {
                PreviewDocument.GetRootElement().SetAttribute(StringTable.WidthName(), clientWidth);
                PreviewDocument.GetRootElement().SetAttribute(StringTable.HeightName(), clientHeight);
                PreviewDocument.GetRootElement().Refresh();
            }
            canvasBitmap = SkiaInterop.SkBitmapToBitmap(Document.RenderToBitmapSizedWithOverlays(clientWidth, clientHeight, Welnora.SVGraphics.SVGContentAlignment.TopLeft, PreviewDocument.GetRootElement().Children, SKMatrix.Identity));
            if (invalidate)
            {
                Invalidate();
            }
            isUpdating = false;
            // Replays a request refused during this render. The flag is cleared first so the
            // nested call can queue another.
            if (pendingUpdate)
            {
                pendingUpdate = false;
                var updateImage = pendingInvalidate;
                pendingInvalidate = false;
                Render(updateImage);
            }
        }
        /// <summary>
        /// Draws only the cached bitmap at the origin; before the first successful Render nothing
        /// beyond the base painting appears.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (canvasBitmap == null)
            {
                return;
            }
            Graphics g = e.Graphics;
            ConfigureGraphics(g);
            g.DrawImage(canvasBitmap, 0, 0);
        }
        private static void ConfigureGraphics(Graphics graphics)
        {
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
            graphics.CompositingQuality = CompositingQuality.HighQuality;
        }
        /// <summary>
        /// Mouse down, up and move are forwarded to the gesture handler, whose callbacks wired in
        /// InitializeCanvas drive the strokes.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            gestureHandler.HandleMotion(e, TouchGestureHandler.MotionEventAction.Down);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            gestureHandler.HandleMotion(e, TouchGestureHandler.MotionEventAction.Up);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            gestureHandler.HandleMotion(e, TouchGestureHandler.MotionEventAction.Move);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }
        /// <summary>
        /// A new size means new layer sizes, so the bitmap is rebuilt.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            Render();
        }
        /// <summary>
        /// Only the first stroke is checked: true when it has at least two points, as after one
        /// drag or after the four-point square made from a tap.
        /// </summary>
        public bool HasDrawableStroke()
        {
            return Strokes.Count > 0 && Strokes[0].Count > 1;
        }
        /// <summary>
        /// Removes the newest stroke, then rebuilds the path from the remaining strokes, or empties
        /// it when they hold nothing drawable. Listeners are notified at once rather than after the
        /// delay used by FinishStroke.
        /// </summary>
        public void Undo()
        {
            if (Strokes.Count == 0)
            {
                return;
            }
            Strokes.RemoveAt(Strokes.Count - 1);
            if (!HasDrawableStroke())
            {
                inkPath.PathData().Clear();
            }
            else
            {
                WritePath(inkPath);
            }
            Render();
            modified?.Invoke(this);
        }
        /// <summary>
        /// Does nothing when there are no strokes. Otherwise it empties both stroke stores,
        /// refreshes the preview, re-renders and notifies listeners.
        /// </summary>
        public void Clear2()
        {
            if (Strokes.Count == 0)
            {
                return;
            }
            Strokes.Clear();
            inkPath.PathData().Clear();
            PreviewDocument.GetRootElement().Refresh();
            Render();
            modified?.Invoke(this);
        }
        /// <summary>
        /// Regenerates the given path from Strokes, with a move command at each stroke's first
        /// point and a line command for each further point, skipping empty strokes. When
        /// HasDrawableStroke is false the path is left untouched.
        /// </summary>
        protected void WritePath(SvgPathElement path)
        {
            if (!HasDrawableStroke())
            {
                return;
            }
            var pathData = path.PathData();
            pathData.Clear();
            foreach (var stroke in Strokes)
            {
                if (stroke.Count == 0)
                {
                    continue;
                }
                int count = stroke.Count;
                pathData.Add(new KeyValuePair<string, float[]>(StringTable.CachedText112(), new float[] { stroke[0].X, stroke[0].Y }));
                for (int i = 1; i < count; i++)
                {
                    var p = stroke[i];
                    pathData.Add(new KeyValuePair<string, float[]>(StringTable.CachedText118(), new float[]
                    {
                        p.X,
                        p.Y
                    }));
                }
            }
        }
        /// <summary>
        /// Exports at the natural size: passing 0 for width and height lets ExportBitmapPadded size
        /// the image to the ink bounds plus padding.
        /// </summary>
        public Bitmap ExportBitmap(Color inkColor, Color backgroundColor, int strokeWidth = 2, int padding = 8)
        {
            return ExportBitmapPadded(inkColor, backgroundColor, 0, 0, strokeWidth, padding);
        }
        /// <summary>
        /// Renders the strokes into a separate document, so the on-screen canvas is not changed.
        /// Ink bounds of 100 by 40 with padding 8 give a 116 by 56 document, and the path is moved
        /// to (8,8). A zero width or height falls back to that size; other values render the
        /// document centered in the requested size.
        /// </summary>
        public Bitmap ExportBitmapPadded(Color inkColor, Color backgroundColor, int width, int height, int strokeWidth, int padding)
        {
            var document = new SvgDocument(StringTable.ExportDocumentMarkup());
            var background = document.GetRootElement().AppendElement(StringTable.ExportBackgroundPrefix() + ColorTranslator.ToHtml(backgroundColor) + StringTable.ExportBackgroundSuffix()) as SvgShapeElement;
            var path = document.GetRootElement().AppendElement(StringTable.PathMarkup()) as SvgPathElement;
            this.WritePath(path);
            path.SetAttribute(StringTable.StrokeName(), ColorTranslator.ToHtml(inkColor));
            path.SetAttribute(StringTable.StrokeWidthName(), strokeWidth);
            // Refresh before GetBounds so the bounds are taken from the path just written.
            document.GetRootElement().Refresh();
            var bounds = path.GetBounds();
            int docWidth = (int)bounds.Width + padding * 2;
            int docHeight = (int)bounds.Height + padding * 2;
            document.GetRootElement().SetAttribute(StringTable.WidthName(), docWidth);
            document.GetRootElement().SetAttribute(StringTable.HeightName(), docHeight);
            background.SetAttribute(StringTable.WidthName(), docWidth);
            background.SetAttribute(StringTable.HeightName(), docHeight);
            document.GetRootElement().Refresh();
            path.SetPosition(padding, padding, Welnora.SVGraphics.SVGContentAlignment.TopLeft, true);
            width = width == 0 ? docWidth : width;
            height = height == 0 ? docHeight : height;
            return SkiaInterop.SkBitmapToBitmap(document.RenderToBitmapSized(width, height, Welnora.SVGraphics.SVGContentAlignment.MiddleCenter));
        }
        public SKRect GetPathBounds()
        {
            inkPath.Refresh();
            return inkPath.GetBounds();
        }
        /// <summary>
        /// Returns the strip to the right of the ink. It runs from the ink's right edge, capped at
        /// the client width, to the client width, spanning the ink's top and bottom. Ink ending at
        /// x=250 in a 300-wide canvas gives 250 to 300; ink reaching past the edge gives a
        /// zero-width rectangle.
        /// </summary>
        public SKRect GetVisibleBounds()
        {
            var bounds = GetPathBounds();
            int clientWidth = ClientSize.Width;
            var right = bounds.Right;
            if (right > clientWidth)
            {
                right = clientWidth;
            }
            return new SKRect(right, bounds.Top, clientWidth, bounds.Bottom);
        }
        private void OnDragged(float x, float y)
        {
            ContinueStroke();
        }
        private void OnPressed(float x, float y)
        {
            BeginStroke();
        }
        private void OnReleased(float x, float y)
        {
            FinishStroke();
        }
        private void RaiseModified()
        {
            modified?.Invoke(this);
        }
        /// <summary>
        /// Polls every 15 ms on the worker thread and returns as soon as pendingCallback is cleared
        /// or 300 ms have passed.
        /// </summary>
        private void WaitForPendingCallback()
        {
            var start = DateTime.Now;
            //最多等300ms
            while (pendingCallback != null && DateTime.Now.Subtract(start).TotalMilliseconds < MaxWaitMilliseconds)
            {
                System.Threading.Thread.Sleep(15);
            }
        }
    }

    /// <summary>
    /// 墨水笔组件
    /// </summary>
    abstract class JitteredItem
    {
        /// <summary>
        /// One generator shared by all instances.
        /// </summary>
        private static Random random = new Random();
        /// <summary>
        /// 摆动幅度
        /// </summary>
        private float rotation;
        public abstract void Draw(int renderLayers, Graphics g, PaintStyle paintData);
        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }
        public JitteredItem()
        {
            // Each new item gets a random angle from -7 up to but not including 7: NextDouble in
            // [0,1) times 14 minus 7, so 0.25 gives -3.5.
            Rotation = (float)random.NextDouble() * 14f - 7f;
        }
    }
    /// <summary>
    /// Plain holder of drawing settings handed to JitteredItem.Draw; thickness defaults to 8 and
    /// color to black.
    /// </summary>
    class PaintStyle
    {
        private Rectangle bounds;
        private int thickness = 8;
        private Rectangle clipBounds;
        private Font textFont;
        private Color color = Color.Black;
        public int Thickness
        {
            get { return thickness; }
            set { thickness = value; }
        }
        public Rectangle Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }
        public Rectangle ClipBounds
        {
            get { return clipBounds; }
            set { clipBounds = value; }
        }
        public Font TextFont
        {
            get { return textFont; }
            set { textFont = value; }
        }
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }
    }
}
