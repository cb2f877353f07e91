using System.Windows.Forms;

namespace DuplicateRemover
{
    /// <summary>
    /// Debug window that shows a text (a log, a list) read-only, to read or copy. The debug
    /// windows that only show a text are this form with their own caption and text
    /// (FormDebugDuplicates, FormDebugJunkContacts, Globals.ShowDebugForm).
    /// </summary>
    internal partial class FormDebugText : Form
    {
        private const string dbgMODULENAME = "FormDebugText";

        public FormDebugText()
        {
            InitializeComponent();
        }

        public FormDebugText(string sCaption, string sText)
            : this()
        {
            SetText(sCaption, sText);
        }

        /// <summary>
        /// Shows sText (lines ended by "\n" or "\r\n") under the caption sCaption.
        /// </summary>
        protected void SetText(string sCaption, string sText)
        {
            Text = sCaption + " (DEBUG)";
            txtText.Text = (sText ?? string.Empty).Replace("\r\n", "\n").Replace("\n", "\r\n");
            txtText.Select(0, 0);
        }
    }
}
