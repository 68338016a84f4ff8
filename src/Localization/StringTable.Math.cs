namespace Localization
{
	// Texts of the expression engine's notation (Dialogs.MathConverter and the term printer).
	// Each returns its own name, so that a hidden string stands as a distinct, stable token.
	internal partial class StringTable
	{
		public static string MathPlusSign() { return nameof(MathPlusSign); }
		public static string MathMultiplySign() { return nameof(MathMultiplySign); }
		public static string MathDivideSign() { return nameof(MathDivideSign); }
		public static string MathOpeningBrackets() { return nameof(MathOpeningBrackets); }
		public static string MathClosingBrackets() { return nameof(MathClosingBrackets); }
		public static string MathFunctionPattern() { return nameof(MathFunctionPattern); }
		public static string MathTextPattern() { return nameof(MathTextPattern); }
		public static string MathAssignmentPattern() { return nameof(MathAssignmentPattern); }
		public static string MathRawArgumentFunctions() { return nameof(MathRawArgumentFunctions); }
		public static string MathPiName() { return nameof(MathPiName); }
		public static string MathEulerName() { return nameof(MathEulerName); }
	}
}
