using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Redemption;

namespace DuplicateRemover
{
	/// <summary>
	/// Wraps the native folder picker and keeps asking until the user cancels or picks a folder the
	/// add-in supports.
	/// </summary>
	class FormPickFolder
	{
		//################################################################################
		//Module specific
		const string dbgMODULENAME = ".FormPickFolder";
		[DllImport("PickFolder4Team64.dll")]
		private static extern int PickFolderLib_InitLog([MarshalAs(UnmanagedType.LPWStr)] string sProductCode);

		[DllImport("PickFolder4Team64.dll")]
		private static extern int PickFolderLib_InitLang([MarshalAs(UnmanagedType.LPWStr)] string sLangID, [MarshalAs(UnmanagedType.LPWStr)] string sFileMask);

		[DllImport("PickFolder4Team64.dll")]
		private static extern int PickFolderDlg_Create(ref System.IntPtr dlg, IRDOSession lpRDOSession, int nFlags);

		[DllImport("PickFolder4Team64.dll")]
		private static extern int PickFolderDlg_SelFolder(System.IntPtr dlg, [MarshalAs(UnmanagedType.LPWStr)] string sEntryID, [MarshalAs(UnmanagedType.LPWStr)] string sStoreID);

		[DllImport("PickFolder4Team64.dll")]
		private static extern System.IntPtr PickFolderDlg_DoModal(System.IntPtr dlg, System.IntPtr hwndParent);

		[DllImport("PickFolder4Team64.dll")]
		private static extern int PickFolderDlg_GetSelCount(System.IntPtr dlg, ref int cFolders);

		[DllImport("PickFolder4Team64.dll")]
		private static extern int PickFolderDlg_GetSelFolder(System.IntPtr dlg, int index, System.IntPtr swEntryID, int cchEntryID, System.IntPtr swStoreID, int cchStoreID);

		[DllImport("PickFolder4Team64.dll")]
		private static extern int PickFolderDlg_Done(System.IntPtr dlg);

		[DllImport("PickFolder4Team64.dll")]
		private static extern int PickFolderNew_DoModal(System.IntPtr hwndParent, IRDOSession lpRDOSession, System.IntPtr swParentEntryID, int cchParentEntryID, System.IntPtr szParentStoreID, int cchParentStoreID, System.IntPtr swName, int cchName, ref int nItemType);

		const string dll = "PickFolder4Team64.dll";
		
		//################################################################################
		//module global
		static bool m_bInitialized = false;

		//################################################################################
		//module local/private
		static void Init()
		{
			// The native log and language setup runs once per process; later dialogs reuse it.
			if (!m_bInitialized)
			{
				PickFolderLib_InitLog(Globals.oOptions.ProductShortName);
				PickFolderLib_InitLang(Globals.oOptions.LangID, "*_PickFolder4Team.ini");
				m_bInitialized = true;
			}
		}

		//################################################################################
		//module public
		public static RDOFolder ShowDialog(RDOFolder oFolder, System.IntPtr hwndParent, EPickFolderFlags nFlags)
		{
			System.IntPtr nRetCode = System.IntPtr.Zero;
			int retCode = 0;
			System.IntPtr dlg = System.IntPtr.Zero;
			// Buffer sizes are in characters; the allocations below double them because the
			// strings are UTF-16.
			const int cchEntryIDMax = 512;
			System.IntPtr swEntryID = System.IntPtr.Zero;
			const int cchStoreIDMax = 1024;
			System.IntPtr swStoreID = System.IntPtr.Zero;
			RDOFolder parentFolder = null;
			string parentEntryID = null;
			string parentStoreID = null;

			try
			{
				Init();
				// With a folder given, the dialog opens with it preselected; with null it opens
				// with no selection.
				if (oFolder!=null)
				{
					parentEntryID = oFolder.EntryID;
					parentStoreID = oFolder.StoreID;
				}
				swEntryID = Marshal.AllocHGlobal(cchEntryIDMax * sizeof(char));
				swStoreID = Marshal.AllocHGlobal(cchStoreIDMax * sizeof(char));
				// Each pass creates a fresh native dialog, since an unsupported pick closes the
				// previous one before asking again.
				while (true)
				{
					retCode = PickFolderDlg_Create(ref dlg, Globals.oRdoSession, (int)nFlags);
					if (retCode != 0)
					{
						Globals.errLogger(dbgMODULENAME + ".ShowDialog", retCode, "PickFolderDlg_Create failed");
						break;
					}
					// On later passes this preselects the rejected folder, so the user starts from
					// the last choice.
					if (parentEntryID != null)
					{
						retCode = PickFolderDlg_SelFolder(dlg, parentEntryID, parentStoreID);
						if (retCode != 0)
						{
							Globals.warLogger(dbgMODULENAME + ".ShowDialog", "PickFolderDlg_GetSelFolder failed", retCode);
						}
					}
					nRetCode = PickFolderDlg_DoModal(dlg, hwndParent);
					// Only a return of 1 counts as a confirmed pick; anything else ends the loop
					// with no folder.
					if (nRetCode != (System.IntPtr)1) break;
					retCode = PickFolderDlg_GetSelFolder(dlg, 0, swEntryID, cchEntryIDMax, swStoreID, cchStoreIDMax);
					if (retCode != 0)
					{
						Globals.errLogger(dbgMODULENAME + ".ShowDialog", retCode, "PickFolderDlg_GetSelFolder failed");
						// Forces a nonzero result so the failure path stays distinct from a pick.
						retCode = -1;
						break;
					}
					// Entry and store IDs are read back before the folder lookup, and they also
					// become the preselection if the folder is rejected.
					parentEntryID = Marshal.PtrToStringUni(swEntryID);
					parentStoreID = Marshal.PtrToStringUni(swStoreID);
					Debug.Assert(Globals.oRdoSession != null);
					parentFolder = Globals.oRdoSession.GetFolderFromID(parentEntryID, parentStoreID);
					if (Globals.SupportedFolder(parentFolder)) break;
					MessageBox.Show(Globals.oLang["LID_UNSUPPORTED_FOLDER"],
						Globals.oLang["LID_TITLE"]);
					// The rejected folder's COM object is released and cleared so a cancel on the
					// next pass returns null.
					Globals.ReleaseCOM(parentFolder);
					parentFolder = null;
					PickFolderDlg_Done(dlg);
					// Zeroed after Done so the cleanup below does not close the same dialog twice.
					dlg = System.IntPtr.Zero;
				}
			}
			catch (Exception ex)
			{
				Globals.errLogger(dbgMODULENAME + ".ShowDialog", ex);
			}
			// Cleanup runs after both success and exceptions; its own failures are ignored so the
			// result is still returned.
			try
			{
				if (swEntryID != System.IntPtr.Zero)
				{
					Marshal.FreeHGlobal(swEntryID);
				}
				if (swStoreID != System.IntPtr.Zero)
				{
					Marshal.FreeHGlobal(swStoreID);
				}
				if (dlg != System.IntPtr.Zero)
				{
					PickFolderDlg_Done(dlg);
				}
			}
			catch
			{
			}
			return parentFolder;
		}
	}
}
