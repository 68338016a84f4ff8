// A stand-in for the vendor's chat completion: each answer is computed from the request's messages, in the shape its caller parses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VendorService
{
    /// <summary>
    /// Tells the caller by the prompts the program builds (their leading string table entries) and
    /// reads what the prompt carries: the generator's subject, topic and earlier questions; the
    /// solver's questions; the tagger's topics and questions; the reviewer's questions; the
    /// lecture material; the tutor chat's last message.
    /// </summary>
    static class ChatReplies
    {
        public static Dictionary<string, object> Reply(Dictionary<string, object> payload)
        {
            var messages = new List<Dictionary<string, string>>();
            var content = payload.ContainsKey(StringTable.mva()) ? payload[StringTable.mva()] as JObject : null;
            if (content != null && content[StringTable.CachedText304()] is JArray list)
            {
                messages = list.ToObject<List<Dictionary<string, string>>>();
            }
            string system = messages.Count > 0 ? Content(messages[0]) : "";
            string user = messages.Count > 1 ? Content(messages[messages.Count - 1]) : "";
            string answer;
            if (system.StartsWith(StringTable.oaj()))
            {
                answer = Generate(system, user);
            }
            else if (system.StartsWith(StringTable.odr()))
            {
                answer = Tag(system, user);
            }
            else if (system.StartsWith(StringTable.oae()))
            {
                answer = Review(user);
            }
            else if (system.StartsWith(StringTable.nzu()))
            {
                answer = LectureTests(system);
            }
            else if (user.StartsWith(StringTable.ocx()) || user.StartsWith(StringTable.odb()))
            {
                answer = Solve(user);
            }
            else
            {
                answer = Chat(messages);
            }
            Dictionary<string, object> reply = VendorServer.Reply(true, "Answered by the stand-in.");
            // QuestionGenerator, SolutionGenerator, QuestionTagger, ExplanationReviewer,
            // AnswerValidator and ChatSession read the answer under mnv and the path mny.
            reply[StringTable.mnv()] = Nest(StringTable.mny(), answer);
            return reply;
        }

        /// <summary>
        /// The number of questions the prompt asks for (its first slot), on the subject and topic
        /// of the system prompt, numbered after the earlier questions the prompt lists; the form
        /// follows the prompt the generator chose (choice with several answers, choice with one,
        /// open).
        /// </summary>
        static string Generate(string system, string user)
        {
            string subject = Between(system, StringTable.obz(), StringTable.CachedText128());
            string topic = Between(system, StringTable.oca(), StringTable.CachedText128());
            int earlier = 0;
            int listAt = user.LastIndexOf(StringTable.ocs());
            if (listAt >= 0)
            {
                earlier = FindList(user.Substring(listAt), array => array.All(item => item.Type == JTokenType.String)).Count;
            }
            string several = Lead(StringTable.oct()), single = Lead(StringTable.ocu());
            string form = new[] { several, single, Lead(StringTable.ocv()) }.FirstOrDefault(user.StartsWith) ?? "";
            Match asked = Regex.Match(user.Substring(form.Length), @"^\s*(\d+)");
            int count = asked.Success ? int.Parse(asked.Groups[1].Value) : 1;
            var items = new List<Dictionary<string, object>>();
            for (int n = earlier + 1; n <= earlier + count; n++)
            {
                var item = new Dictionary<string, object>();
                item[StringTable.AIQuestionKey()] = "Question " + n + " on " + topic + " (" + subject + ")";
                List<string> options = Enumerable.Range(1, 4).Select(i => topic + ": statement " + n + "." + i).ToList();
                int correct = n % 4;
                string key = options[correct];
                if (form == several)
                {
                    item[StringTable.AIOptionsKey()] = options;
                    item[StringTable.AIAnswerKey()] = (correct + 1).ToString();
                }
                else if (form == single)
                {
                    // As the single-answer sample: no options; the program makes the answer the
                    // first option and marks it.
                    item[StringTable.AIAnswerKey()] = key;
                }
                else
                {
                    item[StringTable.AIAnswerKey()] = topic + ": answer " + n;
                }
                item[StringTable.AIExplanationKey()] = "The stand-in takes " + key + " as the key for " + topic + ".";
                item[StringTable.AILevelKey()] = 1 + n % 3;
                items.Add(item);
            }
            return JsonConvert.SerializeObject(items);
        }

        /// <summary>
        /// For each question, the option sharing the most words with the question (the first on a
        /// tie), or for an open question its own words restated.
        /// </summary>
        static string Solve(string user)
        {
            JArray questions = FindList(user, array => array.All(item => item is JObject o && o[StringTable.AIQuestionKey()] != null));
            var answers = new List<Dictionary<string, object>>();
            foreach (JObject question in questions)
            {
                string text = question[StringTable.AIQuestionKey()].ToString();
                var answer = new Dictionary<string, object>();
                if (question[StringTable.AIOptionsKey()] is JArray options && options.Count > 0)
                {
                    int best = Best(text, options.Select(o => o.ToString()).ToList());
                    answer[StringTable.AIAnswerKey()] = (best + 1).ToString();
                    answer[StringTable.AIExplanationKey()] = "Option " + (best + 1) + " shares the most words with the question.";
                }
                else
                {
                    answer[StringTable.AIExplanationKey()] = "The stand-in restates the question: " + text;
                }
                answers.Add(answer);
            }
            return JsonConvert.SerializeObject(answers);
        }

        /// <summary>
        /// For each listed question, the topics of the system prompt's list that it names (else the
        /// first topic), and a level from its length.
        /// </summary>
        static string Tag(string system, string user)
        {
            List<string> topics = FindList(system, array => array.All(item => item.Type == JTokenType.String)).Select(t => t.ToString()).ToList();
            // The questions, each begun with the tagger's prefix (the schema example holds a list of
            // strings too).
            JArray questions = FindList(user, array => array.Count > 0 && array.All(item => item.Type == JTokenType.String && item.ToString().StartsWith(StringTable.odt())));
            var tags = new List<Dictionary<string, object>>();
            foreach (JToken question in questions)
            {
                string text = question.ToString();
                List<string> named = topics.Where(t => text.IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                if (named.Count == 0 && topics.Count > 0)
                {
                    named.Add(topics[0]);
                }
                tags.Add(new Dictionary<string, object>
                {
                    { StringTable.AITopicsKey(), named },
                    { StringTable.AILevelKey(), Math.Min(3, 1 + Words(text).Count / 10) },
                });
            }
            return JsonConvert.SerializeObject(tags);
        }

        /// <summary>
        /// For each listed question, the letter of the option its explanation supports most, and
        /// whether that is the keyed option.
        /// </summary>
        static string Review(string user)
        {
            JArray questions = FindList(user, array => array.Count > 0 && array.All(item => item is JObject o && o[StringTable.mne()] != null));
            var reviews = new List<Dictionary<string, object>>();
            foreach (JObject question in questions)
            {
                List<string> options = (question[StringTable.mnf()] as JArray ?? new JArray()).Select(o => o.ToString()).ToList();
                int keyed = options.IndexOf(Convert.ToString(question[StringTable.nbk()]));
                int best = Best(Convert.ToString(question[StringTable.mng()]), options);
                reviews.Add(new Dictionary<string, object>
                {
                    { StringTable.nzz(), ((char)('A' + best)).ToString() },
                    { StringTable.oab(), best == keyed },
                    { StringTable.oac(), best == keyed ? "The explanation supports the key." : "The explanation supports another option." },
                });
            }
            return JsonConvert.SerializeObject(reviews);
        }

        /// <summary>
        /// One answer template for each non-empty line of the lecture material.
        /// </summary>
        static string LectureTests(string system)
        {
            string material = Between(system, StringTable.nzu(), StringTable.nzv());
            List<string> lines = material.Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0).Take(20).ToList();
            return JsonConvert.SerializeObject(lines);
        }

        static string Chat(List<Dictionary<string, string>> messages)
        {
            Dictionary<string, string> last = messages.LastOrDefault(m => m.ContainsKey(StringTable.CachedText289()) && m[StringTable.CachedText289()] == StringTable.CachedText302());
            if (last == null || messages.Count < 2)
            {
                return "The stand-in tutor got no question.";
            }
            return "The stand-in tutor read \"" + Content(last) + "\" (" + (messages.Count - 1) + " message(s) in this chat).";
        }

        static string Content(Dictionary<string, string> message)
        {
            string text;
            return message.TryGetValue(StringTable.CachedText290(), out text) && text != null ? text : "";
        }

        /// <summary>
        /// The text of a prompt template before its first slot, which the filled prompt starts with.
        /// </summary>
        static string Lead(string template)
        {
            int slot = template.IndexOf('{');
            return slot < 0 ? template : template.Substring(0, slot);
        }

        static string Between(string text, string start, string end)
        {
            int from = text.IndexOf(start, StringComparison.Ordinal);
            if (from < 0)
            {
                return "";
            }
            from += start.Length;
            int to = text.IndexOf(end, from, StringComparison.Ordinal);
            return (to < 0 ? text.Substring(from) : text.Substring(from, to - from)).Trim();
        }

        /// <summary>
        /// The first JSON list in the text that the test accepts, or an empty list.
        /// </summary>
        static JArray FindList(string text, Func<JArray, bool> accept)
        {
            for (int at = text.IndexOf('['); at >= 0; at = text.IndexOf('[', at + 1))
            {
                try
                {
                    JArray array = JArray.Load(new JsonTextReader(new StringReader(text.Substring(at))));
                    if (accept(array))
                    {
                        return array;
                    }
                }
                catch (JsonException)
                {
                }
            }
            return new JArray();
        }

        static int Best(string text, List<string> options)
        {
            HashSet<string> words = Words(text);
            int best = 0;
            for (int i = 1; i < options.Count; i++)
            {
                if (Words(options[i]).Count(words.Contains) > Words(options[best]).Count(words.Contains))
                {
                    best = i;
                }
            }
            return best;
        }

        static HashSet<string> Words(string text)
        {
            return new HashSet<string>(Regex.Matches(text ?? "", @"\w+").Cast<Match>().Select(m => m.Value.ToLowerInvariant()));
        }

        /// <summary>
        /// The answer under the caller's path (parts split at dots, a number indexing a list), in an
        /// object whose message entry is the answer text.
        /// </summary>
        static object Nest(string path, string answer)
        {
            object value = new Dictionary<string, object> { { StringTable.CachedText290(), answer } };
            string[] parts = path.Split('.');
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                int index;
                if (int.TryParse(parts[i], out index))
                {
                    var list = new List<object>();
                    for (int k = 0; k < index; k++)
                    {
                        list.Add(null);
                    }
                    list.Add(value);
                    value = list;
                }
                else
                {
                    value = new Dictionary<string, object> { { parts[i], value } };
                }
            }
            return value;
        }
    }
}
