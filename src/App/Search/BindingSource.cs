using System.Collections.Generic;
using App.Controls;
using Dialogs;
using Localization;

namespace App.Search
{
    /// <summary>
    /// The validation rules of one form field. The rules run in the order they were added and the
    /// first one that fails gives the message. An empty value skips the rules only when the field
    /// may be left empty.
    /// </summary>
    class BindingSource
    {
        private readonly List<FieldValidator> rules = new List<FieldValidator>();
        private readonly bool ignoreCase;
        private readonly bool trimString;
        private string name;
        private bool canEmpty = false;
        private string message = "";

        public BindingSource(string name, bool ignoreCase, bool trimString)
        {
            this.name = name;
            this.ignoreCase = ignoreCase;
            this.trimString = trimString;
        }

        public void SetCanEmpty(bool value)
        {
            canEmpty = value;
        }

        /// <summary>
        /// Renames the field; the rules already added quote the new name from now on.
        /// </summary>
        public void SetName(string value)
        {
            name = value;
            foreach (FieldValidator rule in rules)
            {
                rule.FieldName = value;
            }
        }

        public void AddRule(FieldValidator rule)
        {
            rule.FieldName = name;
            rule.IgnoreCase = ignoreCase;
            rule.TrimString = trimString;
            rules.Add(rule);
        }

        public bool IsValid(string value)
        {
            value = value ?? "";
            string checkedValue = trimString ? value.Trim() : value;
            if (canEmpty && checkedValue.Length == 0)
            {
                message = "";
                return true;
            }
            foreach (FieldValidator rule in rules)
            {
                if (!rule.Validate(value))
                {
                    message = rule.errMsg;
                    return false;
                }
            }
            message = "";
            return true;
        }

        /// <summary>
        /// The message of the last failed check; empty after a value that passed.
        /// </summary>
        public string Description()
        {
            return message;
        }

        public static BindingSource ForName(string name)
        {
            return ValidationRules.CreateNameField(name);
        }

        public static BindingSource ForEmail(string name, bool canEmpty = false)
        {
            BindingSource rule = new BindingSource(name, false, true);
            rule.SetCanEmpty(canEmpty);
            rule.AddRule(new LengthValidator(5, 200, StringTable.CachedText54()));
            rule.AddRule(new RegexValidator(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", StringTable.CachedText54()));
            return rule;
        }

        /// <summary>
        /// Passwords are checked as typed, without trimming.
        /// </summary>
        public static BindingSource ForPassword()
        {
            BindingSource rule = new BindingSource(StringTable.PasswordLabel(), false, false);
            rule.AddRule(new LengthValidator(6, 64, StringTable.CachedText54()));
            return rule;
        }
    }
}
