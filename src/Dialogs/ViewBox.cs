/*
 * Parses four numbers from a viewBox-style string into MinX, MinY, Width and Height, using the
 * invariant culture.
 */
using System;
using SkiaSharp;
namespace Dialogs;
class ViewBox
{
    public float MinX; 
    public float MinY; 
    public float Width;
    public float Height;
    public ViewBox (string str)
    {
        // An empty string leaves all four values at zero. Otherwise at least four numbers
        // separated by commas or spaces are needed, such as "0 0 100 50".
        if (str.Length == 0)
        {
            return;
        }
        string[] array = str.Split(new char[2]
        {
            ',',
            ' '
        }, StringSplitOptions.RemoveEmptyEntries);
        MinX = Convert.ToSingle(array[0], System.Globalization.CultureInfo.InvariantCulture);
        MinY = Convert.ToSingle(array[1], System.Globalization.CultureInfo.InvariantCulture);
        Width = Convert.ToSingle(array[2], System.Globalization.CultureInfo.InvariantCulture);
        Height = Convert.ToSingle(array[3], System.Globalization.CultureInfo.InvariantCulture);
    }
}
