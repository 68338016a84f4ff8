/*
 * Holds the settings of one lecture test with ready defaults, and offers a reflective copy plus
 * checks on the question-number and mode values. Valid modes come from four string-table entries
 * returned by GetTestModes, not from the constants declared on the class.
 */
using Localization;
using System.Linq;
using System.Reflection;

namespace Content
{
    class LectureTestAttribute
    {
        public const string PRACTICE_MODE = "PRACTICE";
        public const string MOCK_MODE = "MOCK";
        public const string PASS_MODE = "PASS";
        public const string STUDY_MODE = "STUDY";

        public bool IsObjective { get; set; } = true;
        public string Subject { get; set; } = StringTable.CachedText54();
        public string Season { get; set; } = StringTable.CachedText54();
        public string QuestionNumber { get; set; } = StringTable.mlp();
        /// <summary>
        /// Defaults to 30 * 60 = 1800.
        /// </summary>
        public int Duration { get; set; } = 30 * 60;
        public string Mode { get; set; } = StringTable.mls();
        public int ObtainableMark { get; set; } = 100;
        public int PassMark { get; set; } = 50;
        public bool Retake { get; set; } = true;
        public bool ShuffleQuestion { get; set; } = true;
        public bool ShuffleOption { get; set; } = true;
        public bool EnableChatBot { get; set; } = true;

        /// <summary>
        /// Copies each public instance property by reflection; every one holds a string, int or
        /// bool, so the copy shares no mutable state with this instance.
        /// </summary>
        public LectureTestAttribute Clone()
        {
            var result = new LectureTestAttribute();
            foreach (var propert in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase))
            {
                if(propert == null) continue;
                propert.SetValue(result, propert.GetValue(this));
            }
            return result;
        }

        /// <summary>
        /// True for a new instance, since the comparison uses the same table entry as
        /// QuestionNumber's default; a null QuestionNumber throws.
        /// </summary>
        public bool IsQuestionNumberAll()
        {
            return QuestionNumber.Equals(StringTable.mlp());
        }

        public static string[] GetTestModes()
        {
            return new string[] {
                StringTable.mlq(), StringTable.mlr(), StringTable.mls(), StringTable.mlt()
            };
        }

        public static bool IsValidTestMode(string mode)
        {
            return GetTestModes().Contains(mode);
        }

    }
}
