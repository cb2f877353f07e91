// Stand-in for the maker's licence client (JaldaRel.Licensing.Wrapper.CLib4Team and CLib4TeamEx),
// which can't be had. It always refuses: the copy is never activated (GetRest answers
// RESTLib.ERestCode.rcNotActivated on every call, and nothing can change that), Activate only
// says that activation is not possible here; limits, about, help and problem report show a plain
// message with what they were given. MergeContacts hands the selected contacts to the program's
// own merge through MergeContactsHandler, which the program sets at start.

using System;
using System.Windows.Forms;

namespace JaldaRel.Licensing.Wrapper
{
	public class CLib4Team
	{
		private readonly string m_sProductShortName;

		public CLib4Team(string strProductShortName)
		{
			m_sProductShortName = strProductShortName;
		}

		/// <summary>
		/// Set by the program at start: the program's own merge of the contacts given to
		/// MergeContacts (a List of the selected contacts' entry and store IDs).
		/// </summary>
		public static Action<object> MergeContactsHandler { get; set; }

		/// <summary>
		/// The licence state: always RESTLib.ERestCode.rcNotActivated, never rcNone.
		/// </summary>
		public int GetRest()
		{
			return (int)RESTLib.ERestCode.rcNotActivated;
		}

		public void Activate()
		{
			MessageBox.Show("Activation is not possible here. This copy stays not activated.", m_sProductShortName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Shows the caption and body the caller gives (the callers pass 0 for n).
		/// </summary>
		public void ShowLimits(string caption, string body, int n)
		{
			MessageBox.Show(body, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public void ShowAbout()
		{
			MessageBox.Show(m_sProductShortName + Environment.NewLine + "Licence: not activated.", m_sProductShortName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public void ShowContextHelp(string topic)
		{
			MessageBox.Show("Help is not available here." + Environment.NewLine + "Topic: " + (string.IsNullOrEmpty(topic) ? "(none)" : topic), m_sProductShortName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public void ReportProblem()
		{
			MessageBox.Show("Reporting a problem is not possible here.", m_sProductShortName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Passes the selected contacts to MergeContactsHandler.
		/// </summary>
		public void MergeContacts(object selContacts)
		{
			Action<object> handler = MergeContactsHandler;
			if (null == handler)
				throw new InvalidOperationException("CLib4Team.MergeContactsHandler is not set");
			handler(selContacts);
		}
	}

	public class CLib4TeamEx : CLib4Team
	{
		public CLib4TeamEx(string sExecutingAssemblyLocation, string strProductShortName, string strCompanyShortName)
			: base(strProductShortName)
		{
		}
	}
}
