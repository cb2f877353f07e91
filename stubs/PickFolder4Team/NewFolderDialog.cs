// Stands in for the native PickFolder4Team64.dll: its "new folder" dialog (the picker's New Folder button).
// A form named "NewFolderDialog": the text box "txtName", the item-type list "cbType",
// the parent-folder tree "tvParent" and the buttons "btnOK", "btnCancel". It only asks; the caller creates the folder.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Redemption;

namespace PickFolder4TeamStub
{
    internal sealed class NewFolderDialog : Form
    {
        private static readonly string[] s_asTypeNames = { "Mail and Post Items", "Calendar Items", "Contact Items", "Task Items", "Journal Items", "Note Items" };

        private readonly TextBox txtName;
        private readonly ComboBox cbType;
        private readonly TreeView tvParent;
        private readonly Button btnOK;
        private readonly Button btnCancel;
        private readonly List<int> m_lstTypes = new List<int>();

        public FolderInfo ParentFolder { get; private set; }
        public string FolderName { get; private set; }
        /// <summary>An rdoItemType.</summary>
        public int ItemType { get; private set; }

        /// <summary>The item types offered are those the flags allow (all when they allow none of them).</summary>
        public NewFolderDialog(RDOSession oSession, int nFlags, FolderInfo parent)
        {
            Name = "NewFolderDialog";
            Text = "Create New Folder";
            ClientSize = new Size(340, 420);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            txtName = new TextBox { Name = "txtName", Dock = DockStyle.Fill };
            cbType = new ComboBox { Name = "cbType", Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            tvParent = new TreeView { Name = "tvParent", Dock = DockStyle.Fill, HideSelection = false };
            btnOK = new Button { Name = "btnOK", Text = "OK", Width = 80 };
            btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Width = 80, DialogResult = DialogResult.Cancel };
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Fill, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            pnlButtons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            TableLayoutPanel tbl = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, Padding = new Padding(6) };
            tbl.Controls.Add(new Label { Text = "Name:", AutoSize = true });
            tbl.Controls.Add(txtName);
            tbl.Controls.Add(new Label { Text = "Folder contains:", AutoSize = true });
            tbl.Controls.Add(cbType);
            tbl.Controls.Add(new Label { Text = "Select where to place the folder:", AutoSize = true });
            tbl.Controls.Add(tvParent);
            tbl.Controls.Add(pnlButtons);
            for (int i = 0; i < tbl.Controls.Count; i++)
                tbl.RowStyles.Add(tbl.Controls[i] == tvParent ? new RowStyle(SizeType.Percent, 100) : new RowStyle(SizeType.AutoSize));
            Controls.Add(tbl);
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            for (int t = 0; t < s_asTypeNames.Length; t++)
                if ((nFlags & (1 << t)) != 0) m_lstTypes.Add(t);
            if (m_lstTypes.Count == 0)
                for (int t = 0; t < s_asTypeNames.Length; t++) m_lstTypes.Add(t);
            foreach (int t in m_lstTypes) cbType.Items.Add(s_asTypeNames[t]);

            new FolderTree(PickFlags.pffAllowAll).Fill(tvParent, oSession);
            TreeNode[] found = tvParent.Nodes.Find(parent.EntryID, true);
            if (found.Length > 0) tvParent.SelectedNode = found[0];
            int iType = m_lstTypes.IndexOf(parent.ItemType);
            cbType.SelectedIndex = iType >= 0 ? iType : 0;

            btnOK.Click += btnOK_Click;
            txtName.TextChanged += delegate { UpdateButtons(); };
            tvParent.AfterSelect += delegate { UpdateButtons(); };
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            btnOK.Enabled = txtName.Text.Trim().Length > 0 && tvParent.SelectedNode != null;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!btnOK.Enabled) return;
            ParentFolder = (FolderInfo)tvParent.SelectedNode.Tag;
            FolderName = txtName.Text.Trim();
            ItemType = m_lstTypes[cbType.SelectedIndex];
            DialogResult = DialogResult.OK;
        }

        /// <summary>The rdoDefaultFolders value that RDOFolders.Add takes for a folder of the item type.</summary>
        public static rdoDefaultFolders DefaultFolderOf(int nItemType)
        {
            switch ((rdoItemType)nItemType)
            {
                case rdoItemType.olAppointmentItem: return rdoDefaultFolders.olFolderCalendar;
                case rdoItemType.olContactItem: return rdoDefaultFolders.olFolderContacts;
                case rdoItemType.olTaskItem: return rdoDefaultFolders.olFolderTasks;
                case rdoItemType.olJournalItem: return rdoDefaultFolders.olFolderJournal;
                case rdoItemType.olNoteItem: return rdoDefaultFolders.olFolderNotes;
                default: return rdoDefaultFolders.olFolderInbox;
            }
        }
    }
}
