using System.Windows.Forms;

namespace Adapters
{
    /// <summary>
    /// A captioned text box with its rules and message line.
    /// </summary>
    class TextInput : ModalField
    {
        public TextInput(string label, int width, int height, int spacing)
            : base(label, new TextBox(), width, height, spacing)
        {
        }
    }
}
