using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Redemption;
using Xunit;

namespace DuplicateRemover.Tests
{
    public class StartTests
    {
        [Fact]
        public void InitOpensLogLanguageLicenceAndSessions()
        {
            TestEnv.Init();
            Assert.NotNull(Globals.Log);
            Assert.NotNull(Globals.Lang);
            Assert.NotEqual(0, Globals.Lib.GetRest());
            var s = TestEnv.Profile("<folder name=\"Contacts\" class=\"IPF.Contact\"/>");
            Assert.Equal(Redemption.rdoItemType.olContactItem, Globals.GetDefaultItemType(TestEnv.Folder(s, "Contacts")));
        }

        /// <summary>Job 1 as the add-in starts it: "silent", here with a Splash switch that lacks its value.</summary>
        [Fact]
        public void SilentStartLogsTheBadSwitchAndWaitsForTheAddin()
        {
            // A fresh HOME for each run means the log starts empty and the child process's config
            // is kept apart from the test's own.
            string sHome = Path.Combine(TestEnv.ProfilesDir, "home-" + Guid.NewGuid().ToString("N"));
            string sLog = Path.Combine(sHome, ".config", "braveBex", "DuplicateRemover", "DuplicateRemover.log");
            var psi = new ProcessStartInfo("mono", "\"" + typeof(Globals).Assembly.Location + "\" silent Splash") { UseShellExecute = false };
            psi.EnvironmentVariables["HOME"] = sHome;
            // Without XDG_CONFIG_HOME, Mono puts the application data folder under HOME/.config,
            // which is where the log path above points.
            psi.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            using (Process p = Process.Start(psi))
            {
                try
                {
                    // The start is polled for up to 150 × 200 ms = 30 s.
                    for (int i = 0; i < 150 && !TestEnv.ReadLog(sLog).Contains("Globals.Init"); i++)
                        Thread.Sleep(200);
                    // The extra second lets the parse message be written and shows that the
                    // process is still running after it.
                    Thread.Sleep(1000);
                    Assert.Contains("Program.ParseCmdLine: No splash value", TestEnv.ReadLog(sLog));
                    Assert.False(p.HasExited, "the silent program waits for the add-in's commands");
                }
                finally
                {
                    // Process.Kill throws on a process that has already exited, so it is only
                    // called while the process is still running.
                    if (!p.HasExited)
                        p.Kill();
                }
            }
        }

        /// <summary>
        /// Jobs 1, 2, 22 and 24: Program.Main with its switches closes the splash window and opens the
        /// selector; "Automatically" opens wizard 1 in the selector's place (with the Debug button of
        /// DebugButton); closing it ends the program, and with it a statistics post that waits for
        /// a host that never answers.
        /// </summary>
        [Fact]
        public void StartShowsSelectorAndOpensTheChosenWizard()
        {
            string sProfile = TestEnv.Profile("<folder name=\"Inbox\" class=\"IPF.Note\"/>").ProfileName;
            bool bSwitches = false, bWizard = false, bDebugButton = false, bSplashClosed = false;
            Point ptSelector = new Point(70, 50), ptWizard = Point.Empty;
            Exception err = null;
            // Port 0 lets the system pick a free port. The listener takes the connection but never
            // answers, so the post waits.
            var host = new TcpListener(IPAddress.Loopback, 0);
            host.Start();
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // The default proxy points at the listener, so the statistics request reaches it.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)host.LocalEndpoint).Port);
            Globals.Options.PostEvents2GoogleAnalytics = true;
            var thread = new Thread(() =>
            {
                try
                {
                    // the add-in's splash window, closed once the program is up
                    var splash = new Form { Text = "Splash" };
                    splash.Show();
                    var timer = new System.Windows.Forms.Timer { Interval = 300 };
                    timer.Tick += delegate
                    {
                        foreach (Form frm in Application.OpenForms)
                        {
                            if (frm is FormWizardSelector sel && sel.Visible)
                            {
                                bSplashClosed = splash.IsDisposed;
                                bSwitches = Globals.Options.DebugButton && Globals.Lang["LID_TITLE"] == "!Duplicate Remover!"
                                    && Globals.Sessions.AddinSessionName == sProfile;
                                // The selector is moved, so the wizard opening at the same point
                                // (checked at the end) shows it took the selector's place.
                                sel.Location = ptSelector;
                                sel.DialogResult = FormWizardSelector.DialogResultEx.DRWizard;
                                return;
                            }
                            if (frm is FormWizard wiz && wiz.Visible)
                            {
                                // A search event is posted only the first time the wizard is seen.
                                if (!bWizard)
                                    GoogleAnalytics.PostJunksSearchEvent(0);
                                bWizard = true;
                                bDebugButton = wiz.GetWizardButton(EWizardButton.wbDebug).Visible;
                                ptWizard = wiz.Location;
                                // closed once the post waits for the host's answer
                                if (host.Pending())
                                    wiz.Close();
                                return;
                            }
                        }
                    };
                    timer.Start();
                    // Main runs on this STA thread with the add-in's switches, including the
                    // handle of the splash window it has to close.
                    typeof(Globals).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "DebugButton", "DebugTexts", "AddinSessionName", sProfile, "Splash", splash.Handle.ToString() } });
                    timer.Dispose();
                }
                catch (Exception ex)
                {
                    err = ex;
                }
            });
            // Windows Forms needs an STA thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            bool bEnded = thread.Join(60000);
            // Program.Main ended with Globals.Done: the other tests get their globals again
            IntPtr hwnd = IntPtr.Zero;
            // Program.Main ended with Globals.Done, so the globals are opened again for the other
            // tests.
            Globals.Init(ref hwnd);
            Globals.Options.PostEvents2GoogleAnalytics = false;
            WebRequest.DefaultWebProxy = proxy;
            host.Stop();
            var posts = (System.Collections.Generic.List<Thread>)typeof(GoogleAnalytics)
                .GetField("m_lstThreadRequests", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // An empty list of request threads means the waiting post ended together with the
            // program.
            Assert.Empty(posts);
            Assert.True(bEnded, "the program ends when its wizard is closed");
            Assert.Null(err);
            Assert.True(bSwitches, "switches DebugButton, DebugTexts, AddinSessionName");
            Assert.True(bSplashClosed);
            Assert.True(bWizard, "wizard 1 opened from the selector");
            Assert.True(bDebugButton);
            Assert.Equal(ptSelector, ptWizard);
        }

        /// <summary>
        /// Job 2 from the selector page of the manual wizard: "Automatically" without a chosen
        /// folder asks for one, and the picked contacts folder opens in wizard 2 in the same place.
        /// </summary>
        [Fact]
        public void ManualWizardSelectorHandsThePickedFolderToTheAutomaticWizard()
        {
            RDOSession s = TestEnv.Profile("<folder name=\"Inbox\" class=\"IPF.Note\"/><folder name=\"Contacts\" class=\"IPF.Contact\"/>");
            string sProfile = s.ProfileName, sContactsID = TestEnv.Folder(s, "Contacts").EntryID;
            Point ptWizard3 = Point.Empty, ptWizard2 = Point.Empty;
            string sFolderID = null;
            TestEnv.RunAsMainThread(() =>
            {
                bool bClicked = false;
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += delegate
                {
                    foreach (Form frm in Application.OpenForms)
                    {
                        if (!frm.Visible)
                            continue;
                        // bClicked makes the button be clicked only once, even though wizard 3 is
                        // still open on later ticks.
                        if (frm is FormWizard3 && !bClicked)
                        {
                            bClicked = true;
                            ptWizard3 = frm.Location;
                            Control btnDR = frm.Controls.Find("btnDR", true)[0];
                            MethodInfo onClick = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
                            // The protected OnClick is reached through reflection, and through
                            // BeginInvoke the click runs after this tick returns, because its
                            // handler asks for a folder in a modal picker.
                            frm.BeginInvoke((Action)(() => onClick.Invoke(btnDR, new object[] { EventArgs.Empty })));
                            return;
                        }
                        if (TestEnv.AnswerPicker(frm, sContactsID))
                            return;
                        if (frm is FormWizard2)
                        {
                            timer.Stop();
                            ptWizard2 = frm.Location;
                            sFolderID = Wizard.fp.oFolder == null ? null : Wizard.fp.oFolder.EntryID;
                            frm.Close();
                            Application.ExitThread();
                            return;
                        }
                    }
                };
                timer.Start();
                // Wizard 3 is shown at 60,40, and wizard 2 is expected to open at the same place.
                Globals.ctlSTA.BeginInvoke((Action)(() => Wizard.ShowNewProfile(sProfile, null, null, null, FormWizard3.EPageKey.Selector, null, new Rectangle(60, 40, 800, 560))));
                return null;
            });
            Assert.Equal(sContactsID, sFolderID);
            Assert.Equal(new Point(60, 40), ptWizard3);
            Assert.Equal(ptWizard3, ptWizard2);
        }
    }
}
