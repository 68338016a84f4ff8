/*
 * Exposes a Windows Forms Control and a SetHostPosition method that takes x and y integers.
 */
#region

using System.Windows.Forms;

#endregion

namespace Editor
{
    internal interface IControlHost
    {
        Control GetHostControl();
        void SetHostPosition(int x, int y);
    }
}
