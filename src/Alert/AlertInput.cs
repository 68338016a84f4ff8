/*
 * Describes one input of a WinForms form: its kind, caption, default and selected values, text
 * alignment, optional event handlers and the control that shows it. This class does not build the
 * control. The control is stored in the untyped control field, and each reader or reset method
 * casts that field to the WinForms type that matches inputType. Those methods can therefore be
 * called only after the field holds such a control.
 */
using System;







using System.Windows.Forms;

using System.Drawing;


using System.IO;

using Localization;



namespace Alert

{
    public class AlertInput

    {



        public enum InputType

        {

            TEXT, COMBO, CHECK, RADIO, DATE, TEXTAREA, SELECT, LABEL, TIME, PASSWORD, CHECKLIST

            , FILE, BUTTON, IMAGE, BROWSER

            , USERDEFINED

        };



        /// <summary>
        /// Decides which cast SelectedItem, Checked and Clear apply to control.
        /// </summary>
        public AlertInput.InputType inputType;

        public string message = "";



        public string defaultValue;

        public string selectedValue;



        public ContentAlignment textAlignment = ContentAlignment.TopLeft;



        /// <summary>
        /// These handlers are only stored here; nothing in this class attaches them to control.
        /// </summary>
        public EventHandler clickEventHandler = null;

        public EventHandler checkStateChangedEventHandler = null;

        public EventHandler textChangedEventHandler = null;

        public EventHandler selectedChangedEventHandler = null;

        public KeyPressEventHandler keyPressEventHandler = null;

        public KeyEventHandler keyEventHandler = null;

        public ItemCheckEventHandler itemCheckEventHandler = null;

        public EventHandler valueChangedEventHandler = null;



        public Control userControl = null;



        /// <summary>
        /// Typed as object so that any kind fits. COMBO and SELECT expect a ComboBox, CHECKLIST a
        /// CheckedListBox, DATE and TIME a DateTimePicker, CHECK a CheckBox, RADIO a RadioButton,
        /// and BoxImage a PictureBox.
        /// </summary>
        public object control = null;



        public AlertInput(AlertInput.InputType inputType, string message = "", string defaultValue = "", string selectedValue = "", Control userControl = null)

        {

            this.inputType = inputType;

            this.message = message;

            this.defaultValue = defaultValue;

            this.selectedValue = selectedValue;

            this.userControl = userControl;

        }



        /// <summary>
        /// Works for any kind, since every WinForms Control has Text, but control must not be null.
        /// </summary>
        public string Text()

        {

            return (control as Control).Text;

        }



        /// <summary>
        /// COMBO returns the chosen list item, or "" while SelectedIndex is -1. SELECT returns the
        /// box's current text, which may have been typed rather than picked. Every other kind
        /// returns "".
        /// </summary>
        public string SelectedItem()

        {

            if (inputType == InputType.COMBO)

            {

                ComboBox comboBox = control as ComboBox;

                if (comboBox.SelectedIndex <= -1)

                {

                    return "";

                }



                return comboBox.SelectedItem.ToString();

            }

            else if (inputType == InputType.SELECT)

            {

                ComboBox comboBox = control as ComboBox;

                return comboBox.Text;

            }



            return "";

        }



        /// <summary>
        /// Does not check inputType, so control must be a CheckedListBox. Each checked entry is
        /// turned into a string, in the list's order.
        /// </summary>
        public string[] CheckedItems()

        {

            CheckedListBox listBox = control as CheckedListBox;

            string[] items = new string[listBox.CheckedItems.Count];



            int i = 0;

            foreach (var item in listBox.CheckedItems)

            {

                items[i] = item.ToString();

                i++;

            }



            return items;

        }



        /// <summary>
        /// Works like CheckedItems but returns positions, so ticks on the first and third entries
        /// give [0, 2].
        /// </summary>
        public int[] CheckedIndices()

        {

            CheckedListBox listBox = control as CheckedListBox;

            int[] indices = new int[listBox.CheckedIndices.Count];



            int i = 0;

            foreach (var item in listBox.CheckedIndices)

            {

                indices[i] = (int)item;

                i++;

            }



            return indices;

        }



        /// <summary>
        /// Serves DATE and TIME alike, since Clear treats both as a DateTimePicker.
        /// </summary>
        public DateTime Date()

        {

            DateTimePicker picker = control as DateTimePicker;

            return picker.Value;

        }



        /// <summary>
        /// Only CHECK and RADIO have a checked state; any other kind reports false.
        /// </summary>
        public bool Checked()

        {

            if (inputType == InputType.CHECK)

            {

                CheckBox checkBox = control as CheckBox;

                return checkBox.Checked;

            }

            else if (inputType == InputType.RADIO)

            {

                RadioButton radioButton = control as RadioButton;

                return radioButton.Checked;

            }



            return false;

        }



        public void Clear()

        {

            // Text-based kinds get empty text, CHECK and RADIO are unchecked, and CHECKLIST has
            // every entry unticked. DATE and TIME jump to the current time. The remaining kinds,
            // such as IMAGE or BUTTON, are left as they are.
            if (inputType == InputType.TEXT || inputType == InputType.LABEL || inputType == InputType.FILE

            || inputType == InputType.COMBO || inputType == InputType.PASSWORD | inputType == InputType.SELECT || inputType == InputType.TEXTAREA)

            {

                (control as Control).Text = "";

            }

            else if (inputType == InputType.CHECK)

            {

                (control as CheckBox).Checked = false;

            }

            else if (inputType == InputType.CHECKLIST)

            {

                CheckedListBox listBox = control as CheckedListBox;

                for (var i = 0; i < listBox.Items.Count; i++)

                {

                    listBox.SetItemChecked(i, false);

                }

            }

            else if (inputType == InputType.DATE || inputType == InputType.TIME)

            {

                (control as DateTimePicker).Value = DateTime.Now;

            }

            else if (inputType == InputType.RADIO)

            {

                (control as RadioButton).Checked = false;

            }

        }



        /// <summary>
        /// Loads a new picture only when imagePath names an existing file whose lower-cased
        /// extension equals one of three StringTable values; otherwise the current image stays.
        /// Either way it returns pictureBox.Image. Calling it with the default "" only reads the
        /// shown picture, because File.Exists is false for an empty path.
        /// </summary>
        public Image BoxImage(string imagePath = "")

        {

            PictureBox pictureBox = control as PictureBox;

            if (File.Exists(imagePath))

            {

                // Lower-casing makes the comparison ignore the case in which the path was written.
                string extension = Path.GetExtension(imagePath).ToLower();

                if (extension == StringTable.CachedText141() || extension == StringTable.CachedText142() || extension == StringTable.CachedText144())

                {

                    pictureBox.Image = CustomGraphics.ImageFromFile(imagePath);

                }

            }



            return pictureBox.Image;

        }

    }

}
