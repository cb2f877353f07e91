/*
 * Lets the user reorder the wizard's selected folders into a search priority. On entering the page
 * the list view is filled from Data.SelectedFolders, and each item's Tag holds its FolderInfo. The
 * four move buttons and column-header sorts rearrange those items and set m_bDirty. When Next or
 * Back is pressed, ApplyData copies the list order back into Data.SelectedFolders. Button states
 * are recomputed through a short timer after selection changes, so they reflect the selection once
 * it has settled.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Redemption;

namespace DuplicateRemover
{
    partial class CtlWizard3PageFoldersPriority : CtlWizardPageBase
    {
        const string MODULENAME = ".CtlWizard3PageFoldersPriority";

        /// <summary>
        /// Set by moves and sorts; cleared on page entry and after ApplyData writes back. While it
        /// is false, ApplyData leaves Data.SelectedFolders untouched.
        /// </summary>
        bool m_bDirty;

        /// <summary>
        /// Casts the base wizard on every access, so hosting this page in any other wizard type
        /// throws InvalidCastException here.
        /// </summary>
        FormWizard3 Wizard { get { return (FormWizard3)m_wizard; } }
        FormWizard3Classes.CData Data { get { return Wizard.Data; } }
        RDOSession rdoSession { get { return Wizard.rdoSession; } }
        public CtlWizard3PageFoldersPriority(FormWizard3 wizard) : base(wizard, FormWizard3.EPageKey.FoldersPriority.ToString())
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns false only when an exception was caught and logged; a clean page returns true
        /// without writing anything.
        /// </summary>
        bool ApplyData(bool bOnNext)
        {
            try
            {
                // SelectedFolders is rebuilt from the list order only after a move or sort, so the item
                // order here becomes the search priority.
                if (m_bDirty)
                {
                    int count = lvFolders.Items.Count;
                    // An empty list stores null rather than a zero-length array in
                    // SelectedFolders.
                    var folders = (count <= 0) ? null : new CtlOutlookFolders.FolderInfo[count];
                    for (int i = 0; i < count; i++)
                        folders[i] = (CtlOutlookFolders.FolderInfo)lvFolders.Items[i].Tag;
                    Data.SelectedFolders = folders;

                    m_bDirty = false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(MODULENAME + ".ApplyData", ex);
                return false;
            }
        }

        public override void OnPageLocalized()
        {
            try
            {
                lvFolders.Columns[0].Text = lang["colName"];
                lvFolders.Columns[1].Text = lang["colPath"];
            }
            catch (Exception ex)
            {
                Globals.Log.Error(MODULENAME + ".OnPageLocalized", ex);
            }
        }
        public override void OnPageEnter()
        {
            try
            {
                Wizard.SetFormText(2, lang["PageCaption"]);

                lvFolders.Items.Clear();
                // Sizing to the headers first records the minimum width each header needs. After
                // sizing to content, narrower columns are widened back; for example, a header
                // width of 120 and a content width of 80 leaves 120.
                lvFolders.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
                int nColnameWidth = lvFolders.Columns[0].Width;
                int nColpathWidth = lvFolders.Columns[1].Width;

                if (Data.SelectedFoldersCount > 0)
                {
                    for (int i = 0, count = Data.SelectedFoldersCount; i < count; i++)
                    {
                        var folder = Data.SelectedFolders[i];
                        var item = lvFolders.Items.Add(folder.Key, folder.Name, -1);
                        // The Tag is the only link from an item back to its FolderInfo; ApplyData
                        // and LVComparer both cast it back.
                        item.Tag = folder;
                        item.SubItems.Add(folder.Path);
                    }
                    lvFolders.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                    if (lvFolders.Columns[0].Width < nColnameWidth) lvFolders.Columns[0].Width = nColnameWidth;
                    if (lvFolders.Columns[1].Width < nColpathWidth) lvFolders.Columns[1].Width = nColpathWidth;

                    // Selecting the first item starts the delayed refresh timer. The immediate
                    // RefreshButtons(false) below switches that timer off and sets the buttons at
                    // once.
                    lvFolders.Items[0].Selected = true;
                    lvFolders.Items[0].Focused = true;
                }

                RefreshButtons(false);

                // Cleared because the list now exactly mirrors Data, so leaving without changes
                // writes nothing.
                m_bDirty = false;

                UpdateTrialControls();

                // BeginInvoke queues the focus call, so it runs after OnPageEnter and the caller's
                // code have returned rather than during entry.
                BeginInvoke(new Globals.SimpleDelegate(() => { OnPageAfterEnter(); }));
            }
            catch (Exception ex)
            {
                Globals.Log.Error(MODULENAME + ".OnPageEnter", ex);
            }
        }

        void OnPageAfterEnter()
        {
            lvFolders.Focus();
        }
        public override void OnPageLeave(bool bWizardClosing)
        {

        }
        public override bool OnWizardButtonClick(EWizardButton eBtn)
        {
            try
            {
                switch (eBtn)
                {
                    case EWizardButton.wbNext:
                        // On failure the page stays put, yet true is still returned.
                        if (ApplyData(true))
                            Wizard.ShowNextPage(FormWizard3.EPageKey.Props, false);
                        return true;
                        
                    case EWizardButton.wbBack:
                        {
                            // Saves any reordering before going back, so it is kept if the user
                            // returns to this page.
                            ApplyData(false);
                            return false;
                        }
                }
                return false;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(MODULENAME + ".OnWizardButtonClick", ex, eBtn.ToString());
                return false;
            }
        }
        public override void OnWizardClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {

        }
        public override void OnActivateProduct()
        {
            UpdateTrialControls();
        }
        void UpdateTrialControls()
        {
            // A GetRest() result of 0 counts as activated; any other value shows the Activate
            // button, and the layout is redone to fit it.
            bool bActivated = Globals.Lib.GetRest() == 0;

            //  ActivateBar
            m_wizard.GetWizardButton(EWizardButton.wbActivate).Visible = !bActivated;
            m_wizard.UpdateLayout();
        }

        //
        //  Global UI events
        //
        private void lvFolders_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // A single change of selection can raise this event more than once, for the old item
            // and then for the new one. Delaying lets the buttons be computed once from the final
            // selection.
            RefreshButtons(true);
        }
        private void RefreshButtons_Tick(object sender, EventArgs e)
        {
            RefreshButtons(false);
        }
        /// <summary>
        /// With bDelayed, the timer is switched off and on again, which restarts its
        /// one-millisecond wait; the tick calls back with false, and that switches the timer off,
        /// so it fires only once. For example, with 3 items: index 0 disables Top and Up; index 2
        /// disables Down and Bottom; no selection (i = -1) disables all four.
        /// </summary>
        void RefreshButtons(bool bDelayed)
        {
            tmrRefreshButtons.Enabled = false;
            if (bDelayed)
            {
                tmrRefreshButtons.Enabled = true;
                return;
            }

            try
            {
                var lvi = (lvFolders.SelectedItems.Count > 0) ? lvFolders.SelectedItems[0] : null;
                int i = (lvi != null) ? lvi.Index : -1;
                int count = lvFolders.Items.Count;

                btnTop.Enabled = (i > 0);
                btnUp.Enabled = (i > 0);
                btnBottom.Enabled = (i >= 0 && i < count - 1);
                btnDown.Enabled = (i >= 0 && i < count - 1);
            }
            catch (Exception ex)
            {
                Globals.Log.Error(MODULENAME + ".RefreshButtons", ex);
            }
        }

        private void btnTop_Click(object sender, EventArgs e)
        {
            MoveSelectedItem(EMoveTo.Top);
        }
        private void btnUp_Click(object sender, EventArgs e)
        {
            MoveSelectedItem(EMoveTo.Up);
        }
        private void btnDown_Click(object sender, EventArgs e)
        {
            MoveSelectedItem(EMoveTo.Down);
        }
        private void btnBottom_Click(object sender, EventArgs e)
        {
            MoveSelectedItem(EMoveTo.Bottom);
        }
        enum EMoveTo { Top, Bottom, Up, Down }
        void MoveSelectedItem(EMoveTo moveTo)
        {
            try
            {
                var lvi = (lvFolders.SelectedItems.Count > 0) ? lvFolders.SelectedItems[0] : null;
                int indFrom = (lvi != null) ? lvi.Index : -1;
                // indTo stays equal to indFrom when nothing is selected or the item is already at
                // the requested edge. Example: with 4 items and index 1 selected, Bottom gives
                // indTo 3.
                int indTo = indFrom;
                if (lvi != null) switch (moveTo)
                    {
                        case EMoveTo.Top: if (indFrom > 0) indTo = 0; break;
                        case EMoveTo.Up: if (indFrom > 0) indTo = indFrom - 1; break;
                        case EMoveTo.Bottom: if (indFrom < lvFolders.Items.Count - 1) indTo = lvFolders.Items.Count - 1; break;
                        case EMoveTo.Down: if (indFrom < lvFolders.Items.Count - 1) indTo = indFrom + 1; break;
                        default: Globals.Log.Assert(false, MODULENAME + ".MoveSelectedItem", "moveTo"); break;
                    }

                if (indFrom == indTo)
                {
                    RefreshButtons(false);
                    return;
                }

                // The same ListViewItem object is reinserted, so its Tag and subitems travel with
                // it. For example, with A,B,C,D and B moved Down: removal leaves A,C,D, and
                // inserting at 2 gives A,C,B,D.
                lvFolders.Items.RemoveAt(indFrom);
                lvi = lvFolders.Items.Insert(indTo, lvi);
                lvi.EnsureVisible();
                // Reselecting also raises ItemSelectionChanged, which schedules the button refresh
                // for the new position.
                lvi.Selected = true;
                lvi.Focused = true;

                // Moves and column-click sorts both mark the page dirty, so ApplyData writes the
                // shown order back.
                m_bDirty = true;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(MODULENAME + ".MoveSelectedItem", ex);
            }
        }

        private void lvFolders_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {
                // Column 0 sorts by name; any other column sorts by path.
                bool bSortByName = (e.Column == 0);

                var lvic = new LVComparer { ByPath = !bSortByName };

                lvFolders.ListViewItemSorter = lvic;
                lvFolders.Sort();
                m_bDirty = true;
                // The sorter is removed straight after sorting so that later moves keep the
                // positions the user chooses instead of being sorted again.
                lvFolders.ListViewItemSorter = null;
            }
            catch (Exception ex)
            {
                Globals.Log.Error(MODULENAME + ".lvFolders_ColumnClick", ex);
            }
        }

        //
        //  Comparers
        //

        class LVComparer : IComparer
        {
            /// <summary>
            /// ColumnClick always sets this through the initializer, so the constructor's default
            /// of true matters only for other callers.
            /// </summary>
            public bool ByPath { get; set; }
            public LVComparer(bool byPath = true) { ByPath = byPath; }

            /// <summary>
            /// Every item compared must carry a FolderInfo Tag, or the casts throw; the ordering
            /// itself comes from CmpByName or CmpByPath.
            /// </summary>
            public int Compare(object x, object y)
            {
                var fx = (CtlOutlookFolders.FolderInfo)((ListViewItem)x).Tag;
                var fy = (CtlOutlookFolders.FolderInfo)((ListViewItem)y).Tag;

                if (!ByPath)
                    return CtlOutlookFolders.FolderInfo.CmpByName(fx, fy);

                return CtlOutlookFolders.FolderInfo.CmpByPath(fx, fy);
            }
        }
    }
}
