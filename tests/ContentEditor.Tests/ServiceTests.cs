using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Adapters;
using App.Search;
using Dialogs;
using Editor;
using Expressions;
using Localization;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The account and licence jobs and the AI request through ApiClient against the vendor
	/// service stand-in (ServiceFixture). Each test starts signed out; what the dialogs do with a
	/// reply is done as their callbacks do it.
	/// </summary>
	[Collection("AppSettings")]
	public class ServiceTests : ServiceFixture
	{
		[Fact]
		public void SignUpSendsACodeAndTheCodeCheckSignsIn()
		{
			Assert.False(AppSettings.HasAllFields());
			var values = new Dictionary<string, string> { { StringTable.NameKey(), "Writer" }, { StringTable.EmailKey(), "writer@example.org" }, { StringTable.PasswordKey(), "secret1" } };
			ApiResponse sent = Call(done => new ApiClient().SendPayload(values, done));
			Assert.True(sent.IsSuccess(), sent.GetMessage());

			values[StringTable.CodeKey()] = "000000";
			Assert.False(Call(done => new ApiClient().SendPayload(values, done)).IsSuccess());
			values[StringTable.CodeKey()] = CodeIn(sent);
			ApiResponse verified = Call(done => new ApiClient().SendPayload(values, done));
			Assert.True(verified.IsSuccess(), verified.GetMessage());
			// As ShowDebitForm does with the reply.
			AppSettings.ApplyOverrides(values);
			AppSettings.ApplyOverrides(verified.GetValue<Dictionary<string, string>>(StringTable.AccountDataKey()));
			AppSettings.WriteDefaults();

			Assert.True(AppSettings.HasAllFields());
			Assert.Equal("writer@example.org", AppSettings.currency);
			Assert.Equal("Writer", AppSettings.country);
			Assert.Contains("writer@example.org", File.ReadAllText(AppSettings.settingsFile));
		}

		[Fact]
		public void SignInAppliesTheAccountThatTheProfileShows()
		{
			SignUp("reader@example.org", "secret1");
			AppSettings.country = AppSettings.currency = AppSettings.rateValue = "";

			Assert.False(SignIn("reader@example.org", "wrong").IsSuccess());
			Assert.True(SignIn("reader@example.org", "secret1").IsSuccess());
			Assert.True(AppSettings.HasAllFields());
			Assert.Equal("reader@example.org", AppSettings.currency);
			Assert.Equal("Reader", AppSettings.country);
		}

		[Fact]
		public void PasswordChangeWithTheCodeSetsTheNewPassword()
		{
			SignUp("editor@example.org", "old-secret");
			AppSettings.country = AppSettings.currency = AppSettings.rateValue = "";
			// Signed out: ShowPasswordForm sends the e-mail, ShowPasswordFormWithValues the code and password.
			var values = new Dictionary<string, string> { { StringTable.EmailKey(), "editor@example.org" } };
			ApiResponse sent = Call(done => new ApiClient().SendAccountRequest(values, done));
			Assert.True(sent.IsSuccess(), sent.GetMessage());
			var input = new Dictionary<string, string> { { StringTable.CodeKey(), CodeIn(sent) }, { StringTable.PasswordKey(), "new-secret" } };
			input[StringTable.EmailKey()] = values[StringTable.EmailKey()];
			ApiResponse changed = Call(done => new ApiClient().SendAccountRequest(input, done));
			Assert.True(changed.IsSuccess(), changed.GetMessage());
			// ShowPasswordFormWithValues then applies the first step's values.
			AppSettings.ApplyOverrides(values);
			Assert.Equal("editor@example.org", AppSettings.currency);

			Assert.False(SignIn("editor@example.org", "old-secret").IsSuccess());
			Assert.True(SignIn("editor@example.org", "new-secret").IsSuccess());
		}

		[Fact]
		public void LogOutDropsTheSecretSoTheServiceRefusesTheNextRequest()
		{
			SignUp("checker@example.org", "secret1");
			Assert.True(Call(done => new ApiClient().SendUsageReport(ChatRequest("prompt", new ChatMessage("Hello", false)), 0.2f, done)).IsSuccess());
			bool notified = false;
			new AccountActions(null, () => notified = true).ClearAndNotify();

			Assert.True(notified);
			Assert.Equal(StringTable.CachedText54(), AppSettings.rateValue);
			ApiResponse response = Call(done => new ApiClient().SendUsageReport(ChatRequest("prompt", new ChatMessage("Hello", false)), 0.2f, done));
			Assert.False(response.IsSuccess());
			Assert.True(response.IsReachable());
		}

		[Fact]
		public void BuyingAnAmountThatIsNoWholeNumberOfLicencesAnswersUnpaid()
		{
			SignUp("author@example.org", "secret1");
			Assert.True(AppSettings.HasAllFields());
			// As ShowBuyDialog builds the request: 250 at a unit price of 100.
			var request = new Dictionary<string, string> { { StringTable.mup(), "250" } };
			request[StringTable.mtv()] = (Convert.ToInt32("250") / 100d).ToString();
			request[StringTable.mtu()] = StringTable.ohc();
			ApiResponse response = Call(done => new ApiClient().SendBuyRequest(request, done));

			Assert.False(response.IsSuccess());
			Assert.True(response.IsReachable());
			var order = response.GetValue<Dictionary<string, object>>(StringTable.mnv());
			Assert.Equal(2, Convert.ToInt32(order[StringTable.mtv()]));
		}

		[Fact]
		public void LicenceTransferAndListAreRefused()
		{
			SignUp("buyer@example.org", "secret1");
			var request = new Dictionary<string, string> { { StringTable.mtv(), "5000" }, { StringTable.mtj(), "writer@example.org" }, { StringTable.mtu(), StringTable.ohc() } };
			ApiResponse transfer = Call(done => new ApiClient().SendTransferRequest(request, done));
			ApiResponse list = Call(done => new ApiClient().FetchLicenses(done));

			Assert.False(transfer.IsSuccess());
			Assert.True(transfer.IsReachable());
			Assert.False(list.IsSuccess());
			Assert.True(list.IsReachable());
		}


		[Fact]
		public void TheRequestKeyIsTheSessionsOwnAndDecryptsWhatItEncrypts()
		{
			var client = new ApiClient();
			string key = client.CreateRequestKey();
			string body = CryptoHelper.EncryptText("{\"a\":1}", key);

			Assert.Equal(32, key.Length);
			Assert.Equal(key, client.CreateRequestKey());
			Assert.Equal("{\"a\":1}", CryptoHelper.Decrypt(body, key));
			string other;
			try { other = CryptoHelper.Decrypt(body, new ApiClient().CreateRequestKey()); } catch (Exception) { other = null; }
			Assert.NotEqual("{\"a\":1}", other);
		}

		[Fact]
		public void AStoppedServiceGivesTheUnreachableFailure()
		{
			server.Dispose();
			ApiResponse response = Call(done => new ApiClient().FetchLicenses(done));

			Assert.False(response.IsSuccess());
			Assert.False(response.IsReachable());
			Assert.Equal(StringTable.mvu(), response.GetMessage());
		}


		/// <summary>
		/// Sign-in as ShowLinkForm does it; the settings change only on success.
		/// </summary>
		ApiResponse SignIn(string email, string password)
		{
			var values = new Dictionary<string, string> { { StringTable.EmailKey(), email }, { StringTable.PasswordKey(), password } };
			ApiResponse response = Call(done => new ApiClient().SendLicenseRequest(values, done));
			if (response.IsSuccess())
			{
				AppSettings.ApplyOverrides(response.GetValue<Dictionary<string, string>>(StringTable.AccountDataKey()));
				AppSettings.ApplyOverrides(values);
				AppSettings.WriteDefaults();
			}
			return response;
		}


		/// <summary>
		/// The tutor chat's messages: the prompt and the conversation.
		/// </summary>
		static List<Dictionary<string, string>> ChatRequest(string prompt, params ChatMessage[] entries)
		{
			var messages = new List<Dictionary<string, string>> { new Dictionary<string, string> { { StringTable.CachedText289(), StringTable.CachedText301() }, { StringTable.CachedText290(), prompt } } };
			messages.AddRange(entries.Select(entry => entry.ToDictionary()));
			return messages;
		}

		static ApiResponse Call(Action<Action<ApiResponse>> start)
		{
			return Call<ApiResponse>(start);
		}

	}
}
