/*
 * Static helpers for normalizing text, making random strings, copying directories with a filter,
 * inlining referenced files as base64, formatting numbers and building question sets. Question
 * sets are built in four steps. GroupConsecutive cuts the questions into runs of equal order
 * value. FlattenShuffled reorders those runs and flattens them. SampleGroups draws fixed-length
 * sets from the flat pool, and MergeSubjectGroups does this per topic and joins the topics'
 * samples set by set.
 */
using System;
using System.Linq;
using Content;
using Localization;
#pragma warning disable CS0219
namespace Dialogs {
    static class QuizHelpers {
        static QuizHelpers() {
            random = new Random();
            random = new Random(); }
        public static string NormalizeText(string str) {
            str = str.Trim().ToLower();
            str = str.Replace(StringTable.CachedText71(), StringTable.CachedText348());
            return str;
        }
        /// <summary>
        /// The regex is built on every call and applied after trimming and uppercasing, so it only
        /// ever sees uppercase text.
        /// </summary>
        public static string CollapseUpperText(string str) {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(StringTable.CachedText83());
            string result = str.Trim().ToUpper();
            result = regex.Replace(result, StringTable.CachedText71());
            return result; }
        /// <summary>
        /// Each character is drawn on its own from the shared Random; Next excludes its upper
        /// bound, so every index stays inside the character array. A length of 0 or less returns an
        /// empty string.
        /// </summary>
        public static string RandomString(int length) {
            string valid = StringTable.CachedText105();
            System.Text.StringBuilder res = new System.Text.StringBuilder();

            char[] validArray = valid.ToCharArray();
            int validLen = validArray.Length;

            for (int i = 0; i < length; i++) {
                int idx = random.Next(0, validLen);
                res.Append(validArray[idx]);
            }

            return res.ToString(); }

        /// <summary>
        /// Both roots are made to end with a separator before names are appended. The destination
        /// root must already exist, because FileInfo.CopyTo does not create folders; subfolders are
        /// created here before each recursive call. Extensions keep their dot, for example ".png",
        /// and are matched with case. A file must pass filter when filter is given, and is then
        /// dropped if ignore lists it. Existing files are overwritten.
        /// </summary>
        public static void CopyDirectoryFiltered(string from, string to, string[] filter = null, string[] ignore = null) {
            string[] dsPath = new string[] { StringTable.CachedText93(), StringTable.CachedText92() };
            string froml = from.Substring(from.Length - 1);
            string tol = to.Substring(to.Length - 1);
            if (!dsPath.Contains(froml)) from += StringTable.CachedText93();
            if (!dsPath.Contains(tol)) to += StringTable.CachedText93();

            string[] files = System.IO.Directory.GetFiles(from);
            string[] childDir = System.IO.Directory.GetDirectories(from);

            foreach (string file in files) {
                string ext = System.IO.Path.GetExtension(file);
                if (filter != null && !filter.Contains(ext)) continue;
                if (ignore != null && ignore.Contains(ext)) continue;

                System.IO.FileInfo fi = new System.IO.FileInfo(file);
                fi.CopyTo(to + System.IO.Path.GetFileName(file), true); // replace mode
            }


            foreach (string dir in childDir) {
                string buff = System.IO.Path.GetFileName(dir);
                string dest = to + buff;

                System.IO.Directory.CreateDirectory(dest);
                CopyDirectoryFiltered((dir + StringTable.CachedText93()), dest + StringTable.CachedText93(), filter, ignore); } }

        /// <summary>
        /// Only the file name of each match is kept and looked up in folder, so "img/a.png" reads
        /// folder/a.png. The match is replaced by a StringTable prefix, the extension without its
        /// dot ("png"), a second StringTable string and the base64 of the bytes. If reading fails
        /// for any reason, the match is left unchanged.
        /// </summary>
        public static string EmbedFileReferences(string content, string folder) {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(StringTable.mhc());
            content = regex.Replace(content, delegate(System.Text.RegularExpressions.Match match) {
                string url = match.Value;
                string path = System.IO.Path.Combine(folder, System.IO.Path.GetFileName(url));
                string base64;
                try {
                    base64 = Convert.ToBase64String(System.IO.File.ReadAllBytes(path));
                } catch (Exception) {
                    return url; }
                return StringTable.CachedText135() + GetExtensionWithoutDot(path) + StringTable.ofc() + base64; });
            return content;
        }

        private static string GetExtensionWithoutDot(string file) { return System.IO.Path.GetExtension(file).TrimStart('.'); }

        private static System.Random random;

        

        /// <summary>
        /// When the filter is non-empty, a question is skipped unless HasAnyTopic accepts it. A new
        /// run starts whenever a kept question's GetOrder differs from the one before it, so orders
        /// 1, 1, 2, 1 give [q1, q2], [q3], [q4]. idx counts the kept questions, which stops the
        /// first one from flushing the empty starting list.
        /// </summary>
        public static System.Collections.Generic.List<System.Collections.Generic.List<QuizQuestion>> GroupConsecutive(System.Collections.Generic.List<QuizQuestion> all, System.Collections.Generic.List<string> filter = null) {
            System.Collections.Generic.List<System.Collections.Generic.List<QuizQuestion>> templates = new System.Collections.Generic.List<System.Collections.Generic.List<QuizQuestion>>();
            System.Collections.Generic.List<QuizQuestion> outs = new System.Collections.Generic.List<QuizQuestion>();
            int lid = -1;
            int idx = 0;
            foreach (QuizQuestion tq in all) {
                if (filter != null && filter.Count > 0)
                    if (!tq.HasAnyTopic(filter)) continue;
                int cv = tq.GetOrder();
                if (cv != lid && idx > 0) {
                    templates.Add(outs);
                    outs = new System.Collections.Generic.List<QuizQuestion>(); }
                lid = cv;
                outs.Add(tq);
                idx++; }
            if (outs.Count > 0)
                templates.Add(outs);
            return templates;
        }

        public static System.Collections.Generic.List<QuizQuestion> FlattenShuffled(System.Collections.Generic.List<System.Collections.Generic.List<QuizQuestion>> templateGroup) {
            // ShuffleClass.ShuffleByFY receives only the list of runs, and each run is then
            // appended as one block, so its questions stay together.
            templateGroup = ShuffleClass.ShuffleByFY(templateGroup, 0).ToList();
            System.Collections.Generic.List<QuizQuestion> result = new System.Collections.Generic.List<QuizQuestion>();
            foreach (System.Collections.Generic.List<QuizQuestion> group in templateGroup) {
                result.AddRange(group); }
            return result; }

        /// <summary>
        /// A single index walks the flat pool in a cycle across all sets, so each set continues
        /// where the last one stopped, and questions repeat once the pool runs out. A
        /// secondary-markup question is skipped only when it would start a set. With pool a, b
        /// (secondary), c, a length of 2 and two sets, the result is [a, b] then [c, a]. An empty
        /// pool returns no sets.
        /// </summary>
        public static System.Collections.Generic.List<System.Collections.Generic.List<QuizQuestion>> SampleGroups(System.Collections.Generic.List<System.Collections.Generic.List<QuizQuestion>> templateGroup, int length, int setCnt) {
            var all = QuizHelpers.FlattenShuffled(templateGroup);
            int all_cnt = all.Count;
            var sel = new System.Collections.Generic.List<System.Collections.Generic.List<QuizQuestion>>();
            if (all_cnt == 0) {
                return sel; }
            int idx = 0;
            // The limit ends the walk when the sets cannot be filled, for example when every
            // question is secondary markup: 10 questions and 3 sets of 5 allow max(60, 60) = 60
            // steps before the exception.
            int loop_limit = Math.Max((all_cnt * setCnt) * 2, setCnt * length * 4); // set loop limit to ensure that get a set easier
            for (var i = 0; i < setCnt; i++) {
                var _sel = new System.Collections.Generic.List<QuizQuestion>();
                while (_sel.Count < length) { // if still not reached the end of set
                    if (idx > loop_limit) {
                        throw new Exception(string.Format(StringTable.mhd(), all[0].GetDocument().Workspace.GetName(), all.Count, idx));
                    }
                    var item = all[idx % all_cnt];
                    if (_sel.Count == 0) {
                        if (item.IsSecondaryMarkup()) { // the first question cannot has related question
                            idx++;
                            continue; } }
                    _sel.Add(item);
                    idx++; }
                sel.Add(_sel); }
            return sel; }

        /// <summary>
        /// Topics are taken in allTopic order, and only those present in ques with a nonzero count
        /// are sampled; each of these must be a key of templateGroupMap, or the dictionary indexer
        /// throws. Set i then joins every sampled topic's i-th set, so counts of alg 2 and geo 1
        /// give sets of two alg questions followed by one geo question.
        /// </summary>
        public static System.Collections.Generic.List<System.Collections.Generic.List<QuizQuestion>> MergeSubjectGroups(System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Collections.Generic.List<QuizQuestion>>> templateGroupMap, System.Collections.Generic.Dictionary<string, int> ques, System.Collections.Generic.List<string> allTopic, int setCnt) {
            var resMap = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Collections.Generic.List<QuizQuestion>>>();
            foreach (string topic in allTopic) {
                if (ques.ContainsKey(topic)) {
                    int qs = ques[topic];
                    if (qs == 0) continue;
                    resMap[topic] = QuizHelpers.SampleGroups(templateGroupMap[topic], ques[topic], setCnt); } }
            var sel = new System.Collections.Generic.List<System.Collections.Generic.List<QuizQuestion>>();
            for (var i = 0; i < setCnt; i++) {
                var _sel = new System.Collections.Generic.List<QuizQuestion>();
                foreach (string topic in allTopic) {
                    if (resMap.ContainsKey(topic) && i < resMap[topic].Count) {
                        // An empty pool gives an empty list from SampleGroups, so a topic that
                        // was requested but has no questions adds nothing to the set.
                        _sel.AddRange(resMap[topic][i]); } }
                sel.Add(_sel); }
            return sel; }

        

        

        /// <summary>
        /// Zero and negative numbers always come back as digits, before nType is looked at. nType
        /// is uppercased and compared with three StringTable values, and a type that matches none
        /// of them also gives digits. The second branch maps through character codes: 1 plus 64 is
        /// U+0041, "A", and 3 gives "C".
        /// </summary>
        public static string FormatNumber(int num, string nType) {
            if (num <= 0)
                return num.ToString();

            nType = nType.ToUpper();
            if (nType == StringTable.mhe())
                return num.ToString();
            if (nType == StringTable.mhf())
                return char.ConvertFromUtf32(num + 64);
            if (nType == StringTable.mhg())
                return ToRomanNumeral(num);
            return num.ToString(); }
        /// <summary>
        /// Accepts 0 to 3999 and throws outside that range; 0 gives an empty string. Each call
        /// emits the StringTable text for the largest step not above num, from 1000 down to 1, then
        /// recurses on the rest: 1994 emits the texts for 1000, 900, 90 and 4.
        /// </summary>
        public static string ToRomanNumeral(int num) {
            if (num < 0 || num > 3999)
                throw new System.ArgumentOutOfRangeException(StringTable.mhh());
            if (num < 1)
                return string.Empty;
            if (num >= 1000)
                return StringTable.CachedText112() + ToRomanNumeral(num - 1000);
            if (num >= 900)
                return StringTable.CachedText113() + ToRomanNumeral(num - 900);
            if (num >= 500)
                return StringTable.CachedText114() + ToRomanNumeral(num - 500);
            if (num >= 400)
                return StringTable.CachedText115() + ToRomanNumeral(num - 400);
            if (num >= 100)
                return StringTable.CachedText116() + ToRomanNumeral(num - 100);
            if (num >= 90)
                return StringTable.CachedText117() + ToRomanNumeral(num - 90);
            if (num >= 50)
                return StringTable.CachedText118() + ToRomanNumeral(num - 50);
            if (num >= 40)
                return StringTable.CachedText119() + ToRomanNumeral(num - 40);
            if (num >= 10)
                return StringTable.CachedText120() + ToRomanNumeral(num - 10);
            if (num >= 9)
                return StringTable.CachedText121() + ToRomanNumeral(num - 9);
            if (num >= 5)
                return StringTable.CachedText122() + ToRomanNumeral(num - 5);
            if (num >= 4)
                return StringTable.CachedText123() + ToRomanNumeral(num - 4);
            if (num >= 1)
                return StringTable.CachedText124() + ToRomanNumeral(num - 1);
            return StringTable.CachedText54(); }

        
    }
}
