using System;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover
{
    /// <summary>
    /// The "freeversionprocess" page of FormWizard2: the done page goes here instead of to the
    /// "progress" page when "Remove duplicates" is chosen in the free version. It says that the
    /// free version only shows the duplicates and offers to buy and to activate. Next goes on
    /// without removing (junk contacts, else similar contacts, as the done page does); once the
    /// licence allows it, Next removes the duplicates on the "progress" page. Back returns to the
    /// done page.
    /// </summary>
    partial class CtlWizard2PageFreeVersionProcess : CtlWizardPageBase
    {
        private const string dbgMODULENAME = "CtlWizard2PageFreeVersionProcess";

        private CtlWizardBase.TWizardButtonProps m_propsNext;

        public CtlWizard2PageFreeVersionProcess(CtlWizardBase wizard, string key)
            : base(wizard, key)
        {
            InitializeComponent();

            lblFound.Text = "";
            lblNextHint.Text = "";
            picBanner.Cursor = WinApi.CursorHand;
        }

        public override void OnPageLocalized()
        {
            picBanner.Image = FreeVersionBanner_784x80;
        }

        public override void OnPageEnter()
        {
            try
            {
                m_propsNext = m_wizard.GetWizardButtonProps(EWizardButton.wbNext);

                // The history was reset on the way here; Back returns to the done page.
                ButtonBase btnBack = m_wizard.GetWizardButton(EWizardButton.wbBack);
                btnBack.Visible = true;
                btnBack.Enabled = true;

                InitPage();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnPageEnter", ex);
            }
        }

        public override void OnPageLeave(bool bWizardClosing)
        {
            if (bWizardClosing)
                return;
            try
            {
                if (m_propsNext != null)
                {
                    m_wizard.SetWizardButtonProps(EWizardButton.wbNext, m_propsNext);
                    m_propsNext = null;
                }
                m_wizard.UpdateLayout();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnPageLeave", ex);
            }
        }

        public override void OnActivateProduct()
        {
            InitPage();
        }

        public override bool OnWizardButtonClick(EWizardButton eBtn)
        {
            switch (eBtn)
            {
                case EWizardButton.wbNext:
                    OnNextClick();
                    return true;
                case EWizardButton.wbBack:
                    // The history was reset on the way here; the done page shows the same search
                    // result again (Progress_nMode is still epmSearching).
                    m_wizard.ShowNextPage("done", true);
                    return true;
                default:
                    return false;
            }
        }

        private bool IsLicensed { get { return Globals.Lib.GetRest() == 0; } }

        private void InitPage()
        {
            bool bLicensed = IsLicensed;
            int cDuplicates = Wizard.fp.Stats.Duplicates + Wizard.fp.StatsDL_cMembersDuplicates;

            m_wizard.Text = lang["FormCaption"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
            lblFound.Text = lang["Found"].Replace("%d", cDuplicates.ToString());
            lblNextHint.Text = lang[bLicensed ? "NextHint_Licensed" : "NextHint_Free"];

            ButtonBase btnNext = m_wizard.GetWizardButton(EWizardButton.wbNext);
            btnNext.Text = " " + lang[bLicensed ? "Next_Licensed" : "Next_Free"] + " ";
            // As on the done page: at least as wide as Cancel, wider for a longer text.
            btnNext.Width = m_wizard.GetWizardButton(EWizardButton.wbCancel).Width;
            btnNext.AutoSize = true;
            btnNext.Visible = true;
            btnNext.Enabled = true;

            btnBuy.Enabled = !bLicensed;
            btnActivate.Enabled = !bLicensed;
            picBanner.Visible = !bLicensed;

            m_wizard.UpdateLayout();
        }

        private void OnNextClick()
        {
            try
            {
                if (IsLicensed)
                {
                    // The progress page removes the duplicates (Wizard.DR.Process checks the
                    // licence again).
                    m_wizard.ShowNextPage("progress", true);
                }
                else if (Wizard.fp.oFoundJunks != null && Wizard.fp.oFoundJunks.Items.Count > 0)
                {
                    CtlWizard2PageDone.ShowFoundJunks(m_wizard);
                }
                else
                {
                    CtlWizard2PageDone.SearchSimilars(m_wizard);
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".OnNextClick", ex);
            }
        }

        private void btnBuy_Click(object sender, EventArgs e)
        {
            Globals.BuyOnline(EBuyOnlineUtmContent.UIDialog);
        }

        private void btnActivate_Click(object sender, EventArgs e)
        {
            try
            {
                Globals.Lib.Activate();
                InitPage();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".btnActivate_Click", ex);
            }
        }

        private void picBanner_Click(object sender, EventArgs e)
        {
            Globals.BuyOnline(EBuyOnlineUtmContent.UIBanner);
        }
    }
}
