namespace Localization
{
	// Texts of the expression engine's notation (Dialogs.MathConverter and the term printer).
	// Each returns its own name, so that a hidden string stands as a distinct, stable token.
	internal partial class StringTable
	{
		public static string MathFunctionPattern() { return nameof(MathFunctionPattern); }
		public static string MathTextPattern() { return nameof(MathTextPattern); }
		public static string MathAssignmentPattern() { return nameof(MathAssignmentPattern); }
		public static string MathRawArgumentFunctions() { return nameof(MathRawArgumentFunctions); }
		public static string MathPiName() { return nameof(MathPiName); }
		public static string MathEulerName() { return nameof(MathEulerName); }
	}
}
