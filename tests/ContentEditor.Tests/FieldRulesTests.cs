using App.Search;
using Dialogs;
using Localization;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The checks a dialog runs on its fields before it takes their values (ModalDialog.ValidateInputs
	/// asks each field's BindingSource): the first rule that fails gives the message.
	/// </summary>
	public class FieldRulesTests
	{
		[Theory]
		[InlineData("", "Count", "mpz")]
		[InlineData("abc", "Count", "mpz")]
		[InlineData("0", "mpy", "")]
		[InlineData(" 11 ", "mpy", "")]
		public void AnIntegerFieldChecksNumberThenRange(string value, string messageStart, string messageRest)
		{
			BindingSource field = ValidationRules.CreateIntegerField("Count", 1, 10);

			Assert.False(field.IsValid(value));
			Assert.StartsWith(messageStart + messageRest, field.Description());
			Assert.True(field.IsValid("1"));
			Assert.True(field.IsValid("10"));
		}

		[Fact]
		public void AnEmptyFieldPassesOnlyWhereItMayBeLeftEmpty()
		{
			// As the exam settings dialog builds its required fields and the optional licensed server.
			BindingSource required = ValidationRules.CreateWordField(StringTable.LicensedServerLabel(), 1, 100, StringTable.LicensedServerPattern());
			BindingSource optional = ValidationRules.CreateWordField(StringTable.LicensedServerLabel(), 1, 100, StringTable.LicensedServerPattern());
			optional.SetCanEmpty(true);

			Assert.False(required.IsValid("  "));
			Assert.True(optional.IsValid("  "));
			Assert.True(required.IsValid("x"));
		}
	}
}
