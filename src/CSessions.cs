using System;
using System.Collections.Generic;
using Redemption;

namespace DuplicateRemover
{
    /// <summary>
    /// The MAPI sessions of the program, one per profile name, opened on first use and kept until
    /// Done; plus the contact bases of each profile.
    /// </summary>
    internal class CSessions
    {
        private const string dbgMODULENAME = "CSessions";

        private readonly Dictionary<string, RDOSession> m_mapSessions = new Dictionary<string, RDOSession>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, ContactBases> m_mapBases = new Dictionary<string, ContactBases>(StringComparer.OrdinalIgnoreCase);
        private RDOSession m_oDefaultSession = null;

        /// <summary>
        /// Profile name of the session of the Outlook add-in that started the program (switch
        /// AddinSessionName); null when the program runs alone.
        /// </summary>
        public string AddinSessionName { get; set; }

        /// <summary>
        /// The session of AddinSessionName; null when the program runs alone or the logon failed.
        /// </summary>
        public RDOSession AddinSession
        {
            get { return string.IsNullOrEmpty(AddinSessionName) ? null : GetSession(AddinSessionName, true); }
        }

        /// <summary>
        /// The session of the default profile; null when the logon failed.
        /// </summary>
        public RDOSession DefaultSession
        {
            get
            {
                if (m_oDefaultSession == null)
                {
                    // Also kept under its profile name, so each profile has one session: one
                    // already open for that name is used instead of the new one.
                    RDOSession oSession = Logon(null);
                    RDOSession oOpen = null;
                    if (oSession != null && m_mapSessions.TryGetValue(oSession.ProfileName, out oOpen))
                    {
                        oSession.Logoff();
                        Globals.ReleaseCOM(oSession, true);
                        oSession = oOpen;
                    }
                    else if (oSession != null)
                    {
                        m_mapSessions.Add(oSession.ProfileName, oSession);
                    }
                    m_oDefaultSession = oSession;
                }
                return m_oDefaultSession;
            }
        }

        /// <summary>
        /// The session of the profile sSessionName (an empty name: the default profile). With
        /// bCreate a missing session is opened; null when it is missing or the logon failed.
        /// </summary>
        public RDOSession GetSession(string sSessionName, bool bCreate)
        {
            if (string.IsNullOrEmpty(sSessionName))
                return bCreate ? DefaultSession : m_oDefaultSession;

            RDOSession oSession = null;
            if (m_mapSessions.TryGetValue(sSessionName, out oSession) || !bCreate)
                return oSession;

            oSession = Logon(sSessionName);
            if (oSession != null)
                m_mapSessions.Add(sSessionName, oSession);
            return oSession;
        }

        /// <summary>
        /// The contact bases of the profile, read from their file when first asked for with
        /// bCreate; null when missing and not bCreate.
        /// </summary>
        public ContactBases GetBases(string sProfileName, bool bCreate)
        {
            string sKey = sProfileName ?? string.Empty;
            ContactBases oBases = null;
            if (m_mapBases.TryGetValue(sKey, out oBases) || !bCreate)
                return oBases;

            oBases = new ContactBases(sProfileName);
            oBases.Load();
            m_mapBases.Add(sKey, oBases);
            return oBases;
        }

        /// <summary>
        /// Logs every session off and forgets sessions and bases.
        /// </summary>
        public void Done()
        {
            foreach (RDOSession oSession in m_mapSessions.Values)
            {
                try
                {
                    oSession.Logoff();
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + ".Done", ex);
                }
                Globals.ReleaseCOM(oSession, true);
            }
            m_mapSessions.Clear();
            m_mapBases.Clear();
            m_oDefaultSession = null;
        }

        /// <summary>
        /// A new session logged on to the profile; a null name opens the default profile.
        /// </summary>
        private RDOSession Logon(string sProfileName)
        {
            RDOSession oSession = null;
            try
            {
                oSession = new RDOSession();
                if (string.IsNullOrEmpty(sProfileName))
                    oSession.Logon();
                else
                    oSession.Logon(sProfileName);
                Globals.Log.Info(dbgMODULENAME + ".Logon", "Profile: " + oSession.ProfileName);
                return oSession;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Logon", ex, sProfileName ?? "(default profile)");
                Globals.ReleaseCOM(oSession, true);
                return null;
            }
        }
    }
}
