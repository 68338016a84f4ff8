/*
 * Chooses between a command-line run and the WinForms editor. CLI mode attaches a console, routes
 * the console streams through UTF-8 writers and returns the CLI's exit code. GUI mode opens the
 * file named by the first argument, or shows the start form. Any exception that escapes either
 * path is printed to standard error, and the process returns 1.
 */
using ContentEditor;
using ContentEditor.CLI;
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Dialogs;
using Localization;

namespace Editor
{
	static class Launcher
	{
		private const int ATTACH_PARENT_PROCESS = -1;

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern bool AttachConsole(int dwProcessId);

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern bool AllocConsole();

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern bool FreeConsole();

		[STAThread]
		static int Main(string[] arguments)
		{
			try
			{
				if (CliHelper.IsCliMode(arguments)) {
					AttachOrAllocConsole();
					CliApplication app = new CliApplication(arguments);
					int exitCode = app.Run();
					Console.Out.Flush();
					Console.Error.Flush();
					return exitCode;
				}

				RunGui(arguments);
				return 0;
			} catch (Exception exception) {
				TryAttachConsole();
				Console.Error.WriteLine(exception.ToString());
				return 1;
			}
		}

		private static void RunGui(string[] arguments)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			string filePath = StringTable.CachedText54();
			if (arguments != null && arguments.Length > 0)
			{
				filePath = arguments[0];
			}
			// Only an existing file opens the main editor, after settings are initialized and the
			// file is loaded as the active profile. No argument or a missing path shows the start
			// form, and this method then does not call AppSettings.Initialize.
			if (File.Exists(filePath))
			{
				AppSettings.Initialize();
				AppEnvironment.ActiveProfile = new ContentPackage(filePath);
				Application.Run(new MainForm());
			}
			else
			{
				Application.Run(new StartForm());
			}
		}

		private static void AttachOrAllocConsole()
		{
			// -1 attaches to the console of the process that launched this one. When that fails, a
			// new console is allocated.
			if (!AttachConsole(ATTACH_PARENT_PROCESS))
			{
				AllocConsole();
			}
			ConfigureConsoleStreams();
		}

		private static void TryAttachConsole()
		{
			try
			{
				AttachOrAllocConsole();
			} catch (Exception) {
			}
		}

		private static void ConfigureConsoleStreams()
		{
			Encoding encoding = new UTF8Encoding(false);
			try
			{
				Console.OutputEncoding = encoding;
				Console.InputEncoding = encoding;
			} catch (Exception) {
			}
			// The console streams are replaced with auto-flushing UTF-8 writers, without a
			// byte-order mark, that are opened after the attach. Failures setting the console
			// encodings are ignored.
			StreamWriter stdoutWriter = new StreamWriter(Console.OpenStandardOutput(), encoding) {
				AutoFlush = true
			};
			StreamWriter stderrWriter = new StreamWriter(Console.OpenStandardError(), encoding) {
				AutoFlush = true
			};
			StreamReader stdinReader = new StreamReader(Console.OpenStandardInput(), encoding);
			Console.SetOut(stdoutWriter);
			Console.SetError(stderrWriter);
			Console.SetIn(stdinReader);
			EnsureNewLine();
		}

		private static void EnsureNewLine()
		{
			try
			{
				// When the cursor sits mid-line, for example after a shell prompt, a newline on
				// stderr makes the output start on its own line.
				if (!Console.IsOutputRedirected && Console.CursorLeft > 0) {
					Console.Error.WriteLine();
					Console.Error.Flush();
				}
			} catch (Exception) {
			}
		}
	}

}
