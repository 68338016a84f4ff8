using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Content
{
    static class TextParser
    {
        static readonly HashSet<string> StopWords = new HashSet<string>(new[]
        {
            "a", "about", "after", "all", "also", "an", "and", "any", "are", "as", "at", "be", "because",
            "been", "but", "by", "can", "could", "did", "do", "does", "each", "for", "from", "had", "has",
            "have", "he", "her", "his", "how", "i", "if", "in", "into", "is", "it", "its", "may", "more",
            "most", "no", "not", "of", "on", "only", "or", "other", "our", "over", "she", "should", "so", "some", "such",
            "than", "that", "the", "their", "them", "then", "there", "these", "they", "this", "those", "to",
            "was", "we", "were", "what", "when", "where", "which", "while", "who", "will", "with", "would",
            "you", "your"
        });

        /// <summary>
        /// RAKE keyword extraction: the text is cut into candidate phrases at punctuation and stop
        /// words, phrases longer than maxWords words are dropped, each word scores its degree over
        /// its frequency and a phrase scores the sum of its words. The phrases come back best
        /// first.
        /// </summary>
        public static List<KeyValuePair<string, double>> RakeScore(string text, int maxWords)
        {
            var phrases = new List<List<string>>();
            foreach (string sentence in Regex.Split(text.ToLower(), @"[^\w\s']|\r|\n"))
            {
                var phrase = new List<string>();
                foreach (string word in Regex.Split(sentence, @"\s+"))
                {
                    string w = word.Trim('\'');
                    if (w.Length == 0)
                    {
                        continue;
                    }
                    if (StopWords.Contains(w) || w.All(char.IsDigit))
                    {
                        AddPhrase(phrases, phrase, maxWords);
                        phrase = new List<string>();
                    }
                    else
                    {
                        phrase.Add(w);
                    }
                }
                AddPhrase(phrases, phrase, maxWords);
            }

            var frequency = new Dictionary<string, int>();
            var degree = new Dictionary<string, int>();
            foreach (List<string> phrase in phrases)
            {
                foreach (string word in phrase)
                {
                    frequency[word] = (frequency.TryGetValue(word, out int f) ? f : 0) + 1;
                    degree[word] = (degree.TryGetValue(word, out int d) ? d : 0) + phrase.Count;
                }
            }

            var scores = new Dictionary<string, double>();
            foreach (List<string> phrase in phrases)
            {
                scores[string.Join(" ", phrase)] = phrase.Sum(word => (double)degree[word] / frequency[word]);
            }
            return scores.OrderByDescending(score => score.Value).ToList();
        }

        static void AddPhrase(List<List<string>> phrases, List<string> phrase, int maxWords)
        {
            if (phrase.Count > 0 && phrase.Count <= maxWords)
            {
                phrases.Add(phrase);
            }
        }
    }
}
