// Outlook's part for the add-in DuplicateRemover.Connect, with the Outlook stand-in: an installed
// Outlook 2003 (command bar menus), one explorer on the Contacts folder of the MAPI stand-in's
// default profile with its first contacts selected (as many as the second argument, default 2), the
// connection, Office's OnUpdate of the bars, the item context menu, and a click on the add-in's
// button whose Parameter is the first argument (default Quick).
// Prints the add-in's menus before the click; ends when no window is left open. The Outlook
// version is set in Mono's registry for the run (MONO_REGISTRY_PATH may point it elsewhere).

using System;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Redemption;

static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		string sParameter = (args.Length > 0) ? args[0] : "Quick";
		int nSelected = (args.Length > 1) ? int.Parse(args[1]) : 2;
		// installed while the example runs
		Registry.ClassesRoot.CreateSubKey(@"Outlook.Application\CurVer").SetValue("", "Outlook.Application.11");
		try
		{
			Run(sParameter, nSelected);
		}
		finally
		{
			Registry.ClassesRoot.DeleteSubKeyTree("Outlook.Application");
		}
	}

	static void Run(string sParameter, int nSelected)
	{
		RDOSession session = new RDOSession();
		session.Logon();
		RDOFolder contacts = session.GetDefaultFolder(rdoDefaultFolders.olFolderContacts);
		MAPIFolderClass folder = new MAPIFolderClass(contacts.EntryID, contacts.StoreID, OlItemType.olContactItem, contacts.Name);

		CommandBarsClass bars = CommandBarsClass.Outlook2003();
		ExplorerClass explorer = new ExplorerClass(bars, folder);
		ApplicationClass app = new ApplicationClass();
		DuplicateRemover.Connect.Instance.OnConnection(app, explorer);
		bars.RaiseOnUpdate();
		object[] selection = new object[Math.Min(nSelected, contacts.Items.Count)];
		for (int i = 0; i < selection.Length; i++)
			selection[i] = new ContactItemClass(contacts.Items[i + 1].EntryID, folder);
		explorer.SetSelection(selection);
		app.RaiseItemContextMenuDisplay(bars["Context Menu"], explorer.Selection);

		Print(bars["Menu Bar"], "");
		Print(bars["Standard"], "");
		Print(bars["Context Menu"], "");
		CommandBarButtonClass btn = bars.FindButton("Menu Bar", sParameter) ?? bars.FindButton("Standard", sParameter);
		Console.WriteLine("Click: " + (btn == null ? "no button " + sParameter : btn.Caption));
		if (btn != null)
			btn.RaiseClick();

		// Outlook's message loop, until the user has closed every window of the add-in
		Timer timer = new Timer { Interval = 1000 };
		timer.Tick += delegate
		{
			foreach (Form frm in Application.OpenForms)
				if (frm.Visible)
					return;
			Application.ExitThread();
		};
		timer.Start();
		Application.Run();
		DuplicateRemover.Connect.Instance.OnDisconnection();
	}

	static void Print(CommandBar bar, string sIndent)
	{
		foreach (CommandBarControl ctrl in (CommandBarControlsClass)bar.Controls)
		{
			Console.WriteLine(sIndent + ctrl.Caption + (ctrl.Parameter == "" ? "" : " [" + ctrl.Parameter + "]")
				+ (ctrl.Visible ? "" : " (hidden)") + (ctrl.Enabled ? "" : " (disabled)"));
			if (ctrl is CommandBarPopup popup)
				Print(popup.CommandBar, sIndent + "    ");
		}
	}
}
