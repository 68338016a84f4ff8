/*
 * Field validators that each check a string and leave a message in errMsg: StringTable.kch on
 * success, or a message built from FieldName and a StringTable entry on failure. Each one trims
 * the input first when TrimString is set. RegexValidator matches a pattern, and LengthValidator
 * bounds the character count. The range, minimum and maximum validators parse a number and compare
 * it, and ListValidator checks membership in an allowed or forbidden list. errMsg is rewritten on
 * every call, so it describes only the latest Validate.
 */
using Localization;
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace App.Controls
{
    class RegexValidator : FieldValidator
    {
        private string R;
        private Regex _RE;

        public RegexValidator(string reg, string params1 = "")
            : base(params1)
        {
            this.R = reg;
        }
        public override bool Validate(string value)
        {
            if (TrimString)
            {
                value = value.Trim();
            }
            // The regex is built on the first call and cached, so its options are fixed by
            // IgnoreCase as it stands at that moment; later changes to IgnoreCase do not rebuild
            // it.
            if (_RE == null)
            {
                if (IgnoreCase)
                    _RE = new Regex(R);
                else
                    _RE = new Regex(R, RegexOptions.IgnoreCase);
            }
            // IsMatch succeeds when the pattern matches anywhere in the value, so a pattern must
            // carry its own anchors to constrain the whole string.
            bool result = _RE.IsMatch(value);
            if (!result)
            {
                errMsg = string.Concat(StringTable.mpu(), FieldName, StringTable.mpv());
            }
            else
            {
                errMsg = StringTable.kch();
            }
            return result;
        }
    }

    class LengthValidator : FieldValidator
    {
        private int _min;
        private int _max;

        public LengthValidator(int min, int max, string params1 = "")
            : base(params1)
        {
            this._min = min;
            this._max = max;
        }

        public override bool Validate(string value)
        {

            if (TrimString)
            {
                value = value.Trim();
            }
            // Both bounds on the character count are inclusive: with min 2 and max 5, three
            // characters pass and an empty string fails.
            bool result = value.Length >= _min && value.Length <= _max;
            if (result)
            {
                errMsg = StringTable.kch();
                return result;
            }

            // Equal bounds produce the exact-length message, whose last argument depends on
            // whether _max is above 1; with min 4 and max 4, the message gets 4 and the kec entry.
            if (_min == _max)
            {
                string suffix = _max > 1 ? StringTable.kec() : StringTable.kch();
                errMsg = string.Format(StringTable.mpw(), FieldName, _max, suffix);
            }
            else
                errMsg = string.Format(StringTable.mpx(), FieldName, _min, _max);
            return result;
        }
    }

    class RangeValidator : FieldValidator
    {
        private double _min;
        private double _max;

        public RangeValidator(double min, double max, string params1 = "")
            : base(params1)
        {
            this._min = min;
            this._max = max;
        }
        /// <summary>
        /// The value is parsed with a point as the decimal mark, as the number and decimal field
        /// patterns take it, in every culture. Text that is not a number gets its own
        /// message instead of the range message.
        /// </summary>
        public override bool Validate(string value)
        {
            if (TrimString)
            {
                value = value.Trim();
            }
            bool result = false;
            double d;
            // Float with AllowThousands under the invariant culture accepts a sign, surrounding
            // white space, an exponent and comma group separators, so "1,000" and "1e3" both read
            // as 1000.
            if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d))
            {
                // Both ends are inclusive, so with 0 and 100 the text 100 passes and 100.5 fails;
                // a parsed NaN fails every comparison and gets the range message.
                result = d >= _min && d <= _max;
                if (result)
                    errMsg = StringTable.kch();
                else
                    errMsg = string.Format(StringTable.mpy(), FieldName, _min, _max);

            }
            else
            {
                errMsg = string.Concat(FieldName, StringTable.mpz());
            }
            return result;
        }
    }

    class MinimumValidator : FieldValidator
    {
        private double _min;

        public MinimumValidator(double min, string params1 = "")
            : base(params1)
        {
            this._min = min;
        }
        public override bool Validate(string value)
        {
            if (TrimString)
            {
                value = value.Trim();
            }
            bool result = false;
            double d;
            if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d))
            {
                // The minimum is inclusive: with _min 5, 5 passes and 4.9 fails; unparsable text
                // gets the same message as in RangeValidator.
                result = d >= _min;
                if (result)
                {
                    errMsg = StringTable.kch();
                }
                else
                {
                    errMsg = string.Format(StringTable.mqa(), FieldName, _min);
                }
            }
            else
            {
                errMsg = string.Concat(FieldName, StringTable.mpz());
            }
            return result;

        }
    }

    class MaximumValidator : FieldValidator
    {
        private double _max;

        public MaximumValidator(double max, string params1 = "")
            : base(params1)
        {
            this._max = max;
        }
        public override bool Validate(string value)
        {
            if (TrimString)
            {
                value = value.Trim();
            }
            bool result = false;
            double d;
            if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d))
            {
                // The maximum is inclusive: with _max 10, 10 passes and 10.01 fails.
                result = d <= _max;
                if (result)
                {
                    errMsg = StringTable.kch();
                }
                else
                {
                    errMsg = string.Format(StringTable.mqb(), FieldName, _max);
                }
            }
            else
            {
                errMsg = string.Concat(FieldName, StringTable.mpz());
            }
            return result;

        }
    }

    class ListValidator : FieldValidator
    {
        private string[] validStrings;
        private bool shouldnt;

        public ListValidator(string[] validStrings, string params1 = "", bool shouldnt = false)
            : base(params1)
        {
            this.validStrings = validStrings;
            this.shouldnt = shouldnt;
        }

        public override bool Validate(string value)
        {
            if (TrimString)
            {
                value = value.Trim();
            }
            // A null or empty list accepts any value, even when shouldnt is set.
            if (validStrings == null || validStrings.Length == 0)
            {
                errMsg = StringTable.kch();
                return true;
            }

            bool result = false;
            if (IgnoreCase)
            {
                result = validStrings.Contains(value);
            }
            else
            {
                result = validStrings.Contains(value, StringComparer.OrdinalIgnoreCase);
            }

            // shouldnt turns the list into forbidden values by inverting the membership result.
            if (shouldnt)
            {
                result = !result;
            }

            // With the list a and b and shouldnt set, the value a is found, the result flips to
            // false, and the forbidden-value message from mqc is used.
            if (result)
            {
                errMsg = StringTable.kch();
            }
            else if (shouldnt)
            {
                errMsg = string.Concat(FieldName, StringTable.mqc());
            }
            else
            {
                errMsg = string.Concat(FieldName, StringTable.mqd());
            }

            return result;
        }
    }
}
