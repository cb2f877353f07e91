using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover {
	/// <summary>
	/// Hidden helper form (Globals.frmDummy): a wizard window that hands over to another window
	/// calls ShowForm* and closes itself; the next window is opened from the message queue, after
	/// the current one has closed (and after a modal one has left its ShowDialog).
	/// </summary>
	internal partial class FormDummy : Form {
		private const string dbgMODULENAME = "FormDummy";

		/// <summary>
		/// The window waiting to be opened. PickFolder to MergeCustomContact are the windows that
		/// Wizard.IsWizardRunning counts as a running wizard; this form opens none of them.
		/// </summary>
		public enum EShowForm {
			None,
			Wizard,
			Wizard2,
			Wizard3,
			MergeSimilars,
			Progress,
			PickFolder,
			PickContact,
			ConfigEditor,
			Logs,
			MergeCustomContact,
		}

		public FormDummy() {
			InitializeComponent();
			// The handle is made now, so that BeginInvoke works before the form is ever shown.
			IntPtr hwnd = Handle;
		}

		public EShowForm FormToShow { get; private set; }

		/// <summary>
		/// Hidden for good: it is never shown.
		/// </summary>
		protected override void SetVisibleCore(bool value) {
			base.SetVisibleCore(false);
		}

		/// <summary>
		/// Opens wizard 1 on sPageKey with the history stkHistory, at the place of rcWizard (or
		/// centred on prcParent).
		/// </summary>
		public void ShowFormWizard(string sPageKey, Stack<string> stkHistory, Rectangle rcWizard, Rectangle? prcParent, bool bBackVistaForceVisible) {
			Post(EShowForm.Wizard, () => ShowWizardForm(new FormWizard(null, sPageKey, stkHistory, null, rcWizard, prcParent), bBackVistaForceVisible));
		}

		/// <summary>
		/// Opens wizard 2 (contacts) like ShowFormWizard.
		/// </summary>
		public void ShowFormWizard2(string sPageKey, Stack<string> stkHistory, Rectangle rcWizard, Rectangle? prcParent, bool bBackVistaForceVisible) {
			Post(EShowForm.Wizard2, () => ShowWizardForm(new FormWizard2(null, sPageKey, stkHistory, null, rcWizard, prcParent), bBackVistaForceVisible));
		}

		/// <summary>
		/// Opens the advanced (DK) wizard on a new profile for the session sProfileName, at the
		/// place of rectWizard2 (the wizard that closed). bDelaySearch and ptHint are taken for
		/// the callers' named arguments; they pass null.
		/// </summary>
		public void ShowFormWizard3(string sProfileName, EntryStoreID folderID, EntryStoreID explorerFolderID, object tagWizard,
			FormWizard3.EPageKey? wpStartPage = null, bool? bDelaySearch = null, Point? ptHint = null, Rectangle? rectWizard2 = null) {
			Post(EShowForm.Wizard3, () => {
				FormToShow = EShowForm.None;
				EWizardResult eResult = Wizard.ShowNewProfile(sProfileName, folderID, explorerFolderID, tagWizard, wpStartPage, null, rectWizard2);
				if (eResult != EWizardResult.Running)
					Globals.Log.Warning(dbgMODULENAME + ".ShowFormWizard3", eResult.ToString());
			});
		}

		/// <summary>
		/// Opens the merge form of the similar contacts found (Wizard.fp.sc), centred on rc
		/// inside the screen's working area.
		/// </summary>
		public void ShowFormMergeSimilars(Rectangle rc) {
			Post(EShowForm.MergeSimilars, () => ShowForm(new FormMergeSimilars(), rc));
		}

		/// <summary>
		/// Opens the review form of the DK search (Wizard.DR was set up by the caller), centred on rc
		/// inside the screen's working area.
		/// </summary>
		public void ShowFormProgress(Rectangle rc) {
			Post(EShowForm.Progress, () => ShowForm(new FormProgress(), rc));
		}

		private void Post(EShowForm eForm, MethodInvoker show) {
			FormToShow = eForm;
			BeginInvoke(new MethodInvoker(() => {
				// show() clears FormToShow before the window shows; a window that hands over
				// again while it is shown (modal) sets it anew.
				try {
					show();
				} catch (Exception ex) {
					Globals.Log.Error(dbgMODULENAME + ".Show" + eForm.ToString(), ex);
					FormToShow = EShowForm.None;
					// The closed window left the wizard running (CloseWizard(false)): end it.
					Wizard.fp.eWizardResult = EWizardResult.errUnknown;
					Wizard._RunWizard_Done();
				}
			}));
		}

		private void ShowWizardForm(CtlWizardBase frmWizard, bool bBackVistaForceVisible) {
			frmWizard.btnBackVista_ForceVisible = bBackVistaForceVisible;
			FormToShow = EShowForm.None;
			if (frmWizard.IsFirstPageModal()) {
				if (Wizard.fp.wndOwner_IsValid())
					frmWizard.ShowDialog(Wizard.fp.wndOwner);
				else
					frmWizard.ShowDialog();
			} else
				frmWizard.Show();
		}

		private void ShowForm(Form frm, Rectangle rc) {
			frm.StartPosition = FormStartPosition.Manual;
			WinApi.CenterOn(frm.Handle, rc);
			FormToShow = EShowForm.None;
			if (Wizard.fp.nModalMode == EWizardModalMode.wmmModeless)
				frm.Show();
			else if (Wizard.fp.wndOwner_IsValid())
				frm.ShowDialog(Wizard.fp.wndOwner);
			else
				frm.ShowDialog();
		}
	}
}
