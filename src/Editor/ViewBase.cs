#region

using System.Windows.Forms;

#endregion

namespace Editor
{
    /// <summary>
    /// A part of a panel that hands out its control and lays itself out in a given size.
    /// </summary>
    internal interface ViewBase
    {
        Control GetControl();
        void ResizeLayout(int width, int height);
    }
}
