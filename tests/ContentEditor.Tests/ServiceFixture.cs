using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Dialogs;
using Editor;
using Localization;
using VendorService;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// The vendor service stand-in, started on a free 127.0.0.1 port for each test, with the account
	/// settings signed out and the settings file in a temporary folder; all is restored after the
	/// test. Classes built on it belong to the "AppSettings" collection: other classes that change the
	/// account settings or the settings file must not run beside them.
	/// </summary>
	public abstract class ServiceFixture : IDisposable
	{
		protected static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

		protected readonly VendorServer server;
		protected readonly string folder = Path.Combine(Path.GetTempPath(), "service-tests-" + Guid.NewGuid().ToString("N"));
		readonly string savedAddress = ApiClient.ServiceAddress;
		readonly string[] savedSettings = { AppSettings.country, AppSettings.currency, AppSettings.rateValue, AppSettings.settingsFile };

		protected ServiceFixture()
		{
			Directory.CreateDirectory(folder);
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server = new VendorServer(port);
			server.Start();
			ApiClient.ServiceAddress = server.Address;
			AppSettings.country = AppSettings.currency = AppSettings.rateValue = "";
			AppSettings.settingsFile = Path.Combine(folder, "settings.json");
		}

		public virtual void Dispose()
		{
			server.Dispose();
			ApiClient.ServiceAddress = savedAddress;
			AppSettings.country = savedSettings[0];
			AppSettings.currency = savedSettings[1];
			AppSettings.rateValue = savedSettings[2];
			AppSettings.settingsFile = savedSettings[3];
			try { Directory.Delete(folder, true); } catch (IOException) { }
		}

		/// <summary>
		/// Sign-up and code check as ShowCreditForm and ShowDebitForm do them.
		/// </summary>
		protected static void SignUp(string email, string password)
		{
			string name = char.ToUpper(email[0]) + email.Substring(1, email.IndexOfAny(new[] { '@', '.' }) - 1);
			var values = new Dictionary<string, string> { { StringTable.NameKey(), name }, { StringTable.EmailKey(), email }, { StringTable.PasswordKey(), password } };
			ApiResponse sent = Call<ApiResponse>(done => new ApiClient().SendPayload(values, done));
			Assert.True(sent.IsSuccess(), sent.GetMessage());
			values[StringTable.CodeKey()] = CodeIn(sent);
			ApiResponse verified = Call<ApiResponse>(done => new ApiClient().SendPayload(values, done));
			Assert.True(verified.IsSuccess(), verified.GetMessage());
			AppSettings.ApplyOverrides(values);
			AppSettings.ApplyOverrides(verified.GetValue<Dictionary<string, string>>(StringTable.AccountDataKey()));
			AppSettings.WriteDefaults();
		}

		/// <summary>
		/// The stand-in sends no mail: its message ends with the code.
		/// </summary>
		private protected static string CodeIn(ApiResponse response)
		{
			return Regex.Match(response.GetMessage(), @"(\d+)$").Groups[1].Value;
		}

		/// <summary>
		/// Starts the work off the test's synchronization context and waits (bounded) for its first
		/// callback.
		/// </summary>
		protected static T Call<T>(Action<Action<T>> start)
		{
			var result = new TaskCompletionSource<T>();
			Task.Run(() =>
			{
				try { start(value => result.TrySetResult(value)); }
				catch (Exception e) { result.TrySetException(e); }
			});
			Assert.True(result.Task.Wait(Timeout), "no answer in time");
			return result.Task.Result;
		}
	}
}
