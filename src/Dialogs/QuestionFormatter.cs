/*
 * Turns quiz questions into HTML fragments for lists and previews, using tag strings from
 * StringTable. FormatQuestion and FormatQuestionHtml both pass the question text, each option and
 * the explanation through FormatText. FormatText hides script placeholders, applies spacing and
 * cleanup, converts style markup and notation to HTML, then puts back the evaluated placeholders.
 * FormatAllQuestions joins the questions as list items, and the Wrap helpers surround text with a
 * fixed open and close tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ContentEditor;
using Editor;
using Localization;

namespace Dialogs
{
    internal class QuestionFormatter
    {
        /// <summary>
        /// Built once when the type initializes and shared by every ApplySpacing call.
        /// </summary>
        private static Regex spacingPattern = new Regex(StringTable.SpacingPattern());

        private static string ApplySpacing(string text)
        {
            // Each match is kept and a StringTable string is appended after it, so no matched text
            // is removed.
            return spacingPattern.Replace(text, match => match.Value + StringTable.CachedText71());
        }

        public static string FormatAllQuestions(QuestionSet questionSet, bool includeAnswer, bool includeExplanation, bool includeTopic, bool includeLevel)
        {
            string accumulated = StringTable.CachedText54();
            // The text is built up in the order ForEachQuestion invokes the callback.
            questionSet.ForEachQuestion(question =>
            {
                accumulated += FormatQuestion(question, includeAnswer, includeExplanation, includeTopic, includeLevel);
            });
            return WrapInlineSpan(StringTable.QuestionListOpenTag() + accumulated + StringTable.ListCloseTag());
        }

        public static string FormatQuestion(QuizQuestion question, bool includeAnswer, bool includeExplanation, bool includeTopic, bool includeLevel)
        {
            question.GetNumber();
            string html = FormatText(question.ResolveLink(question.RenderPlainText(StringTable.PlainTextFormat()), StringTable.RelativeLinkPrefix()), null, true);

            // With options, the answer is shown as letters; without options, a free-text answer is
            // printed only when IsAnswerValid returns true.
            if (question.Options.Count > 0)
            {
                string options = StringTable.CachedText54();
                foreach (string option in question.Options)
                {
                    options = options + StringTable.ListItemOpenTag()
                        + WrapInlineSpan(FormatText(question.ResolveLink(option, StringTable.RelativeLinkPrefix()), null, true))
                        + StringTable.ListItemCloseTag();
                }
                html = html + StringTable.OptionListOpenTag() + options + StringTable.ListCloseTag();

                if (includeAnswer)
                {
                    int[] answers = question.GetAnswerNumbers();
                    if (answers == null || answers.Length == 0)
                    {
                        // A null or empty answer list still prints the answer prefix, with nothing
                        // after it.
                        html += WrapInlineSpan(StringTable.AnswerPrefix());
                    }
                    else
                    {
                        // Answer numbers are 1-based and become letters by adding 64, so answers
                        // {1, 3} give 65 and 67, which are A and C, joined with the CachedText367
                        // separator.
                        html += WrapInlineSpan(StringTable.AnswerPrefix()
                            + string.Join(StringTable.CachedText367(), answers.Select(number => char.ConvertFromUtf32(number + 64))));
                    }
                }
            }
            else if (includeAnswer)
            {
                question.GetAnswerNumbers();
                if (question.IsAnswerValid())
                {
                    html += WrapInlineSpan(StringTable.AnswerPrefix() + question.Answer);
                }
            }

            if (includeExplanation && question.HasExplanation())
            {
                html += WrapBlock(StringTable.ExplanationHeading());
                html += FormatText(question.ResolveLink(question.Explanation, StringTable.RelativeLinkPrefix()), null, true);
            }

            if (includeTopic && question.HasTopic())
            {
                html += WrapInlineSpan(StringTable.TopicPrefix() + question.Topic);
            }

            if (includeLevel && question.HasLevel())
            {
                html += WrapInlineSpan(StringTable.LevelPrefix() + question.Level.ToString());
            }

            // Each question becomes exactly one list item, whichever parts are included.
            return StringTable.ListItemOpenTag() + html + StringTable.ListItemCloseTag();
        }

        public static string FormatText(string text, Func<string, string> transform = null, bool allowHtml = true)
        {
            Dictionary<string, string> placeholders = new Dictionary<string, string>();
            ScriptEvaluator evaluator = ScriptEvaluator.GetShared();

            // Placeholders are swapped for numbered keys before any other rewriting, so spacing,
            // cleanup and markup conversion cannot alter the expressions. The first match gets key
            // 1, the second key 2, and so on.
            string result = evaluator.placeholderPattern.Replace(text, match =>
            {
                string key = string.Format(StringTable.PlaceholderFormat(), placeholders.Count + 1);
                placeholders[key] = match.Value;
                return key;
            });
            result = ApplySpacing(result);

            if (transform != null)
            {
                result = transform(result);
            }

            result = Regex.Replace(result, StringTable.CleanupPattern(), StringTable.CleanupReplacement());
            // An empty result after cleanup is returned at once, skipping space handling, markup
            // conversion and placeholder restoration.
            if (result.Length == 0)
            {
                return result;
            }

            Regex spacePattern = new Regex(StringTable.SpacePattern());
            result = spacePattern.Replace(result, StringTable.CachedText71());
            // Style markup is expanded before the notation conversion, and allowHtml is passed on
            // to that conversion.
            result = StyledText.ExpandMarkup(result);
            result = NotationToHTMLClass.ConvertToHTML(result, allowHtml);

            if (placeholders.Count > 0)
            {
                result = evaluator.placeholderPattern.Replace(result, match =>
                {
                    // Only keys recorded in this call are evaluated; any other text that matches
                    // the pattern is left unchanged.
                    if (!placeholders.ContainsKey(match.Value))
                    {
                        return match.Value;
                    }
                    return evaluator.ResolveExpression(placeholders[match.Value]);
                });
            }

            return result;
        }

        /// <summary>
        /// Builds a fuller preview than FormatQuestion: a heading for each part, options lettered
        /// from A with a marker on the correct ones, and the explanation always included. The
        /// transform runs on each part after spacing and before cleanup.
        /// </summary>
        public static string FormatQuestionHtml(QuizQuestion question, Func<string, string> transform = null, bool wrap = true, string linkPrefix = "http://")
        {
            string html = WrapBlock(StringTable.QuestionHeading());
            // If ResolveLink returns null, the ?? operator falls back to CachedText54 so that
            // FormatText still receives a string.
            html += FormatText(question.ResolveLink(question.RenderPlainText(StringTable.CachedText148()), linkPrefix) ?? StringTable.CachedText54(), transform, true);

            if (question.Options.Count > 0)
            {
                html += WrapBlock(StringTable.OptionsHeading());
                int index = 0;
                string options = StringTable.CachedText54();
                int[] answers = question.GetAnswerNumbers();
                foreach (string option in question.Options)
                {
                    index++;
                    string item = StringTable.OptionLabelOpen() + char.ConvertFromUtf32(index + 64) + StringTable.OptionLabelClose();
                    // The index counts from 1 to match the 1-based answer numbers, so the second
                    // option is labelled B and gets the marker when answers contains 2.
                    string marker = answers != null && answers.Contains(index) ? StringTable.CorrectMarker() : StringTable.CachedText54();
                    item = item + StringTable.OptionMarkerOpen() + marker + StringTable.CachedText261();
                    item += FormatText(question.ResolveLink(option, StringTable.RelativeLinkPrefix()), transform, true);
                    options = options + WrapInlineSpan(item) + StringTable.OptionSeparator();
                }
                html = html + StringTable.OptionTableOpen() + options + StringTable.OptionTableClose();
            }

            html += WrapBlock(StringTable.ExplanationHeading());
            string explanation = question.Explanation;
            html += FormatText(question.ResolveLink(explanation, StringTable.RelativeLinkPrefix()), transform, true);

            if (wrap)
            {
                // When wrap is true, the whole fragment goes inside the class wrapper, with
                // CachedText54 as the class text.
                html = WrapWithClass(html, StringTable.CachedText54());
            }

            return html;
        }

        public static string WrapBlock(string text)
        {
            return StringTable.BlockOpenTag() + text + StringTable.BlockCloseTag();
        }

        public static string WrapInlineSpan(string text)
        {
            return StringTable.SpanOpenTag() + text + StringTable.SpanCloseTag();
        }

        public static string GetBlankLine()
        {
            return StringTable.BlankLine();
        }

        public static string WrapWithClass(string text, string cssClass = "")
        {
            return StringTable.ClassWrapperStart() + cssClass + StringTable.ClassWrapperMiddle() + text + StringTable.ClassWrapperEnd();
        }

        public static string WrapHeading(string text)
        {
            return StringTable.HeadingOpenTag() + text + StringTable.HeadingCloseTag();
        }

        public static string WrapSubheading(string text)
        {
            return StringTable.SubheadingOpenTag() + text + StringTable.HeadingCloseTag();
        }

        /// <summary>
        /// The size is passed as format argument 0 and the text as argument 1 of the PaddedFormat
        /// string.
        /// </summary>
        public static string FormatPadded(string text, int size = 24)
        {
            return string.Format(StringTable.PaddedFormat(), size, text);
        }

        /// <summary>
        /// Applies the transform separately to the question, each option and the explanation, and
        /// emits only the parts whose text changed, each under a heading. The changed text is added
        /// raw, without FormatText. A changed third option is headed with OptionHeadingPrefix plus
        /// C, and the result is empty when nothing changes.
        /// </summary>
        public static string GetChangedTexts(QuizQuestion question, Func<string, string> transform)
        {
            StringBuilder builder = new StringBuilder();

            string changed = transform(question.Question);
            if (!changed.Equals(question.Question))
            {
                builder.Append(WrapBlock(StringTable.QuestionHeading()));
                builder.Append(changed);
            }

            int index = 0;
            foreach (string option in question.Options)
            {
                index++;
                changed = transform(option);
                if (!changed.Equals(option))
                {
                    builder.Append(WrapBlock(StringTable.OptionHeadingPrefix() + char.ConvertFromUtf32(index + 64)));
                    builder.Append(changed);
                }
            }

            changed = transform(question.Explanation);
            if (!changed.Equals(question.Explanation))
            {
                builder.Append(WrapBlock(StringTable.ExplanationHeading()));
                builder.Append(changed);
            }

            return builder.ToString();
        }

        public static string WrapEmphasis(string text)
        {
            return StringTable.EmphasisOpenTag() + text + StringTable.EmphasisCloseTag();
        }

        public static string WrapUnderline(string text)
        {
            return StringTable.UnderlineOpenTag() + text + StringTable.DecorationCloseTag();
        }

        public static string WrapStrikethrough(string text)
        {
            return StringTable.StrikethroughOpenTag() + text + StringTable.DecorationCloseTag();
        }

        /// <summary>
        /// The separator goes only between items, and the result is bracketed and wrapped in a
        /// span, so an empty list yields just the brackets inside the span.
        /// </summary>
        public static string FormatListItems(List<string> items)
        {
            return WrapInlineSpan(StringTable.ListItemsOpen() + string.Join(StringTable.ListItemsSeparator(), items) + StringTable.ListItemsClose());
        }
    }
}
