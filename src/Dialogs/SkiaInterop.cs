using System;
using System.Drawing;
using SkiaSharp;

namespace Dialogs
{
	/// <summary>
	/// kolekce rozšíření převádějící typy prvků mezi runtime knihovnou pro kreslení nativních prvků .NET Framework a gpu akcelerovaným vektorovým kreslením knihovny SkiaSharp
	/// </summary>
	internal static class SkiaInterop
	{
		/// <summary>
		/// The stream is rewound to the start after saving, because Decode reads from the current
		/// position.
		/// </summary>
		public static SkiaSharp.SKBitmap IconToSkBitmap(this Icon icon)
		{
			using (var www = new System.IO.MemoryStream())
			{
				icon.Save(www);
				www.Seek(0, System.IO.SeekOrigin.Begin);
				return SKBitmap.Decode(www);
			}
		}

		public static SKPoint ToSKPoint(this PointF n) => new SKPoint(n.X, n.Y);
		public static SKPointI ToSKPointI(this Point n) => new SKPointI(n.X, n.Y);
		public static PointF ToPointF(this SKPoint n) => new PointF(n.X, n.Y);
		public static Point ToPoint(this SKPointI n) => new Point(n.X, n.Y);

		public static SKRect ToSKRect(this RectangleF n) => new SKRect(n.Left, n.Top, n.Right, n.Bottom);
		public static SKRectI ToSKRectI(this Rectangle n) => new SKRectI(n.Left, n.Top, n.Right, n.Bottom);
		public static RectangleF ToRectangleF(this SKRect n) => RectangleF.FromLTRB(n.Left, n.Top, n.Right, n.Bottom);
		public static Rectangle ToRectangle(this SKRectI n) => Rectangle.FromLTRB(n.Left, n.Top, n.Right, n.Bottom);

		public static SKSize ToSKSize(this SizeF n) => new SKSize(n.Width, n.Height);
		public static SKSizeI ToSKSizeI(this Size n) => new SKSizeI(n.Width, n.Height);
		public static SizeF ToSizeF(this SKSize n) => new SizeF(n.Width, n.Height);
		public static Size ToSize(this SKSizeI n) => new Size(n.Width, n.Height);

		//extra
		public static Bitmap PictureToBitmap(this SKPicture picture, SKSizeI dimensions)
		{
			using (var image = SKImage.FromPicture(picture, dimensions))
				return image.ImageToBitmap();
		}

		public static Bitmap ImageToBitmap(this SKImage image)
		{
			// The pixel format is premultiplied 32-bit ARGB, which matches the layout of the
			// default Skia image info.
			var bitmap = new Bitmap(image.Width, image.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			var data = bitmap.LockBits(
				new Rectangle(0, 0, bitmap.Width, bitmap.Height),
				System.Drawing.Imaging.ImageLockMode.WriteOnly,
				bitmap.PixelFormat);

			var info = new SKImageInfo(data.Width, data.Height);
			using (var pixmap = new SKPixmap(info, data.Scan0, data.Stride))
			{
				// Writes straight into the locked GDI+ buffer using its stride, so the bitmap must
				// stay locked until this finishes.
				image.ReadPixels(pixmap, 0, 0);
			}

			bitmap.UnlockBits(data);

			return bitmap;
		}

		public static Bitmap SkBitmapToBitmap(this SKBitmap bitmap)
		{
			using (SKPixmap pixmap = bitmap.PeekPixels())
			using (SKImage image = SKImage.FromPixels(pixmap))
			{
				var result = image.ImageToBitmap();
				//ensure the bitmap isn't collected prematurely
				GC.KeepAlive(bitmap);
				return result;
			}
		}

		public static Bitmap PixmapToBitmap(this SKPixmap pixmap)
		{
			using (SKImage image = SKImage.FromPixels(pixmap))
				return image.ImageToBitmap();
		}

		public static SKBitmap BitmapToSkBitmap(this Bitmap bitmap)
		{
			var info = new SKImageInfo(bitmap.Width, bitmap.Height);
			var result = new SKBitmap(info);
			using (var pixmap = result.PeekPixels())
				bitmap.CopyBitmapToPixmap(pixmap);
			return result;
		}

		public static SKImage BitmapToSkImage(this Bitmap bitmap)
		{
			var info = new SKImageInfo(bitmap.Width, bitmap.Height);
			var result = SKImage.Create(info);
			using (var pixmap = result.PeekPixels())
				bitmap.CopyBitmapToPixmap(pixmap);
			return result;
		}

		public static void CopyBitmapToPixmap(this Bitmap bitmap, SKPixmap pixmap)
		{
			// When the colour types match, GDI+ draws straight into the Skia memory; otherwise the
			// bitmap goes through an SKImage conversion.
			if (pixmap.ColorType == SKImageInfo.PlatformColorType) {
				var info = pixmap.Info;
				// wrap the pixels in a Bitmap and draw
				using (var bmp = new Bitmap(info.Width, info.Height, info.RowBytes, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, pixmap.GetPixels()))
				using (var gfx = Graphics.FromImage(bmp)) {
					// Clears to transparent first so that areas the source does not cover hold no
					// leftover bytes.
					gfx.Clear(Color.Transparent);
					gfx.DrawImageUnscaled(bitmap, 0, 0);
				}
			} else {
				using (var image = bitmap.BitmapToSkImage())
				{
					image.ReadPixels(pixmap, 0, 0);
				}
			}
		}
	}
}
