using System;
using System.Windows.Forms;
using Redemption;

namespace DuplicateRemover
{
    /// <summary>
    /// Dialog of the actions page of the advanced wizard: picks the categories that the
    /// "mark with category" action sets. It lists the session's master categories and the chosen
    /// ones that are not among them; a new name can be added.
    /// </summary>
    internal partial class FormCategories : Form
    {
        private const string dbgMODULENAME = "FormCategories";

        private CCategories m_categories;

        public FormCategories(RDOSession rdoSession, CCategories categories)
        {
            InitializeComponent();

            Globals.Lang.LocalizeForm(this);
            this.Scale(WinApi.PrimaryDPIScaleFactor);

            try
            {
                CCategories master = CCategories.GetMasterCategories(rdoSession);
                for (int i = 0; i < master.Count; i++)
                {
                    clbCategories.Items.Add(master[i], categories.Find(master[i]) >= 0);
                }
                // Chosen categories that the session doesn't know (yet) stay in the list, checked.
                for (int i = 0; i < categories.Count; i++)
                {
                    if (FindItem(categories[i]) < 0)
                    {
                        clbCategories.Items.Add(categories[i], true);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".ctor", ex);
            }
            RefreshButtons();
        }

        /// <summary>
        /// The checked categories, in list order, once OK is clicked.
        /// </summary>
        public CCategories Categories
        {
            get { return m_categories; }
        }

        private int FindItem(string sCategory)
        {
            for (int i = 0; i < clbCategories.Items.Count; i++)
            {
                if (string.Compare((string)clbCategories.Items[i], sCategory, true) == 0)
                    return i;
            }
            return -1;
        }

        private void RefreshButtons()
        {
            btnAdd.Enabled = txtNew.Text.Trim().Length > 0;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                string sCategory = txtNew.Text.Trim();
                if (sCategory.Length == 0)
                    return;
                // A name that is listed already is only checked.
                int i = FindItem(sCategory);
                if (i < 0)
                    i = clbCategories.Items.Add(sCategory);
                clbCategories.SetItemChecked(i, true);
                clbCategories.SelectedIndex = i;
                txtNew.Text = string.Empty;
                RefreshButtons();
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".btnAdd_Click", ex);
            }
        }

        private void txtNew_TextChanged(object sender, EventArgs e)
        {
            RefreshButtons();
        }

        private void txtNew_Enter(object sender, EventArgs e)
        {
            // While a new name is typed, Enter adds it instead of closing the dialog.
            AcceptButton = btnAdd;
        }

        private void txtNew_Leave(object sender, EventArgs e)
        {
            AcceptButton = btnOK;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                CCategories categories = new CCategories();
                foreach (object item in clbCategories.CheckedItems)
                {
                    categories.Add((string)item);
                }
                m_categories = categories;
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(dbgMODULENAME + ".btnOK_Click", ex);
            }
        }
    }
}
