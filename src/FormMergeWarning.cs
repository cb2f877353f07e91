using System;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover {
	/// <summary>
	/// Warning shown before a Merge Conflicts run (CtlWizardPageWelcome): Yes goes on, No stays
	/// on the welcome page.
	/// </summary>
	internal partial class FormMergeWarning : Form {
		private const string dbgMODULENAME = "FormMergeWarning";

		public FormMergeWarning() {
			InitializeComponent();
			try {
				picIcon.Image = SystemIcons.Warning.ToBitmap();
				Globals.Lang.LocalizeForm(this);
			} catch (Exception ex) {
				Globals.Log.Error(dbgMODULENAME + ".FormMergeWarning", ex);
			}
		}
	}
}
