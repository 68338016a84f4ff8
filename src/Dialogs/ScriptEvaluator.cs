/*
 * Evaluates expressions in a Jint JavaScript engine that is loaded once with a setup script. Input
 * is either script text between markers or a math expression that MathConverter and Expression
 * turn into script. The engine runs it, the result is read back by name, and a text replacement is
 * applied. ReplaceExpressions applies the math path to each placeholder the pattern finds in a
 * longer text, and GetShared builds one shared instance from the setup file on first use.
 */
using System.Text.RegularExpressions;

using Jint;
using System.Web;
using Lib;

using Editor;
using Expressions;
using Localization;

namespace Dialogs {
    internal class ScriptEvaluator {
        private static ScriptEvaluator shared;

        /// <summary>
        /// The engine is kept for the instance's lifetime, so globals set by the setup script or by
        /// earlier evaluations stay visible.
        /// </summary>
        private Engine engine;

        public Regex placeholderPattern;

        public ScriptEvaluator(string script) {
            engine = new Engine ();
            engine.Execute ( script );

            // Singleline lets a placeholder span line breaks.
            placeholderPattern = new Regex (StringTable.mvx(), RegexOptions.Singleline );
        }

        public string Evaluate(string input) {
            // The input is escaped for a JavaScript string literal, so quotes and backslashes in
            // it cannot end the literal between the prefix and suffix.
            string encoded = HttpUtility.JavaScriptStringEncode ( input );
            string code = StringTable.mvy()+encoded+StringTable.mvz();
            return engine.Execute ( code ).GetValue ( StringTable.mwa() ).ToString ();
        }

        public string ResolveExpression(string input) {
            string result;
            try {
                // Two characters are stripped from each end when both ends match, and Length > 4
                // keeps at least one character between them. The single-marker check below then
                // chooses between raw script and a math expression.
                if ( input.StartsWith ( StringTable.mwb() ) && input.EndsWith ( StringTable.mwb() ) && input.Length > 4 ) {
                    input = input.Substring ( 2, input.Length - 4 );
                }
                if (input.StartsWith(StringTable.mwc()) && input.EndsWith(StringTable.mwc()) && input.Length > 2) {
                    input = input.Substring ( 1, input.Length - 2 );
                    input = input.Replace ( StringTable.CachedText71(), StringTable.mwd() );
                    result = Evaluate ( input ).Replace ( StringTable.CachedText242(), StringTable.CachedText231() );
                } else {
                    var expression = new Expression(MathConverter.Convert(input));
                    string plain = MathConverter.ToScript(expression.ToPlainText());
                    result = Evaluate ( plain ).Replace(StringTable.CachedText242(), StringTable.CachedText231());
                }
            } catch {
                // On any failure the input is returned as it stood at that point, which may
                // already have its markers stripped.
                result = input;
            }
            return result;
        }

        public string ReplaceExpressions(string text ) {
            try {
                // Each placeholder's first group is evaluated. If any one throws, the whole text
                // comes back unchanged rather than partly replaced.
                return placeholderPattern.Replace ( text, EvaluateMatch );

            } catch {
                return text;
            }
        }

        public static ScriptEvaluator GetShared() {
            if (shared == null) {
                shared = new ScriptEvaluator ( AppEnvironment.ReadSetupFile () );
            }
            return shared;
        }

        private string EvaluateMatch(Match match) {

            var expression = new Expression(MathConverter.Convert(match.Groups[1].Value));
            string plain = MathConverter.ToScript(expression.ToPlainText());
            return Evaluate ( plain ).Replace ( StringTable.CachedText242(), StringTable.CachedText231());
        }

    }
}
