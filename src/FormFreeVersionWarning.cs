using System;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover
{
    /// <summary>
    /// Shown by CForms.ShowBuyFullVersion in the free version: the free version shows what it finds
    /// but changes no data. Buy opens the online shop (Globals.BuyOnline with the caller's UTM
    /// content), Activate runs the licence activation (Globals.Lib.Activate); the dialog closes
    /// with OK once the licence is active. The caller reads the licence state itself.
    /// </summary>
    partial class FormFreeVersionWarning : Form
    {
        private const string dbgMODULENAME = "FormFreeVersionWarning";

        private EBuyOnlineUtmContent m_eUtmContent;

        public FormFreeVersionWarning(EBuyOnlineUtmContent eUtmContent)
        {
            m_eUtmContent = eUtmContent;
            InitializeComponent();

            Globals.Lang.LocalizeForm(this);
            Text = Globals.Lang["LID_TITLE"];
            picIcon.Image = SystemIcons.Information.ToBitmap();
        }

        private void btnBuy_Click(object sender, EventArgs e)
        {
            Globals.BuyOnline(m_eUtmContent);
        }

        private void btnActivate_Click(object sender, EventArgs e)
        {
            try
            {
                Globals.Lib.Activate();
                if (Globals.Lib.GetRest() == 0)
                    DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".btnActivate_Click", ex);
            }
        }
    }
}
