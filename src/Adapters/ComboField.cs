using System.Windows.Forms;

namespace Adapters
{
    /// <summary>
    /// A captioned drop-down list with its rules and message line. The list accepts only its
    /// items until a caller switches the style to DropDown.
    /// </summary>
    class ComboField : ModalField
    {
        public ComboField(string label, int width, int height, int spacing)
            : base(label, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, width, height, spacing)
        {
        }
    }
}
