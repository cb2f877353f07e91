using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Redemption;

namespace DuplicateRemover.Tests
{
    /// <summary>
    /// Starts the program's globals once for the test run, over a MAPI stand-in profile folder of
    /// its own, and writes test profiles into it.
    /// </summary>
    static class TestEnv
    {
        public static readonly string ProfilesDir;
        static readonly object s_lock = new object();
        static bool s_bInit;

        static TestEnv()
        {
            ProfilesDir = Path.Combine(Path.GetTempPath(), "drtests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ProfilesDir);
            Environment.SetEnvironmentVariable("MAPISTUB_PROFILES", ProfilesDir);
        }

        /// <summary>Globals.EnsureLog and Globals.Init, as Program.Main runs them.</summary>
        public static void Init()
        {
            lock (s_lock)
            {
                if (s_bInit) return;
                Globals.EnsureLog();
                IntPtr hwndSplash = IntPtr.Zero;
                if (!Globals.Init(ref hwndSplash))
                    throw new InvalidOperationException("Globals.Init failed, see " + Globals.LogFolder);
                // the usage statistics would go to the internet
                Globals.Options.PostEvents2GoogleAnalytics = false;
                s_bInit = true;
            }
        }

        /// <summary>Writes a profile file from the body of its store's IPM root folder and logs on.</summary>
        public static RDOSession Profile(string sFolders, string sName = null)
        {
            Init();
            sName = sName ?? "p" + Guid.NewGuid().ToString("N").Substring(0, 8);
            File.WriteAllText(Path.Combine(ProfilesDir, sName + ".xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><profile name=\"" + sName + "\"><store name=\"Personal Folders\">" +
                "<folder name=\"Top of Personal Folders\">" + sFolders +
                "<folder name=\"Deleted Items\" class=\"IPF.Note\"/></folder></store></profile>");
            RDOSession s = Globals.Sessions.GetSession(sName, true);
            // a session already open on the profile (the default one) reads the new file
            s.Logon(sName);
            return s;
        }

        /// <summary>
        /// The main form of a message loop when the test has none (as FormMain: loaded, never
        /// shown): Mono's Application.ExitThread ends a loop of a second thread through its main form.
        /// </summary>
        class HiddenMainForm : Form
        {
            bool m_bLoaded;

            protected override void SetVisibleCore(bool value)
            {
                if (value && !m_bLoaded)
                {
                    m_bLoaded = true;
                    base.SetVisibleCore(true);
                }
                base.SetVisibleCore(false);
            }
        }

        /// <summary>
        /// Runs body on an STA thread that owns the globals as the program's main thread does
        /// (Globals.Init there, so that Globals.ctlSTA and frmDummy post to it), then its message
        /// loop on the main form body returns (or a hidden one) until Application.ExitThread or
        /// the main form's end; afterwards the globals are made again on the calling thread.
        /// </summary>
        public static void RunAsMainThread(Func<Form> body, int nTimeoutMs = 60000)
        {
            Init();
            Exception err = null;
            var thread = new Thread(() =>
            {
                try
                {
                    IntPtr hwndSplash = IntPtr.Zero;
                    Globals.Init(ref hwndSplash);
                    Application.Run(body() ?? new HiddenMainForm());
                }
                catch (Exception ex)
                {
                    err = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            bool bEnded = thread.Join(nTimeoutMs);
            IntPtr hwnd = IntPtr.Zero;
            Globals.Init(ref hwnd);
            if (!bEnded)
                throw new TimeoutException("the main thread's message loop did not end");
            if (err != null)
                throw new InvalidOperationException("main thread", err);
        }

        public static RDOFolder Folder(RDOSession session, string sName)
        {
            return session.Stores.DefaultStore.IPMRootFolder.Folders.Item(sName);
        }

        /// <summary>
        /// Answers the stand-in folder picker as a user does: selects the folder and clicks OK, or
        /// clicks Cancel when sEntryID is null. False when frm is no shown picker.
        /// </summary>
        public static bool AnswerPicker(Form frm, string sEntryID)
        {
            if (frm.Name != "PickFolderDialog" || !frm.Visible)
                return false;
            if (sEntryID != null)
            {
                var tv = (TreeView)frm.Controls.Find("tvFolders", true)[0];
                tv.SelectedNode = tv.Nodes.Find(sEntryID, true)[0];
            }
            ((Button)frm.Controls.Find(sEntryID == null ? "btnCancel" : "btnOK", true)[0]).PerformClick();
            return true;
        }

        /// <summary>A log file from offset nFrom on ("" while there is none); other programs write to it too.</summary>
        public static string ReadLog(string sFile, long nFrom = 0)
        {
            if (!File.Exists(sFile))
                return "";
            using (var fs = new FileStream(sFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fs.Position = Math.Min(nFrom, fs.Length);
                return new StreamReader(fs).ReadToEnd();
            }
        }
    }
}
