#region

using System;
using System.Windows.Forms;
using Dialogs;

#endregion

namespace Editor
{
    /// <summary>
    /// A section a workspace opens over its right-hand area (OpenSection, FindSection): it hands
    /// out its control, keeps inside the bounds it is given and runs the close handlers on Close.
    /// </summary>
    internal interface ControlBase
    {
        Control GetControl();
        void SetBounds(int x, int y, int maxRight, int maxBottom);
        void AddCloseHandler(Action handler);
        void Close();
        void InitializeContent();
        DisplayOptions CreateModel(int width);
    }
}
