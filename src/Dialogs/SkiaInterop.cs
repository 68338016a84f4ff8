/*
 * Extension methods that convert between System.Drawing and SkiaSharp types. Points, rectangles
 * and sizes are copied field by field, and rectangles go through their left, top, right and bottom
 * edges. Every pixel conversion to a GDI+ Bitmap ends in ImageToBitmap, which reads a Skia image
 * straight into the bitmap's locked memory. The reverse direction goes through CopyBitmapToPixmap.
 */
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
		public static SkiaSharp.SKBitmap IconToSkBitmap(this Icon icon)
		{
			using (var www = new System.IO.MemoryStream())
			{
				icon.Save(www);
				// Save leaves the stream at its end, so it is rewound for Decode to read from the
				// first byte.
				www.Seek(0, System.IO.SeekOrigin.Begin);
				return SKBitmap.Decode(www);
			}
		}

		public static SKPoint ToSKPoint(this PointF point) => new SKPoint(point.X, point.Y);
		public static SKPointI ToSKPointI(this Point point) => new SKPointI(point.X, point.Y);
		public static PointF ToPointF(this SKPoint point) => new PointF(point.X, point.Y);
		public static Point ToPoint(this SKPointI point) => new Point(point.X, point.Y);

		public static SKRect ToSKRect(this RectangleF rect) => new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom);
		public static SKRectI ToSKRectI(this Rectangle rect) => new SKRectI(rect.Left, rect.Top, rect.Right, rect.Bottom);
		public static RectangleF ToRectangleF(this SKRect rect) => RectangleF.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
		public static Rectangle ToRectangle(this SKRectI rect) => Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);

		public static SKSize ToSKSize(this SizeF size) => new SKSize(size.Width, size.Height);
		public static SKSizeI ToSKSizeI(this Size size) => new SKSizeI(size.Width, size.Height);
		public static SizeF ToSizeF(this SKSize size) => new SizeF(size.Width, size.Height);
		public static Size ToSize(this SKSizeI size) => new Size(size.Width, size.Height);

		//extra
		public static Bitmap PictureToBitmap(this SKPicture picture, SKSizeI dimensions)
		{
			using (var image = SKImage.FromPicture(picture, dimensions))
				return image.ImageToBitmap();
		}

		public static Bitmap ImageToBitmap(this SKImage image)
		{
			// Premultiplied 32-bit ARGB matches the default SKImageInfo, which uses the platform
			// color type with premultiplied alpha, so ReadPixels can copy straight into this
			// memory.
			var bitmap = new Bitmap(image.Width, image.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			var data = bitmap.LockBits(
				new Rectangle(0, 0, bitmap.Width, bitmap.Height),
				System.Drawing.Imaging.ImageLockMode.WriteOnly,
				bitmap.PixelFormat);

			var info = new SKImageInfo(data.Width, data.Height);
			using (var pixmap = new SKPixmap(info, data.Scan0, data.Stride))
			{
				image.ReadPixels(pixmap, 0, 0);
			}

			// Unlocked only after the pixmap that wraps Scan0 is disposed, so Skia no longer
			// refers to that memory.
			bitmap.UnlockBits(data);

			return bitmap;
		}

		public static Bitmap SkBitmapToBitmap(this SKBitmap bitmap)
		{
			// PeekPixels and FromPixels wrap the bitmap's own pixel memory without copying, so the
			// SKBitmap must stay alive until ImageToBitmap has finished.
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
			// When the pixmap uses the platform layout, its memory is wrapped as a GDI+ bitmap,
			// cleared to transparent and drawn on at the origin. Other color types go through
			// BitmapToSkImage, whose platform-typed pixmap takes the first branch, and ReadPixels
			// then converts into the target.
			if (pixmap.ColorType == SKImageInfo.PlatformColorType) {
				var info = pixmap.Info;
				// wrap the pixels in a Bitmap and draw
				using (var bmp = new Bitmap(info.Width, info.Height, info.RowBytes, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, pixmap.GetPixels()))
				using (var gfx = Graphics.FromImage(bmp)) {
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
