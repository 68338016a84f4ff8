/*
 * Builds BindingSource rule sets for dialog fields, plus helpers that check delimited topic
 * strings. Each factory creates a BindingSource with a field name and adds validators in a fixed
 * order: length or range, then an optional list, a regex, and sometimes a RequiredFlag. Every
 * validator here that takes a message uses StringTable.CachedText54(). ValidateTopics and
 * ValidateTopicList split their input with the StringTable.CachedText261() delimiter. They test
 * each piece against the CreateTopicField rule and return an OperationResult for the first
 * failure, or a success message.
 */
using App.Search;
using App.Controls;
using Adapters;
using Localization;
using System;
using System.Collections.Generic;

namespace Dialogs
{
    class ValidationRules
    {
        /// <summary>
        /// 简称最大长度
        /// </summary>
        public const int DefaultMaxLength = 30;
        /// <summary>
        /// 种类最大长度
        /// </summary>
        public const int TopicMaxLength = 150;

        /// <summary>
        /// 检验字符串字段
        /// </summary>
        public static BindingSource TextWithOptions(string title, string[] topics, int length = 0)
        {
            BindingSource tagRule = new BindingSource(title, false, true);
            tagRule.SetCanEmpty(false);
            // A length of 0 or less falls back to DefaultMaxLength, so length 0 allows 1..30
            // characters and length 80 allows 1..80.
            tagRule.AddRule(new LengthValidator(1, length <= 0 ? DefaultMaxLength : length, StringTable.CachedText54()));
            // The list rule is added only for a non-null, non-empty array; otherwise any value
            // that passes length and pattern is accepted.
            if (topics != null && topics.Length > 0)
            {
                tagRule.AddRule(new ListValidator(topics, StringTable.CachedText54(), true));
            }
            tagRule.AddRule(new RegexValidator(StringTable.TextPattern(), StringTable.CachedText54()));

            return tagRule;
        }

        /// <summary>
        /// 检验字符串长度
        /// </summary>
        public static BindingSource CreateLengthRule(string name, int min = 1, int max = 30)
        {
            // Unlike TextWithOptions, this does not call SetCanEmpty; the default range is 1..30
            // characters.
            BindingSource tagRule = new BindingSource(name, false, true);
            tagRule.AddRule(new LengthValidator(min, max, StringTable.CachedText54()));
            tagRule.AddRule(new RegexValidator(StringTable.LengthFieldPattern(), StringTable.CachedText54()));

            return tagRule;
        }

        /// <summary>
        /// 检验数值字段
        /// </summary>
        public static BindingSource CreateNumberField(string name = "Number")
        {
            BindingSource numberRule = new BindingSource(name, false, true);
            // The range is fixed at 1 to 10000 and cannot be changed by callers, unlike
            // CreateIntegerField and CreateFloatField.
            numberRule.AddRule(new RangeValidator(1d, 10000d, StringTable.CachedText54()));
            numberRule.AddRule(new RegexValidator(StringTable.NumberPattern(), StringTable.CachedText54()));
            numberRule.AddRule(new RequiredFlag());

            return numberRule;
        }

        /// <summary>
        /// 检验整数字段
        /// </summary>
        public static BindingSource CreateIntegerField(string name = "Number", int min = 1, int max = 1000)
        {
            BindingSource numberRule = new BindingSource(name, false, true);
            numberRule.AddRule(new RangeValidator(min, max, StringTable.CachedText54()));
            numberRule.AddRule(new RegexValidator(StringTable.NumberPattern(), StringTable.CachedText54()));
            numberRule.AddRule(new RequiredFlag());

            return numberRule;
        }

        /// <summary>
        /// 检验小数字段
        /// </summary>
        public static BindingSource CreateFloatField(string name = "Number", float min = 1, float max = 1000)
        {
            BindingSource numberRule = new BindingSource(name, false, true);
            numberRule.AddRule(new RangeValidator(min, max, StringTable.CachedText54()));
            // Uses FloatPattern where the integer and number fields use NumberPattern.
            numberRule.AddRule(new RegexValidator(StringTable.FloatPattern(), StringTable.CachedText54()));
            numberRule.AddRule(new RequiredFlag());

            return numberRule;
        }

        #region 种类、类型

        /// <summary>
        /// 种类
        /// </summary>
        public static BindingSource CreateTopicField(string title = "Topic", string[] topics = null)
        {
            BindingSource tagRule = new BindingSource(title, false, true);
            tagRule.SetCanEmpty(false);
            // Allows up to TopicMaxLength (150) characters, five times DefaultMaxLength.
            tagRule.AddRule(new LengthValidator(1, TopicMaxLength, StringTable.CachedText54()));
            if (topics != null && topics.Length > 0)
            {
                tagRule.AddRule(new ListValidator(topics, StringTable.CachedText54(), true));
            }
            tagRule.AddRule(new RegexValidator(StringTable.TopicPattern(), StringTable.CachedText54()));

            return tagRule;
        }

        public static BindingSource CreateShortTitle()
        {
            BindingSource tagRule = new BindingSource(StringTable.ShortTitleName(), false, true);
            // Requires 2..50 characters, with no list rule and no SetCanEmpty call.
            tagRule.AddRule(new LengthValidator(2, 50, StringTable.CachedText54()));
            tagRule.AddRule(new RegexValidator(StringTable.ShortTitlePattern(), StringTable.CachedText54()));

            return tagRule;
        }

        public static BindingSource CreateRequiredField()
        {
            BindingSource tagRule = new BindingSource(StringTable.RequiredFieldName(), false, true);
            // The only rule is the pattern, so any length it accepts passes.
            tagRule.AddRule(new RegexValidator(StringTable.RequiredFieldPattern(), StringTable.CachedText54()));

            return tagRule;
        }

        #endregion

        /// <summary>
        /// 检验名称字段
        /// </summary>
        public static BindingSource CreateNameField(string title = "Name", int min = 2, int max = 100, string regex = "^[\\w]+[\\w\\s\\-]*$")
        {
            // The default regex needs a leading word character, then any mix of word characters,
            // whitespace and hyphens. So "a b-c" matches and "-ab" does not.
            BindingSource tagRule = new BindingSource(title, false, true);
            tagRule.SetCanEmpty(false);
            tagRule.AddRule(new LengthValidator(min, max, StringTable.CachedText54()));
            tagRule.AddRule(new RegexValidator(regex, StringTable.CachedText54()));

            return tagRule;
        }

        /// <summary>
        /// 检验字段
        /// </summary>
        public static BindingSource CreateWordField(string title = "Name", int min = 1, int max = 50, string regex = "^\\w+$")
        {
            // The default regex allows only word characters, so spaces and hyphens are rejected.
            BindingSource tagRule = new BindingSource(title, false, true);
            tagRule.AddRule(new LengthValidator(min, max, StringTable.CachedText54()));
            tagRule.AddRule(new RegexValidator(regex, StringTable.CachedText54()));
            tagRule.AddRule(new RequiredFlag());

            return tagRule;
        }

        public static BindingSource CreateListedField(string title, string[] topics, int length = 0, string regex = "^[\\w]+[\\w\\s\\-]*$")
        {
            BindingSource tagRule = new BindingSource(title, false, true);
            tagRule.SetCanEmpty(false);
            tagRule.AddRule(new LengthValidator(1, length <= 0 ? DefaultMaxLength : length, StringTable.CachedText54()));
            if (topics != null && topics.Length > 0)
            {
                // The third ListValidator argument is false here, whereas TextWithOptions and
                // CreateTopicField pass true.
                tagRule.AddRule(new ListValidator(topics, StringTable.CachedText54(), false));
            }
            // Here RequiredFlag is added before the regex, while the number and word fields add it
            // last.
            tagRule.AddRule(new RequiredFlag());
            tagRule.AddRule(new RegexValidator(regex, StringTable.CachedText54()));

            return tagRule;
        }

        /// <summary>
        /// 检验以分隔符分开的种类
        /// </summary>
        public static OperationResult ValidateTopics(string value)
        {
            // The rule is built with the schedule title as its field name and has no topic list,
            // so pieces are checked only for length 1..150 and TopicPattern.
            BindingSource ruleItemSchedule = CreateTopicField(StringTable.ScheduleTitle());
            // RemoveEmptyEntries drops pieces between adjacent or trailing delimiters, so a value
            // made only of delimiters gives zero topics. Split is called directly on value, so
            // value must not be null.
            string[] splitTopics = value.Split(new string[] { StringTable.CachedText261() }, StringSplitOptions.RemoveEmptyEntries);
            if (splitTopics.Length == 0)
            {
                return new OperationResult(false, StringTable.ErrorLessOneTopic(), null);
            }
            for (int i = 0; i < splitTopics.Length; i++)
            {
                // Stops at the first invalid piece; the message embeds both that piece and the
                // whole original value.
                if (!ruleItemSchedule.IsValid(splitTopics[i]))
                {
                    return new OperationResult(false, $"{StringTable.TopicErrorPrefix()}{splitTopics[i]}{StringTable.TopicErrorMiddle()}{value}{StringTable.TopicErrorSuffix()}", null);
                }
            }

            return new OperationResult(true, StringTable.TopicSetSuccess(), null);
        }

        /// <summary>
        /// 检验多组以分隔符分开的种类
        /// </summary>
        public static OperationResult ValidateTopicList(List<string> values)
        {
            // One rule instance is built and reused for every entry.
            BindingSource ruleItemSchedule = CreateTopicField(StringTable.ScheduleTitle());
            // An empty list skips the loop and returns success.
            foreach (var value in values)
            {
                string[] splitTopics = value.Split(new string[] { StringTable.CachedText261() }, StringSplitOptions.RemoveEmptyEntries);
                // A single entry with no topics fails the whole list, and later entries are not
                // checked.
                if (splitTopics.Length == 0)
                {
                    return new OperationResult(false, StringTable.ErrorLessOneTopic(), null);
                }
                for (int i = 0; i < splitTopics.Length; i++)
                {
                    if (!ruleItemSchedule.IsValid(splitTopics[i]))
                    {
                        return new OperationResult(false,
                            $"{StringTable.TopicErrorPrefix()}{splitTopics[i]}{StringTable.TopicErrorMiddle()}{value}{StringTable.TopicErrorSuffix()}", null);
                    }
                }
            }

            return new OperationResult(true, StringTable.TopicListSetSuccess(), null);
        }
    }
}
