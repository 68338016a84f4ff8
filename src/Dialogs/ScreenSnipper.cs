/*
 * Lets the user pick a rectangle of the primary screen and hands the cropped bitmap to
 * CaptureCallback. BeginCapture hides the form that was active at construction, grabs the screen,
 * and shows a maximized borderless form whose picture box displays a dimmed copy. Mouse input on
 * the picture box goes through a TouchGestureHandler. A press fixes startPoint, each drag rebuilds
 * the dimmed image with the selection left bright on a worker thread, and a release crops
 * screenImage, invokes the callback and closes the form. isProcessing, pendingRefresh and isClosed
 * keep these refreshes from overlapping or outliving the form.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using Localization;

namespace Dialogs
{
    internal class ScreenSnipper
    {
        #region 属性

        private Bitmap screenshot;

        public Bitmap Screenshot
        {
            get
            {
                return this.screenshot;
            }
            set
            {
                this.screenshot = value;
            }
        }

        private System.Action<Bitmap> captureCallback;

        public System.Action<Bitmap> CaptureCallback
        {
            get
            {
                return this.captureCallback;
            }
            set
            {
                this.captureCallback = value;
            }
        }

        private Form ownerForm;
        private Form overlayForm;

        public Form OverlayForm
        {
            get
            {
                return this.overlayForm;
            }
        }

        private PictureBox pictureBox;

        #endregion

        #region 截图

        private Bitmap screenImage;
        private Bitmap displayImage;
        /// <summary>
        /// Alpha 100 black laid over the screenshot; it is disposed when the overlay closes, so
        /// RefreshSelectionAsync copies its color instead of handing the brush to the worker
        /// thread.
        /// </summary>
        private SolidBrush dimBrush = new SolidBrush(Color.FromArgb(100, 0, 0, 0));
        private TouchGestureHandler gestureHandler;
        private PointF startPoint;
        private PointF endPoint;
        private bool isProcessing;
        private bool isClosed;
        /// <summary>
        /// Selections narrower or shorter than this many pixels are discarded: the overlay returns
        /// to fully dimmed and a release does not capture.
        /// </summary>
        private int minimumSize = 4;
        /// <summary>
        /// Holds at most one deferred refresh; each busy call overwrites it, so a burst of drags
        /// collapses into a single re-run after the current refresh finishes.
        /// </summary>
        private System.Action pendingRefresh;

        public ScreenSnipper(System.Action<Bitmap> callback)
        {
            // Taken from Form.ActiveForm at construction; BeginCapture hides this form and shows
            // it again afterwards.
            this.ownerForm = Form.ActiveForm;
            this.CaptureCallback = callback;
            this.InitializeOverlay();
        }

        private void InitializeOverlay()
        {
            this.overlayForm = new Form
            {
                StartPosition = FormStartPosition.CenterScreen,
                WindowState = FormWindowState.Maximized,
                FormBorderStyle = FormBorderStyle.None,
                Text = StringTable.SnipWindowTitle()
            };
            this.overlayForm.FormClosing += this.OnOverlayClosing;
            this.pictureBox = new PictureBox();
            this.pictureBox.Dock = DockStyle.Fill;
            this.pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.overlayForm.KeyDown += this.OnOverlayKeyDown;
            this.gestureHandler = new TouchGestureHandler();
            this.gestureHandler.DoubleTapEnabled = false;
            this.gestureHandler.Pressed += this.OnPressed;
            this.gestureHandler.DoubleTapped += this.OnDoubleTapped;
            this.gestureHandler.Dragged += this.OnDragged;
            this.gestureHandler.Released += this.OnReleased;
            this.pictureBox.MouseDown += this.OnPictureMouseDown;
            this.pictureBox.MouseUp += this.OnPictureMouseUp;
            this.pictureBox.MouseMove += this.OnPictureMouseMove;
            this.overlayForm.Controls.Add(this.pictureBox);
        }

        /// <summary>
        /// Marks the instance closed so a refresh still in flight discards its result. The brush
        /// and bitmaps are released only when screenImage has been set, which happens once a
        /// capture has taken place.
        /// </summary>
        private void OnOverlayClosing(object sender, FormClosingEventArgs e)
        {
            this.isClosed = true;
            if (this.screenImage != null)
            {
                this.dimBrush.Dispose();
                this.screenImage.Dispose();
                this.displayImage.Dispose();
            }
        }

        /// <summary>
        /// As an async void method, it cannot be awaited by callers. The 200 ms wait runs off the
        /// UI thread after the owner is hidden, and the capture then continues on the UI thread.
        /// ShowDialog blocks until the overlay closes, after which the owner is shown again.
        /// </summary>
        public async void BeginCapture()
        {
            this.ownerForm.Hide();
            await Task.Run(() =>
            {
                Thread.Sleep(200);
            });
            this.CaptureScreen();
            this.pictureBox.Image = this.displayImage;
            this.overlayForm.ShowDialog();
            this.ownerForm.Show();
        }

        /// <summary>
        /// Escape closes the overlay without calling CaptureCallback.
        /// </summary>
        private void OnOverlayKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.overlayForm.Close();
            }
        }

        private void CloseOverlay(object sender, System.EventArgs e)
        {
            this.overlayForm.Close();
        }

        private void CaptureScreen()
        {
            this.screenImage = ScreenSnipper.CopyScreen();
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            // CopyScreen's bitmap can differ from the primary bounds, so it is redrawn at exactly
            // the bounds size; selection rectangles from the picture box are then used directly as
            // pixel coordinates in this image.
            this.screenImage = new Bitmap(this.screenImage, bounds.Size);
            this.ResetOverlay();
        }

        /// <summary>
        /// Orders the two corners so a drag in any direction gives a non-negative size, truncated
        /// to int; dragging from (300, 200) back to (100, 50) yields (100, 50, 200, 150).
        /// </summary>
        private Rectangle GetSelection()
        {
            int left = (int)Math.Min(this.startPoint.X, this.endPoint.X);
            int right = (int)Math.Max(this.startPoint.X, this.endPoint.X);
            int top = (int)Math.Min(this.startPoint.Y, this.endPoint.Y);
            int bottom = (int)Math.Max(this.startPoint.Y, this.endPoint.Y);
            return new Rectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Copies the selected pixels one to one into a new bitmap of the selection's size, which
        /// the caller receives.
        /// </summary>
        private Bitmap CropSelection()
        {
            Rectangle selection = this.GetSelection();
            Bitmap result = new Bitmap(selection.Width, selection.Height);
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.DrawImage(this.screenImage, new Rectangle(0, 0, result.Width, result.Height), selection, GraphicsUnit.Pixel);
            }
            return result;
        }

        /// <summary>
        /// Shows the whole screenshot dimmed, replacing and disposing the picture box's previous
        /// image, and clears isProcessing. Before a capture, or once the form is disposed, it
        /// returns early and leaves isProcessing set instead.
        /// </summary>
        private void ResetOverlay()
        {
            if (this.screenImage == null || this.overlayForm.IsDisposed)
            {
                this.isProcessing = true;//实例被关掉，队列处理
                return;
            }
            this.displayImage = new Bitmap(this.screenImage);
            using (Graphics graphics = Graphics.FromImage(this.displayImage))
            {
                graphics.FillRectangle(this.dimBrush, new RectangleF(0f, 0f, this.displayImage.Width, this.displayImage.Height));
            }
            if (this.pictureBox.Image != null)
            {
                this.pictureBox.Image.Dispose();
            }
            this.pictureBox.Image = this.displayImage;
            this.isProcessing = false;
        }

        #endregion

        #region 截图-处理截图（不卡顿）

        /// <summary>
        /// Called without await from OnDragged. If a refresh is already running, it only records
        /// pendingRefresh and returns; the running refresh invokes that when done, and the deferred
        /// call clears the field before starting again. The end point is read from the cursor when
        /// a refresh starts, so a deferred run picks up the latest position.
        /// </summary>
        private async Task RefreshSelectionAsync()
        {
            if (this.isClosed)
            {
                this.isProcessing = false;
                return;//实例被关掉，不继续了
            }
            if (this.isProcessing)
            {
                this.pendingRefresh = () =>
                {
                    this.pendingRefresh = null;
                    this.RefreshSelectionAsync();//重新处理
                };
                return;
            }
            this.isProcessing = true;
            this.endPoint = this.pictureBox.PointToClient(Cursor.Position);
            Rectangle selection = this.GetSelection();
            // For a drag from (100, 100) to (103, 200) the width of 3 is below minimumSize 4, so
            // the fully dimmed image is shown with no bright area.
            if (selection.Width < this.minimumSize || selection.Height < this.minimumSize)
            {
                this.ResetOverlay();
                this.pendingRefresh?.Invoke();
                return;
            }//截图太短，放弃
            // The bitmap is built on a worker thread so the UI thread keeps handling mouse moves;
            // it works on its own copies of screenImage and the dim brush.
            Bitmap source = new Bitmap(this.screenImage);
            Color dimColor = this.dimBrush.Color;
            Bitmap dimmed = await Task.Run(() =>
            {
                Bitmap bitmap = new Bitmap(source.Width, source.Height);
                using (source)
                using (SolidBrush brush = new SolidBrush(dimColor))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = SmoothingMode.HighQuality;
                    graphics.DrawImage(source, new Point(0, 0));
                    // Excluding the selection from the clip makes the dim fill cover everything
                    // except the chosen rectangle, which keeps the original pixels.
                    graphics.SetClip(selection, CombineMode.Exclude);
                    graphics.FillRectangle(brush, new RectangleF(0f, 0f, source.Width, source.Height));
                }
                return bitmap;
            });//调整为高质量尺寸，防止图像放大损坏
            // The form may have closed while the worker ran; the new bitmap is then disposed
            // instead of being shown.
            if (this.isClosed)
            {
                dimmed.Dispose();
                this.isProcessing = false;
                return;
            }
            this.displayImage = dimmed;
            if (this.pictureBox.Image != null)
            {
                this.pictureBox.Image.Dispose();
            }
            this.pictureBox.Image = this.displayImage;
            this.isProcessing = false;
            // Runs any refresh requested during this one, so the latest cursor position gets
            // drawn.
            this.pendingRefresh?.Invoke();
        }

        /// <summary>
        /// Clears a bitmap twice the primary bounds in each direction to transparent and copies
        /// that much of the screen from the top-left corner; for 1920 by 1080 bounds it starts at
        /// 3840 by 2160. TrimTransparentEdges then cuts off right or bottom area whose probed
        /// pixels stay transparent.
        /// </summary>
        private static Bitmap CopyScreen()
        {
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            float scale = 2f;//调整高质量放大倍数
            int width = (int)(bounds.Width * scale);//新宽
            int height = (int)(bounds.Height * scale);//新高
            Bitmap bitmap = new Bitmap(width, height);//新建位图
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;//高质量
                graphics.SmoothingMode = SmoothingMode.HighQuality;//高质量
                graphics.Clear(Color.Transparent);//透明背景色
                graphics.CopyFromScreen(0, 0, 0, 0, new Size(width, height));//把屏幕的内容复制到位图上
            }//截屏，这样获取的屏幕内容没有鼠标
            return ScreenSnipper.TrimTransparentEdges(bitmap);
        }

        #endregion

        #region 截图-消除透明边缘

        /// <summary>
        /// Binary-searches for the edges of the opaque area: along row height/4 for the width and
        /// along column width/4 for the height, each range running from a quarter of the size up to
        /// the full size. A transparent midpoint lowers the upper end and an opaque one raises the
        /// lower end; on an 800-wide bitmap the first probe is column 500, then 350 if it was
        /// transparent or 650 if not. The loop stops when either range closes or neither midpoint
        /// moves, and the result is cropped from the top-left corner to the last midpoints.
        /// </summary>
        private static Bitmap TrimTransparentEdges(Bitmap source)
        {
            int width = source.Width;
            int height = source.Height;
            int probeX = width / 4;//位图不一定是正方形
            int probeY = height / 4;//所以需要横竖一起比较
            int lowX = probeX;//小
            int lowY = probeY;
            int highX = width;//大
            int highY = height;
            int midX = lowX;//中
            int midY = lowY;
            Rectangle cropRect;
            Bitmap result;
            while (lowX < highX && lowY < highY)//小于大就查找，否则退出循环
            {
                int previousX = midX;//保存中的值
                int previousY = midY;
                midX = (highX + lowX) / 2;//更新中的值
                midY = (highY + lowY) / 2;
                if (source.GetPixel(midX, probeY).A == 0)
                {//如果中的值透明，则可以缩小大的值实现取小
                    highX = midX;
                }
                else
                {//否则更新小的值
                    lowX = midX;
                }
                if (source.GetPixel(probeX, midY).A == 0)
                {//同样的道理
                    highY = midY;
                }
                else
                {
                    lowY = midY;
                }
                if (previousX == midX && previousY == midY)
                {//只有要裁剪位图的时候，中间的值才会处理到边缘才会不动
                    break;
                }
            }//逐步逼近找到边缘
            if (midX == width && midY == height)
            {
                return source;
            }//没有需要裁剪的
            cropRect = new Rectangle(0, 0, midX, midY);
            result = new Bitmap(cropRect.Width, cropRect.Height);
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;//高质量
                graphics.SmoothingMode = SmoothingMode.HighQuality;//高质量
                graphics.DrawImage(source, new Rectangle(0, 0, result.Width, result.Height), cropRect, GraphicsUnit.Pixel);
            }
            source.Dispose();
            return result;
        }

        #endregion

        #region 截图-事件处理

        /// <summary>
        /// Fixes the anchor corner and collapses the selection to it, so a release without a drag
        /// gives an empty rectangle below minimumSize.
        /// </summary>
        private void OnPressed(float x, float y)
        {
            this.startPoint = new PointF(x, y);
            this.endPoint = this.startPoint;
        }

        /// <summary>
        /// Closes the overlay without calling CaptureCallback.
        /// </summary>
        private void OnDoubleTapped(float x, float y)
        {
            this.CloseOverlay(null, null);
        }

        /// <summary>
        /// The arguments are ignored; RefreshSelectionAsync reads the cursor position itself.
        /// </summary>
        private void OnDragged(float x, float y)
        {
            this.RefreshSelectionAsync();
        }

        /// <summary>
        /// The selection comes from the endPoint last set by a refresh, and it is read before any
        /// wait; while a refresh is still running, the UI thread pauses 100 ms. A selection below
        /// minimumSize resets the overlay and leaves it open for another try. Otherwise the cropped
        /// bitmap goes to CaptureCallback and the overlay closes, which ends ShowDialog in
        /// BeginCapture.
        /// </summary>
        private void OnReleased(float x, float y)
        {
            Rectangle selection = this.GetSelection();
            if (this.isProcessing)
            {
                Thread.Sleep(100);//防止图片没刷新太快就取走了
            }
            if (selection.Width < this.minimumSize || selection.Height < this.minimumSize)
            {
                this.ResetOverlay();
                return;
            }
            this.CaptureCallback?.Invoke(this.CropSelection());
            this.overlayForm.Close();
        }

        /// <summary>
        /// Picture box mouse events are forwarded to the gesture handler, whose Pressed, Dragged
        /// and Released events are wired to the handlers above.
        /// </summary>
        private void OnPictureMouseDown(object sender, MouseEventArgs e)
        {
            this.gestureHandler.HandleMotion(e, TouchGestureHandler.MotionEventAction.Down);
        }

        private void OnPictureMouseUp(object sender, MouseEventArgs e)
        {
            this.gestureHandler.HandleMotion(e, TouchGestureHandler.MotionEventAction.Up);
        }

        private void OnPictureMouseMove(object sender, MouseEventArgs e)
        {
            this.gestureHandler.HandleMotion(e, TouchGestureHandler.MotionEventAction.Move);
        }

        #endregion
    }
}
