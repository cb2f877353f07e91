// Stands in for the native PickFolder4Team64.dll: its folder-picker dialog (PickFolder_DoModal3).
// A form named "PickFolderDialog": the tree "tvFolders" (node Name = entry ID, Tag = FolderInfo),
// the buttons "btnOK", "btnCancel" and, under pffShowNewButton, "btnNew". OK picks the selected node.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Redemption;

namespace PickFolder4TeamStub
{
    internal sealed class PickFolderDialog : Form
    {
        private readonly TreeView tvFolders;
        private readonly Button btnOK;
        private readonly Button btnCancel;
        private readonly Button btnNew;
        private readonly RDOSession m_oSession;
        private readonly int m_nFlags;
        private readonly FolderTree m_tree;

        /// <summary>The chosen folder, set when OK closes the dialog.</summary>
        public List<FolderInfo> Selection { get; private set; }

        /// <summary>preselected: entry and store IDs, in the order given; the last one becomes the selected node.</summary>
        public PickFolderDialog(RDOSession oSession, int nFlags, List<KeyValuePair<string, string>> preselected)
        {
            m_oSession = oSession;
            m_nFlags = nFlags;
            m_tree = new FolderTree(nFlags);
            Selection = new List<FolderInfo>();

            Name = "PickFolderDialog";
            Text = "Select Folder";
            ClientSize = new Size(360, 420);
            MinimumSize = new Size(260, 260);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            tvFolders = new TreeView { Name = "tvFolders", Dock = DockStyle.Fill, HideSelection = false };
            btnOK = new Button { Name = "btnOK", Text = "OK", Width = 80 };
            btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Width = 80, DialogResult = DialogResult.Cancel };
            btnNew = new Button { Name = "btnNew", Text = "New Folder...", Width = 100, Visible = (nFlags & PickFlags.pffShowNewButton) != 0 };
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            pnlButtons.Controls.AddRange(new Control[] { btnCancel, btnOK, btnNew });
            Controls.Add(tvFolders);
            Controls.Add(pnlButtons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            btnOK.Click += btnOK_Click;
            btnNew.Click += btnNew_Click;
            tvFolders.AfterSelect += delegate { UpdateButtons(); };

            m_tree.Fill(tvFolders, oSession);
            foreach (KeyValuePair<string, string> kv in preselected)
            {
                TreeNode[] found = tvFolders.Nodes.Find(kv.Key, true);
                if (found.Length > 0) tvFolders.SelectedNode = found[0];
            }
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            btnOK.Enabled = tvFolders.SelectedNode != null && ((FolderInfo)tvFolders.SelectedNode.Tag).Selectable;
            btnNew.Enabled = tvFolders.SelectedNode != null;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (tvFolders.SelectedNode == null || !((FolderInfo)tvFolders.SelectedNode.Tag).Selectable) return;
            Selection = new List<FolderInfo> { (FolderInfo)tvFolders.SelectedNode.Tag };
            DialogResult = DialogResult.OK;
        }

        /// <summary>Creates a subfolder of the selected folder and selects it.</summary>
        private void btnNew_Click(object sender, EventArgs e)
        {
            TreeNode parent = tvFolders.SelectedNode;
            if (parent == null) return;
            using (NewFolderDialog frm = new NewFolderDialog(m_oSession, m_nFlags, (FolderInfo)parent.Tag))
            {
                if (frm.ShowDialog(this) != DialogResult.OK) return;
                RDOFolder f;
                try
                {
                    f = frm.ParentFolder.Folder.Folders.Add(frm.FolderName, NewFolderDialog.DefaultFolderOf(frm.ItemType));
                }
                catch (COMException ex)
                {
                    MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                TreeNode[] found = tvFolders.Nodes.Find(frm.ParentFolder.EntryID, true);
                TreeNode n = found.Length > 0 ? m_tree.Add(found[0], f) : null;
                if (n != null) tvFolders.SelectedNode = n;
            }
        }
    }
}
