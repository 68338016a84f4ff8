using Localization;

namespace App.Controls
{
    /// <summary>
    /// Rejects an empty value (after trimming when TrimString is set).
    /// </summary>
    class RequiredFlag : FieldValidator
    {
        public RequiredFlag(string params1 = "")
            : base(params1)
        {
        }

        public override bool Validate(string value)
        {
            if (TrimString)
            {
                value = value.Trim();
            }
            bool result = value.Length > 0;
            errMsg = result ? StringTable.kch() : StringTable.InputRequiredMessage();
            return result;
        }
    }
}
