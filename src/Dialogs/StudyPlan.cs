using System.Collections.Generic;
using Expressions;
using Localization;
using Newtonsoft.Json;

namespace Dialogs
{
    /// <summary>
    /// The test plan the planner edits: the chosen courses and topics (names of the bank's
    /// notebooks), the test figures and the test dates (PHP-style seconds). It is stored as JSON.
    /// </summary>
    class StudyPlan
    {
        public string Description = string.Empty;
        public List<string> Courses = new List<string>();
        public List<string> Topics = new List<string>();
        public int TestCount;
        public int NationalTestCount;
        public int AttemptCount;
        public int QuestionsPerTest;
        public int DurationSeconds;
        public List<long> TestDates = new List<long>();

        public StudyPlan()
        {
        }

        public StudyPlan(string json)
        {
            JsonConvert.PopulateObject(json, this, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Checks that the bank holds enough questions for every chosen course and topic. A name
        /// needs its quota from topicQuotas (any group), else the course limit, else
        /// QuestionsPerTest. Each shortfall is one line "name: have/need"; a name missing from the
        /// bank counts as having none.
        /// </summary>
        public App.Search.OperationResult Validate(ContentFolder folder, Dictionary<string, int> courseLimits, Dictionary<string, Dictionary<string, int>> topicQuotas)
        {
            List<string> names = new List<string>(Courses);
            names.AddRange(Topics);

            List<string> lines = new List<string>();
            foreach (string name in names)
            {
                int need = courseLimits.ContainsKey(StringTable.CourseQuotaKey()) ? courseLimits[StringTable.CourseQuotaKey()] : QuestionsPerTest;
                foreach (Dictionary<string, int> quotas in topicQuotas.Values)
                {
                    if (quotas.ContainsKey(name))
                    {
                        need = quotas[name];
                        break;
                    }
                }

                Notebook notebook = folder.FindItem(name);
                int have = notebook == null ? 0 : notebook.GetTotalCardCount();
                if (have < need)
                {
                    lines.Add(name + ": " + have + "/" + need);
                }
            }

            string message = string.Join(StringTable.CachedText148(), lines);
            return new App.Search.OperationResult(lines.Count == 0, message, null);
        }
    }
}
