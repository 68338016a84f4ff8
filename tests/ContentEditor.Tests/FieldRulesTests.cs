using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.Search;
using Dialogs;
using Editor;
using Localization;
using Xunit;
using BindingSource = App.Search.BindingSource;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The checks a dialog runs on its fields before it takes their values (ModalDialog.ValidateInputs
	/// asks each field's BindingSource): the first rule that fails gives the message. The dialog test
	/// runs a message loop, so it runs with the other tests that open windows.
	/// </summary>
	[Collection("AppSettings")]
	public class FieldRulesTests
	{
		[Theory]
		[InlineData("abc", "Count", "mpz")]
		[InlineData("0", "mpy", "")]
		public void AnIntegerFieldChecksNumberThenRange(string value, string messageStart, string messageRest)
		{
			BindingSource field = ValidationRules.CreateIntegerField("Count", 1, 10);

			Assert.False(field.IsValid(value));
			Assert.StartsWith(messageStart + messageRest, field.Description());
			Assert.True(field.IsValid("1"));
			Assert.True(field.IsValid("10"));
		}

		[Theory]
		[InlineData("en-US")]
		[InlineData("de-DE")]
		public void ADecimalFieldChecksTheRangeOfItsValue(string culture)
		{
			BindingSource field = ValidationRules.CreateFloatField("Limit", 1, 1000);

			ProjectTests.InCulture(culture, () =>
			{
				Assert.False(field.IsValid("0.5"));
				Assert.True(field.IsValid("2.5"));
			});
		}

		[Fact]
		public void AFilteredBoxChecksTheTextAsItNowIs()
		{
			Adapters.TextInput input = ComboFactory.CreateTextInput("Count", 100, 80, 4);
			ControlFactory.AddRegexInputFilter(input, @"^\d*$", "digits");

			input.GetTextBox().Text = "12a";

			Assert.Contains(input.Controls.OfType<Label>(), l => l.Text == "digits");
		}

		[Fact]
		public void AChoiceConfirmedEnablesTheOtherWindowsAgain()
		{
			// As the test planner's course choice: a window is open, and the choice dialog, shown
			// modally, ends by hiding itself when its choice is confirmed.
			using (var planner = new Form())
			{
				planner.Show();
				List<string> chosen = null;
				var choice = new SelectionDialog(StringTable.SelectItemsTitle(), new List<string> { "Algebra" }, picked => chosen = picked);
				using (ProjectTests.WhenDialogOpens(dialog =>
				{
					List<Control> controls = ProjectTests.AllControls(dialog).ToList();
					controls.OfType<CheckBox>().Single(c => c.Text == "Algebra").Checked = true;
					controls.OfType<NiceViews.RoundButton>().Single(b => b.Text == StringTable.ConfirmText()).PerformClick();
				}))
				{
					choice.ShowOptionsDialog();
				}

				Assert.Equal(new[] { "Algebra" }, chosen);
				Assert.True(planner.Enabled);
			}
		}
	}
}
