// Stand-in for the Redemption library (namespace Redemption): the session (RDOSession), its
// stores and its master category list. A session logs on to a profile: one XML file
// <ProfileName>.xml in the folder named by the environment variable MAPISTUB_PROFILES (else a
// "profiles" folder beside the program). Sessions of one process that log on to the same
// profile share its data; every change is written back to the file at once (ProfileXml.cs).

using System;
using System.Collections.Generic;
using System.IO;

namespace Redemption
{
    public interface IRDOSession
    {
        object MAPIOBJECT { get; }
    }

    public class RDOSession : IRDOSession
    {
        internal Profile m_profile;

        public void Logon(object ProfileName = null, object Password = null, object ShowDialog = null,
            object NewSession = null, object ParentWindowHandle = null, object NoMailOnLogon = null)
        {
            string sName = ProfileName as string;
            if (string.IsNullOrEmpty(sName)) sName = "Outlook";
            Logoff();
            m_profile = Profile.Open(sName);
            m_profile.Sessions.Add(this);
        }

        public void Logoff()
        {
            if (m_profile != null) m_profile.Sessions.Remove(this);
            m_profile = null;
        }

        public string ProfileName { get { return P.Name; } }

        /// <summary>The session itself: the comparison library reaches the items through it.</summary>
        public object MAPIOBJECT { get { return this; } }

        public RDOStores Stores { get { return new RDOStores(P); } }

        public RDOCategories Categories { get { return new RDOCategories(P); } }

        public RDOFolder GetDefaultFolder(rdoDefaultFolders FolderType)
        {
            return P.DefaultStore.GetDefaultFolder(FolderType);
        }

        public RDOStore GetStoreFromID(string EntryIDStore, object Flags = null)
        {
            foreach (RDOStore2 st in P.Stores)
                if (string.Equals(st.m_sEntryID, EntryIDStore, StringComparison.OrdinalIgnoreCase)) return st;
            throw MapiError.NotFound("GetStoreFromID(" + EntryIDStore + ")");
        }

        public RDOFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore = null, object Flags = null)
        {
            RDOFolder2 f = P.Find(EntryIDFolder) as RDOFolder2;
            if (f == null) throw MapiError.NotFound("GetFolderFromID(" + EntryIDFolder + ")");
            return f;
        }

        public RDOMail GetMessageFromID(string EntryIDMessage, object EntryIDStore = null, object Flags = null)
        {
            MsgRecord rec = P.Find(EntryIDMessage) as MsgRecord;
            if (rec == null) throw MapiError.NotFound("GetMessageFromID(" + EntryIDMessage + ")");
            return RDOMail.Open(rec);
        }

        internal Profile P
        {
            get
            {
                if (m_profile == null) throw new System.Runtime.InteropServices.COMException("RDOSession: not logged on", unchecked((int)0x80040111));
                return m_profile;
            }
        }
    }

    public sealed class RDOStores
    {
        private readonly Profile m_profile;
        internal RDOStores(Profile p) { m_profile = p; }

        public int Count { get { return m_profile.Stores.Count; } }

        public RDOStore Item(object Index)
        {
            int i = Convert.ToInt32(Index);
            if (i < 1 || i > m_profile.Stores.Count) throw MapiError.Invalid("RDOStores.Item(" + i + ")");
            return m_profile.Stores[i - 1];
        }

        public RDOStore DefaultStore { get { return m_profile.DefaultStore; } }

        /// <summary>No store here wraps another one: the store itself.</summary>
        public RDOStore UnwrapStore(RDOStore Store) { return Store; }
    }

    public interface IRDOCategory
    {
        string Name { get; }
    }

    internal sealed class RdoCategory : IRDOCategory
    {
        public string Name { get; set; }
    }

    public sealed class RDOCategories
    {
        private readonly Profile m_profile;
        internal RDOCategories(Profile p) { m_profile = p; }

        public int Count { get { return m_profile.Categories.Count; } }

        /// <summary>1-based.</summary>
        public IRDOCategory this[object i]
        {
            get
            {
                int n = Convert.ToInt32(i);
                if (n < 1 || n > m_profile.Categories.Count) throw MapiError.Invalid("RDOCategories[" + n + "]");
                return new RdoCategory { Name = m_profile.Categories[n - 1] };
            }
        }
    }

    /// <summary>The data of one profile (one file), shared by the sessions logged on to it.</summary>
    internal sealed class Profile
    {
        public string Name;
        public string FilePath;
        /// <summary>The sessions logged on to the profile; its folders answer the first as their Session.</summary>
        public readonly List<RDOSession> Sessions = new List<RDOSession>();
        public RDOSession Session { get { return Sessions.Count > 0 ? Sessions[0] : null; } }
        public readonly List<string> Categories = new List<string>();
        public readonly List<RDOStore2> Stores = new List<RDOStore2>();
        /// <summary>Entry ID -> RDOFolder2 or MsgRecord.</summary>
        public readonly Dictionary<string, object> Entries = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Counts the changes, so that an RDOItems knows when to read its folder again.</summary>
        public long Changes;
        private DateTime m_dtFile;
        private long m_nFileLen;

        private static readonly Dictionary<string, Profile> s_open = new Dictionary<string, Profile>(StringComparer.OrdinalIgnoreCase);

        public static string ProfilesFolder
        {
            get
            {
                string s = Environment.GetEnvironmentVariable("MAPISTUB_PROFILES");
                if (string.IsNullOrEmpty(s)) s = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "profiles");
                return s;
            }
        }

        /// <summary>The profile's data: kept from an earlier logon while the file is unchanged, else read; a new profile is created.</summary>
        public static Profile Open(string sName)
        {
            lock (s_open)
            {
                string sPath = Path.GetFullPath(Path.Combine(ProfilesFolder, sName + ".xml"));
                Profile p;
                if (s_open.TryGetValue(sPath, out p) && p.IsFileUnchanged()) return p;
                p = new Profile { Name = sName, FilePath = sPath };
                if (File.Exists(sPath))
                {
                    if (ProfileXml.Read(p)) p.Write();
                    else p.RememberFile();
                }
                else
                {
                    p.CreateDefault();
                    p.Write();
                }
                s_open[sPath] = p;
                return p;
            }
        }

        private bool IsFileUnchanged()
        {
            FileInfo fi = new FileInfo(FilePath);
            return fi.Exists && fi.LastWriteTimeUtc == m_dtFile && fi.Length == m_nFileLen;
        }

        private void RememberFile()
        {
            FileInfo fi = new FileInfo(FilePath);
            m_dtFile = fi.LastWriteTimeUtc;
            m_nFileLen = fi.Length;
        }

        /// <summary>Writes the whole profile to its file.</summary>
        public void Write()
        {
            lock (this)
            {
                Changes++;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                ProfileXml.Write(this);
                RememberFile();
            }
        }

        public RDOStore2 DefaultStore
        {
            get
            {
                RDOStore2 st = Stores.Find(s => s.m_bDefault);
                if (st == null && Stores.Count > 0) st = Stores[0];
                if (st == null) throw MapiError.NotFound("default store");
                return st;
            }
        }

        public object Find(string sEntryID)
        {
            object o = null;
            if (!string.IsNullOrEmpty(sEntryID)) Entries.TryGetValue(sEntryID, out o);
            return o;
        }

        /// <summary>A new hex entry ID.</summary>
        public string NewEntryID()
        {
            return "00000000" + Guid.NewGuid().ToString("N").ToUpperInvariant();
        }

        /// <summary>A new profile: one store "Personal Folders" with the default folders, and Outlook's default categories.</summary>
        private void CreateDefault()
        {
            foreach (string c in new string[] { "Red Category", "Orange Category", "Yellow Category", "Green Category", "Blue Category", "Purple Category" })
                Categories.Add(c);
            RDOStore2 st = new RDOStore2(this, "Personal Folders", NewEntryID(), TxStoreKind.skPstUnicode, true);
            Stores.Add(st);
            st.m_root = new RDOFolder2(st, null, "Top of Personal Folders", null, NewEntryID());
            foreach (rdoDefaultFolders d in RDOStore.s_defaultFolders)
            {
                RDOFolder2 f = new RDOFolder2(st, st.m_root, RDOStore.DefaultFolderName(d), RDOFolder.ContainerClassOf(d), NewEntryID());
                st.m_root.m_subs.Add(f);
                st.m_defaults[d] = f;
            }
        }
    }
}
