using System;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover
{
    /// <summary>
    /// Asks before the junk contacts marked for deletion are deleted (CForms.ShowDeleteJunkWarning);
    /// Yes goes on. "Don't show again" with Yes turns Options.ShowDeleteJunkWarning off.
    /// </summary>
    partial class FormDeleteJunkWarning : Form
    {
        private const string dbgMODULENAME = "FormDeleteJunkWarning";

        public FormDeleteJunkWarning()
        {
            InitializeComponent();

            Globals.Lang.LocalizeForm(this);
            picIcon.Image = SystemIcons.Warning.ToBitmap();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            try
            {
                if (DialogResult == DialogResult.Yes && chkDontShow.Checked)
                    Globals.Options.ShowDeleteJunkWarning = false;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnFormClosed", ex);
            }
            base.OnFormClosed(e);
        }
    }
}
