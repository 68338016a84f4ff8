/*
 * Holds one question's text, topic, answer options and parallel topic and difficulty lists, and
 * converts it to and from dictionaries and a prompt string. ToDictionary writes only Topic, Text
 * and Options, while LoadFrom reads only the id and one difficulty, so the two are not inverses of
 * each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Localization;

namespace Adapters
{
    /// <summary>
    /// Data model representing a question.
    /// Contains question text, topic, options, and classification data.
    /// </summary>
    internal class QuestionDraft
    {
        public string Topic { get; set; } = StringTable.CachedText54();

        public string Text { get; set; } = StringTable.CachedText54();

        public List<string> Options { get; set; } = new List<string>();

        public List<int> TopicIds { get; set; } = new List<int>();

        public List<int> Difficulties { get; set; } = new List<int>();

        public string Id { get; set; } = StringTable.CachedText54();

        public bool HasId()
        {
            return !string.IsNullOrEmpty(this.Id);
        }

        public bool ListsMatch()
        {
            // True only when both lists are non-empty, have equal length, and every difficulty
            // value also occurs among the topic ids; membership is checked, not position, so
            // TopicIds [1,2] with Difficulties [2,2] returns true.
            return this.TopicIds.Count != 0 && this.Difficulties.Count != 0 && this.TopicIds.Count == this.Difficulties.Count && this.Difficulties.All<int>((int value) => this.TopicIds.Contains(value));
        }

        public bool HasNoDifficulty()
        {
            // Only the first difficulty is checked, and an empty list returns false.
            return this.Difficulties.Count != 0 && this.Difficulties[0] < 1;
        }

        public Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                [StringTable.CachedText291()] = this.Topic,
                [StringTable.mne()] = this.Text,
                [StringTable.mnf()] = this.Options
            };
        }

        public void LoadFrom(Dictionary<string, object> dict)
        {
            // A missing key or an unconvertible value is swallowed; if the id is read but the
            // difficulty fails, Id keeps the new value and nothing is added. Each successful call
            // appends a difficulty rather than replacing one.
            try
            {
                this.Id = dict[StringTable.mng()].ToString();
                this.Difficulties.Add(Convert.ToInt32(dict[StringTable.mnh()]));
            }
            catch
            {
            }
        }

        public string ToPromptText()
        {
            string text = StringTable.ody() + this.Text;
            // Incremented before formatting, so numbering starts at 1: options A and B are
            // formatted with 1 and 2.
            int number = 0;
            foreach (string item in this.Options)
            {
                number++;
                text += string.Format(StringTable.odz(), number, item);
            }
            return text;
        }
    }
}
