using System.Drawing;

namespace Dialogs
{
    /// <summary>
    /// Turns an image into the text it shows.
    /// </summary>
    internal interface IImageEncoder
    {
        string Encode(Bitmap image);
    }
}
