/*
 * Starts the Windows Forms application by setting up rendering and logging, reading command-line
 * switches, and running the main form only when global initialization succeeds. Parsed switches
 * adjust debug options and the add-in session name before the form is created. Done runs only
 * after the message loop ends, while LogEnd runs whether or not Init succeeded.
 */
using System;
using System.Windows.Forms;
namespace DuplicateRemover
{
	static class Program
	{
		private const string MODULENAME = "Program";

		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			// This must run before any window is created, or Windows Forms throws.
			Application.SetCompatibleTextRenderingDefault(false);

			// The log must exist before ParseCmdLine, which reports bad arguments through it.
			Globals.EnsureLog();

			bool silent = false;
			bool debugButton = false;
			bool debugTexts = false;
			string addinSession = null;
			IntPtr hwndSplash;

			ParseCmdLine(args, out silent, out debugButton, out debugTexts, out addinSession, out hwndSplash);
			Globals.Log.Info3("Timing", "Main.1");

			// The splash handle is passed by ref, so Init may change the handle that FormMain
			// receives.
			if(Globals.Init(ref hwndSplash))
			{
				Globals.Log.Info3("Timing", "Main.2");
				if (debugButton)
				{
					Globals.Options.DebugButton_SetEx(true, false);
				}
				if (debugTexts)
				{
					Globals.Lang.DebugTexts = true;
				}
				if (!string.IsNullOrEmpty(addinSession)) 
				{
					Globals.Sessions.AddinSessionName = addinSession;
				}
				// The form takes the inverse of the silent switch.
				Application.Run(new FormMain(!silent, hwndSplash));
				Globals.Done();
			}
			Globals.Log.LogEnd();
		}

		private static void ParseCmdLine(string[] args,
											out bool silent,
											out bool debugButton,
											out bool debugTexts,
											out string addinSession,
											out IntPtr hwndSplash)
		{
			silent = false;
			debugButton = false;
			debugTexts = false;
			addinSession = null;
			hwndSplash = IntPtr.Zero;
			int i = 0;
			// A null array counts as no arguments.
			int nArgs = (args == null ? 0 : args.Length);
			while (i < nArgs)
			{
				// Switch names match case-insensitively; unrecognized arguments are skipped
				// without any log entry.
				if (string.Compare(args[i], "silent", true) == 0)
				{
					silent = true;
				}
				else if (string.Compare(args[i], "DebugButton", true) == 0)
				{
					debugButton = true;
				}
				else if (string.Compare(args[i], "DebugTexts", true) == 0)
				{
					debugTexts = true;
				}
				else if (string.Compare(args[i], "AddinSessionName", true) == 0)
				{
					// This switch consumes the next argument, so "AddinSessionName X" sets X. A
					// missing or empty value logs an error and leaves the name null.
					i++;
					string value = (i >= nArgs ? null : args[i]);
					if (string.IsNullOrEmpty(value))
					{
						Globals.Log.Error("Program.ParseCmdLine", 0, "AddinSessionName not specified");
					}
					else
					{
						addinSession = value;
					}
				}
				else if (string.Compare(args[i], "Splash", true) == 0)
				{
					i++;
					if (i >= nArgs)
					{
						Globals.Log.Error("Program.ParseCmdLine", 0, "No splash value");
					}
					else
					{
						Int64 hwnd = 0;
						// The handle is read as a trimmed decimal integer, so " 1234 " becomes
						// 1234.
						if (!Int64.TryParse(args[i].Trim(), out hwnd))
						{
							Globals.Log.Error("Program.ParseCmdLine", 0, "Invalid splash value");
						}
						else
						{
							hwndSplash = new IntPtr(hwnd);
						}
					}
				}

				// This step moves past the switch, and past its value too when that value was
				// consumed above.
				i++;
			}

		}
	}
}
