/*
 * Holds the built-in word list, loaded by splitting a resource string on spaces, alongside
 * user-added words and the union of both. AddWords and RemoveWords update the custom set and the
 * union together and leave the built-in set unchanged. GetInstance hands out one shared instance.
 */
using ContentEditor.Properties;
using System;
using System.Collections.Generic;

namespace Dialogs
{
    class WordDictionary
    {
        public TermHighlighter GetAllWords()
        {
            return dicFull;
        }
        public TermHighlighter GetBaseWords()
        {
            return dicShort;
        }
        public HashSet<string> GetCombinedWords()
        {
            return hashSet;
        }
        public HashSet<string> GetBuiltInWords()
        {
            return hashSetDefaults;
        }

        public HashSet<string> GetCustomWords()
        {
            return hashSetUserSettings;
        }
        public WordDictionary()
        {
            var words = Resources.words;
            var tempArray = words.Split(' ');
            hashSetDefaults = new HashSet<string>(tempArray);
            hashSetUserSettings = new HashSet<string>();

            hashSet = new HashSet<string>();
            hashSet.UnionWith(hashSetDefaults);

            // The two cached highlighters receive the built-in set and the union set at
            // construction, while the Create methods build new highlighters over the sets as they
            // are at call time.
            dicShort = new TermHighlighter(hashSetDefaults);
            dicFull = new TermHighlighter(hashSet);
        }

        public void AddWords(string[] temp_array)
        {

            hashSetUserSettings.UnionWith(temp_array);
            hashSet.UnionWith(temp_array);

        }
        public void AddWords(List<string> temp_array)
        {

            hashSetUserSettings.UnionWith(temp_array);
            hashSet.UnionWith(temp_array);

        }
        /// <summary>
        /// A removed word also leaves the union when it is a built-in word, so the union can then
        /// lack it while the built-in set still holds it.
        /// </summary>
        public void RemoveWords(string[] temp_array)
        {
            foreach (var item in temp_array)
            {
                hashSetUserSettings.Remove(item);
                hashSet.Remove(item);
            }

        }

        public bool HasCustomWords()
        {
            return hashSetUserSettings.Count > 0;
        }

        public TermHighlighter CreateBaseWordSet()
        {
            return new TermHighlighter(hashSetDefaults);
        }

        public TermHighlighter CreateCustomWordSet()
        {
            return new TermHighlighter(hashSetUserSettings);
        }

        public TermHighlighter CreateCombinedWordSet()
        {
            return new TermHighlighter(hashSet);
        }

        /// <summary>
        /// The instance is created on the first call and the same one is returned on every later
        /// call.
        /// </summary>
        public static WordDictionary GetInstance()
        {
            if (singletonInstance == null)
            {
                singletonInstance = new WordDictionary();
            }
            return singletonInstance;
        }

        private static WordDictionary singletonInstance;

        private TermHighlighter dicFull;
        private TermHighlighter dicShort;

        private HashSet<string> hashSet;
        private HashSet<string> hashSetDefaults;
        private HashSet<string> hashSetUserSettings;



    }
}
