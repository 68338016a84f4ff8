using System.Drawing;
using App.Controls;

namespace Adapters
{
    /// <summary>
    /// Bar button: the filled, rounded ImageTextButton under the name the bars use.
    /// </summary>
    internal class ButtonItem : ImageTextButton
    {
        public ButtonItem(string text = null, Image img = null, int height = 26) : base(text, img, height)
        {
        }
    }

    /// <summary>
    /// Button with text only.
    /// </summary>
    internal class TextItem : ButtonItem
    {
        public TextItem(string text = null, int height = 26) : base(text, null, height)
        {
        }
    }
}
