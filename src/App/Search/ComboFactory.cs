using Adapters;

namespace App.Search
{
    /// <summary>
    /// Builds the captioned form fields: the label, the field's width and height, and the spacing
    /// between caption, input and message line.
    /// </summary>
    static class ComboFactory
    {
        public static TextInput CreateTextInput(string label, int width, int height, int spacing)
        {
            return new TextInput(label, width, height, spacing);
        }

        public static ComboField CreateComboField(string label, int width, int height, int spacing)
        {
            return new ComboField(label, width, height, spacing);
        }

        public static FieldHost CreateFieldHost(string label, int width, int height, int spacing)
        {
            return new FieldHost(label, width, height, spacing);
        }
    }
}
