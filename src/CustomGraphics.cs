using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Image and colour helpers shared by the windows: tinting and scaling icons, loading images
/// without locking their files, rounded paths, text sizes and readable fore colours.
/// </summary>
public static class CustomGraphics
{
    public static readonly List<string> IMAGE_EXTENSION_LIST = new List<string>() { ".png", ".jpg", ".jpeg", ".bmp", ".gif" };

    public const string COMMON_IMAGE_EXTENSIONS = "*.png;*.jpg;*.jpeg;*.bmp;*.gif|*.png;*.jpg;*.jpeg;*.bmp;*.gif";

    /// <summary>
    /// Reads the file into memory first, so the file stays free to be overwritten or deleted while
    /// the image is in use.
    /// </summary>
    public static Image ImageFromFile(string path)
    {
        MemoryStream stream = new MemoryStream(File.ReadAllBytes(path));
        return Image.FromStream(stream);
    }

    /// <summary>
    /// Paints every pixel in the colour and keeps the image's own transparency.
    /// </summary>
    public static Image Tint(Image image, Color color)
    {
        Bitmap result = new Bitmap(image.Width, image.Height);
        ColorMatrix matrix = new ColorMatrix(new float[][]
        {
            new float[] { 0, 0, 0, 0, 0 },
            new float[] { 0, 0, 0, 0, 0 },
            new float[] { 0, 0, 0, 0, 0 },
            new float[] { 0, 0, 0, color.A / 255f, 0 },
            new float[] { color.R / 255f, color.G / 255f, color.B / 255f, 0, 1 }
        });
        using (ImageAttributes attributes = new ImageAttributes())
        using (Graphics g = Graphics.FromImage(result))
        {
            attributes.SetColorMatrix(matrix);
            g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
        }
        return result;
    }

    /// <summary>
    /// With keepAspect the image is scaled to fit inside the size, so one side may come out
    /// shorter; otherwise it is stretched to the size.
    /// </summary>
    public static Image ResizeImage(Image image, Size size, bool keepAspect)
    {
        int width = size.Width;
        int height = size.Height;
        if (keepAspect)
        {
            double scale = Math.Min((double)size.Width / image.Width, (double)size.Height / image.Height);
            width = (int)Math.Round(image.Width * scale);
            height = (int)Math.Round(image.Height * scale);
        }

        Bitmap result = new Bitmap(width, height);
        using (Graphics g = Graphics.FromImage(result))
        {
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;
            g.DrawImage(image, 0, 0, width, height);
        }
        return result;
    }

    /// <summary>
    /// A rectangle whose corners are quarter ellipses with the radii radiusX and radiusY.
    /// </summary>
    public static GraphicsPath RoundRectangle(int x, int y, int width, int height, int radiusX, int radiusY)
    {
        int dx = radiusX * 2;
        int dy = radiusY * 2;
        GraphicsPath path = new GraphicsPath();
        if (dx <= 0 || dy <= 0)
        {
            path.AddRectangle(new Rectangle(x, y, width, height));
            return path;
        }
        path.AddArc(x, y, dx, dy, 180, 90);
        path.AddArc(x + width - dx, y, dx, dy, 270, 90);
        path.AddArc(x + width - dx, y + height - dy, dx, dy, 0, 90);
        path.AddArc(x, y + height - dy, dx, dy, 90, 90);
        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// The size the text takes in the font, plus paddingX in width and paddingY in height.
    /// </summary>
    public static SizeF TextSize(string text, Font font, int paddingX, int paddingY)
    {
        Size size = TextRenderer.MeasureText(text, font);
        return new SizeF(size.Width + paddingX, size.Height + paddingY);
    }

    /// <summary>
    /// Black on light colours and white on dark ones, by perceived brightness.
    /// </summary>
    public static Color ForeColorFromBackColor(Color backColor)
    {
        return Brightness(backColor) > 0.5 ? Color.Black : Color.White;
    }

    /// <summary>
    /// With blackOrWhite the result is black or white, whichever stands out more; otherwise it is
    /// the inverted colour.
    /// </summary>
    public static Color ContrastColor(Color color, bool blackOrWhite)
    {
        if (blackOrWhite)
        {
            return ForeColorFromBackColor(color);
        }
        return Color.FromArgb(color.A, 255 - color.R, 255 - color.G, 255 - color.B);
    }

    /// <summary>
    /// Moves each channel linearly towards white by the factor: 0 keeps the colour, 1 gives white.
    /// </summary>
    public static Color LinearChangeColorTone(Color color, float factor)
    {
        int r = (int)((255 - color.R) * factor + color.R);
        int g = (int)((255 - color.G) * factor + color.G);
        int b = (int)((255 - color.B) * factor + color.B);
        return Color.FromArgb(color.A, r, g, b);
    }

    private static double Brightness(Color color)
    {
        return (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255;
    }
}
