using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dialogs
{
    /// <summary>
    /// Word-level likeness of two texts: a text is split into lowercase words (runs of Latin
    /// letters or digits, and each Chinese character on its own), and two word lists are compared
    /// by the share of distinct words they have in common.
    /// </summary>
    static class SimilarityMeasure
    {
        private static readonly Regex wordPattern = new Regex(@"[\p{IsCJKUnifiedIdeographs}]|[\p{L}\p{Nd}-[\p{IsCJKUnifiedIdeographs}]]+");

        public static List<string> SplitWords(string text)
        {
            List<string> words = new List<string>();
            foreach (Match match in wordPattern.Matches(text ?? string.Empty))
            {
                words.Add(match.Value.ToLowerInvariant());
            }
            return words;
        }

        /// <summary>
        /// Distinct shared words over distinct words of both lists (0 to 1); two empty lists give 0.
        /// </summary>
        public static double Similarity(List<string> first, List<string> second)
        {
            HashSet<string> a = new HashSet<string>(first);
            HashSet<string> b = new HashSet<string>(second);
            int union = a.Union(b).Count();
            if (union == 0)
            {
                return 0;
            }
            return (double)a.Intersect(b).Count() / union;
        }
    }
}
