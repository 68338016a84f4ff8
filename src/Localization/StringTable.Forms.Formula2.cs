namespace Localization
{
	// Accessors of the formula placeholders whose value the program's own code needs in a form that
	// a name can't have. Each holds the plainest value of that form which lets all its callers work.
	internal partial class StringTable
	{
		// The closing bracket that ends a power, an index or an argument list in the plain form that
		// the formula script runs (IExpression and Operation bounds, Operation.FormatSymbolic,
		// FunctionCall, SqrtFunction; MathTextConverter and DocumentExporter close their markers
		// with it): one character.
		public static string CachedText323() { return ")"; }

		// The power of the plain form that the formula script runs (IExpression.FormatWithDepth,
		// Operation.FormatWithDepth and FormatSymbolic), closed by CachedText323: the script's power
		// operator and an opening bracket.
		public static string SuperscriptOpen() { return "**("; }
	}
}
