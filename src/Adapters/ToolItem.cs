using System.Drawing;
using App.Controls;

namespace Adapters
{
    /// <summary>
    /// Bar label: the unfilled ImageTextLabel under the name the bars use.
    /// </summary>
    internal class ToolItem : ImageTextLabel
    {
        public ToolItem(string text = null, Image img = null, int height = 26) : base(text, img, height)
        {
        }
    }
}
