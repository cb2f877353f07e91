using System;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover
{
    /// <summary>
    /// The Yes/No questions of the similar-contacts wizard. The two questions of the finish page
    /// (EFormMsgbox) have a "don't ask again" check box: answered No with it checked, the option
    /// Options.ShowSkippedSimilarsQuestion / ShowEmptyContactsQuestion is turned off, and later
    /// calls answer No without asking unless forced.
    /// </summary>
    internal partial class FormMsgbox : Form
    {
        private const string dbgMODULENAME = "FormMsgbox";

        private EFormMsgbox? m_peMsgbox;
        private Rectangle? m_prcParent;

        private FormMsgbox(EFormMsgbox? peMsgbox, string sTextKey, Rectangle? prcParent)
        {
            InitializeComponent();

            Globals.Lang.LocalizeForm(this);
            m_peMsgbox = peMsgbox;
            m_prcParent = prcParent;
            Text = Globals.Lang["LID_TITLE"];
            picIcon.Image = SystemIcons.Question.ToBitmap();
            chkDontAsk.Visible = peMsgbox.HasValue;

            // The label keeps its width and grows with the text; the buttons go below the check
            // box, or below the label when the question has no check box.
            lblText.Text = lang[sTextKey];
            Size szText = TextRenderer.MeasureText(lblText.Text, lblText.Font, new Size(lblText.Width, int.MaxValue), TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
            int nGrow = Math.Max(0, szText.Height - lblText.Height);
            lblText.Height += nGrow;
            chkDontAsk.Top += nGrow;
            int nGap = btnYes.Top - chkDontAsk.Bottom;
            int dy = (peMsgbox.HasValue ? chkDontAsk.Bottom : lblText.Bottom) + nGap - btnYes.Top;
            btnYes.Top += dy;
            btnNo.Top += dy;
            ClientSize = new Size(ClientSize.Width, ClientSize.Height + dy);
        }

        /// <summary>
        /// Asks whether the search goes on with the suggested (only similar) contacts after the
        /// strict ones (Wizard.SC). Centred on prcWizard, else on the active window. No answer of
        /// this question is stored, so it is always asked; bForce changes nothing.
        /// </summary>
        public static DialogResult ShowSuggestedStageQuestion(Rectangle? prcWizard, bool bForce)
        {
            return Show_(null, "SuggestedStageQuestion", prcWizard);
        }

        /// <summary>
        /// Asks on the finish page whether the skipped groups of similar contacts are searched
        /// again. No, without asking, when the user turned the question off and bForce is false.
        /// </summary>
        public static DialogResult ShowSkippedSimilarsQuestion(bool bForce)
        {
            if (!bForce && !Globals.Options.ShowSkippedSimilarsQuestion)
                return DialogResult.No;
            return Show_(EFormMsgbox.SkippedSimilarsQuestion, "SkippedSimilarsQuestion", null);
        }

        /// <summary>
        /// Asks on the finish page whether the contacts without name and company that the search
        /// passed over are looked at with the junk contacts wizard. No, without asking, when the
        /// user turned the question off and bForce is false.
        /// </summary>
        public static DialogResult ShowEmptyContactsQuestion(bool bForce)
        {
            if (!bForce && !Globals.Options.ShowEmptyContactsQuestion)
                return DialogResult.No;
            return Show_(EFormMsgbox.SkippedEmptiesQuestion, "SkippedEmptiesQuestion", null);
        }

        private static DialogResult Show_(EFormMsgbox? peMsgbox, string sTextKey, Rectangle? prcParent)
        {
            try
            {
                using (FormMsgbox frm = new FormMsgbox(peMsgbox, sTextKey, prcParent))
                {
                    IWin32Window owner = WinApi.GetActiveWin32Window(true);
                    if (prcParent.HasValue)
                        frm.StartPosition = FormStartPosition.Manual;
                    else if (owner == null)
                        frm.StartPosition = FormStartPosition.CenterScreen;
                    return frm.ShowDialog(owner);
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".Show_", ex);
                return DialogResult.No;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (m_prcParent.HasValue)
                WinApi.CenterOn(Handle, m_prcParent.Value);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            try
            {
                if (DialogResult == DialogResult.No && m_peMsgbox.HasValue && chkDontAsk.Checked)
                {
                    switch (m_peMsgbox.Value)
                    {
                        case EFormMsgbox.SkippedSimilarsQuestion:
                            Globals.Options.ShowSkippedSimilarsQuestion = false;
                            break;
                        case EFormMsgbox.SkippedEmptiesQuestion:
                            Globals.Options.ShowEmptyContactsQuestion = false;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnFormClosed", ex);
            }
            base.OnFormClosed(e);
        }
    }
}
