namespace App.Controls
{
    /// <summary>
    /// Base of the field validators. A BindingSource gives each rule the field name and the trim
    /// and case options of its field; Validate leaves the message for the last value in errMsg.
    /// </summary>
    abstract class FieldValidator
    {
        public string FieldName = "";
        public bool TrimString = true;
        public bool IgnoreCase = false;
        public string errMsg = "";

        protected FieldValidator(string msg)
        {
            errMsg = msg;
        }

        public abstract bool Validate(string value);
    }
}
