/*
 * Lets a user pick two Outlook items from the active explorer's selection as an original and a
 * duplicate, shows a one-line description of each, and offers merge options for the pair. Each
 * item is held only as an entry ID plus store ID; an empty entry ID means the slot is unset. The
 * selection routine fills one slot, keeps both slots on the same Outlook item type through
 * m_nItemType, then calls RefreshItems, which reopens both items through the add-in's Redemption
 * session to rebuild their text and enable Merge. Merge opens a context menu whose four entries
 * call DoMerge with different flag pairs.
 */
using System;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;
using Redemption;

namespace DuplicateRemover
{
    internal partial class FormDebugManualMerge : Form
    {
        /// <summary>
        /// -1 means no item type chosen yet; otherwise it holds an OlItemType value cast to int,
        /// which SetItemFromExplorerSelection compares against the type of each newly picked item.
        /// </summary>
        private int m_nItemType = -1;
        /// <summary>
        /// An item is identified by its entry ID and store ID together, and the sameness checks
        /// compare both, so each ID field pairs with the store field below it.
        /// </summary>
        private string m_OriginalEntryID = "";
        private string m_OriginalStoreID = "";
        private string m_DuplicateEntryID = "";
        private string m_DuplicateStoreID = "";

        public FormDebugManualMerge()
        {
            InitializeComponent();
        }

        private void FormDebugManualMerge_Load(object sender, EventArgs e)
        {
            m_nItemType = -1;

            // Reusing the set-both handler means that opening the dialog while two items are
            // selected in the explorer fills both slots at once.
            btnSetBothItems_Click(sender,  e);
        }

        private void btnMerge_Click(object sender, EventArgs e)
        {
            // The menu opens at the cursor's screen position as reported by WinApi.GetCursorPos,
            // not anchored to the button.
            mnuMergeMenu.Show(WinApi.GetCursorPos());
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnSetItem1_Click(object sender, EventArgs e)
        {
            SetItemFromExplorerSelection(true);
        }

        private void btnSetItem2_Click(object sender, EventArgs e)
        {
            SetItemFromExplorerSelection(false);
        }

        private void btnSwap_Click(object sender, EventArgs e)
        {
            // Swap entryids and text
            string strTemp = m_OriginalEntryID;
            // Only fields and text are exchanged; m_nItemType stays as it is and RefreshItems is
            // not called, since both slots already hold items of one type.
            m_OriginalEntryID = m_DuplicateEntryID;
            m_DuplicateEntryID = strTemp;

            strTemp = m_OriginalStoreID;
            m_OriginalStoreID = m_DuplicateStoreID;
            m_DuplicateStoreID = strTemp;

            strTemp = txtItem1.Text;
            txtItem1.Text = txtItem2.Text;
            txtItem2.Text = strTemp;
        }

        private void btnSetBothItems_Click(object sender, EventArgs e)
        {
            // Clearing first ensures that IDs left from an earlier pick do not survive when the
            // selection now holds fewer items.
            btnClear_Click(sender,  e);
            // Set original item - first, fail silently
            SetItemFromExplorerSelection(true, 1, true);
            // Then second, also silently
            if (m_OriginalEntryID.Length > 0)
            {
                // The second pick is tried only if the first produced an original; with one
                // selected item, Count 1 is less than index 2, so the silent call returns and the
                // duplicate stays empty.
                SetItemFromExplorerSelection(false, 2, true);
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            m_nItemType = -1;
            m_OriginalEntryID = "";
            m_OriginalStoreID = "";
            m_DuplicateEntryID = "";
            m_DuplicateStoreID = "";
            txtItem1.Text = "";
            txtItem2.Text = "";
            txtLog.Text = "";
        }

        /// <summary>
        /// Used by the single-item buttons: always reads the first selected item and shows messages
        /// when it cannot be used.
        /// </summary>
        private void SetItemFromExplorerSelection(bool bOriginal)
        {
            SetItemFromExplorerSelection(bOriginal, 1, false);
        }

        /// <summary>
        /// iSelIndex is a 1-based position in the Outlook selection; bSilent hides the two
        /// selection messages but not the error box raised by an exception.
        /// </summary>
        private void SetItemFromExplorerSelection(bool bOriginal, int iSelIndex, bool bSilent)
        {
            Object activeObj = null;
            Outlook.OlObjectClass itemClass;
            int  nItemType;
            string strEntryID, strStoreID;
            Outlook.Explorer expCurrent = null;
            Outlook.Selection expSelection = null;
            try
            {
                expCurrent = Globals.ActiveExplorer;
                expSelection = expCurrent.Selection;
                // Require an item at the requested selection index
                if (expSelection.Count < iSelIndex)
                {
                    // Message
                    if (!bSilent)
                        MessageBox.Show("Select item in active explorer!");
                    // Returning here leaves every field unchanged; the finally block still
                    // releases the explorer and selection.
                    return;
                }

                activeObj = expSelection[iSelIndex];
                // Class is read by late binding so any selected item kind can be examined without
                // first casting it to a specific item interface.
                itemClass = (Outlook.OlObjectClass)activeObj.GetType().InvokeMember("Class", System.Reflection.BindingFlags.GetProperty, null, activeObj, null);

                switch (itemClass)
                {
                    case Outlook.OlObjectClass.olAppointment:
                        nItemType = (int)Outlook.OlItemType.olAppointmentItem;
                        break;

                    case Outlook.OlObjectClass.olContact:
                        nItemType = (int)Outlook.OlItemType.olContactItem;
                        break;

                    case Outlook.OlObjectClass.olJournal:
                        nItemType = (int)Outlook.OlItemType.olJournalItem;
                        break;

                    // Posts map to the mail item type, so pairing a post with a mail message does
                    // not count as a type change.
                    case Outlook.OlObjectClass.olMail:
                    case Outlook.OlObjectClass.olPost:
                        nItemType = (int)Outlook.OlItemType.olMailItem;
                        break;

                    case Outlook.OlObjectClass.olNote:
                        nItemType = (int)Outlook.OlItemType.olNoteItem;
                        break;

                    case Outlook.OlObjectClass.olTask:
                        nItemType = (int)Outlook.OlItemType.olTaskItem;
                        break;

                    // Any other object class returns before any field is touched, so the current
                    // pair is kept.
                    default:
                        if (!bSilent)
                            MessageBox.Show("Selected unsupported item");
                        return;
                }

                // If item type has changed, clear original and duplicate
                if (m_nItemType != -1 && nItemType != m_nItemType)
                {
                    // When the type differs, both slots are emptied before the new item is stored;
                    // picking a contact after an appointment original leaves only the contact set.
                    m_nItemType = -1;
                    m_OriginalEntryID = "";
                    m_OriginalStoreID = "";
                    m_DuplicateEntryID = "";
                    m_DuplicateStoreID = "";
                }

                // Now set item type
                m_nItemType = nItemType;

                // Get IDS
                strEntryID = (string)activeObj.GetType().InvokeMember("EntryID", System.Reflection.BindingFlags.GetProperty, null, activeObj, null);
                // The store ID comes from the item's parent, which is cast to MAPIFolder.
                strStoreID = ((Outlook.MAPIFolder)activeObj.GetType().InvokeMember("Parent", System.Reflection.BindingFlags.GetProperty, null, activeObj, null)).StoreID;
                // These branches keep the two slots distinct: putting an item into one slot clears
                // the other slot if it already held that same entry and store pair.
                if (bOriginal)
                {
                    // If selected item was already set as the duplicate, clear the duplicate
                    if (strEntryID == m_DuplicateEntryID && strStoreID == m_DuplicateStoreID)
                    {
                        m_DuplicateEntryID = "";
                        m_DuplicateStoreID = "";
                    }
                    m_OriginalEntryID = strEntryID;
                    m_OriginalStoreID = strStoreID;
                }
                else
                {
                    // If selected item was already set as the original, clear the original
                    if (strEntryID == m_OriginalEntryID && strStoreID == m_OriginalStoreID)
                    {
                        m_OriginalEntryID = "";
                        m_OriginalStoreID = "";
                    }
                    m_DuplicateEntryID = strEntryID;
                    m_DuplicateStoreID = strStoreID;
                }

                // Now refresh the item descriptions
                RefreshItems();
            }
            catch (System.Exception exc)
            {
                // Any COM, reflection or cast failure ends up here with the full exception text.
                MessageBox.Show(exc.ToString(), "Error");
            }
            finally
            {
                // Release happens in finally so the selected object, the selection and the
                // explorer are released on every path, including the early returns.
                Globals.ReleaseCOM(activeObj, true);
                Globals.ReleaseCOM(expSelection, true);
                Globals.ReleaseExplorer(expCurrent);
            }
        }

        /// <summary>
        /// Rebuilds both description boxes from the stored IDs and sets whether Merge is enabled;
        /// an empty slot gets empty text.
        /// </summary>
        private void RefreshItems()
        {
            RDOMail rdoOriginal = null;
            RDOMail rdoDuplicate = null;
            try
            {
                if (m_OriginalEntryID.Length == 0)
                    txtItem1.Text = "";
                else
                {
                    try
                    {
                        // The empty catch turns a failed open into a null result, so a bad ID
                        // shows error text in its own box and the other item is still refreshed.
                        rdoOriginal = Globals.Sessions.AddinSession.GetMessageFromID(m_OriginalEntryID, m_OriginalStoreID);
                    }
                    catch { }
                    if (rdoOriginal == null)
                        txtItem1.Text = "Error: Cant open item";
                    else
                        txtItem1.Text = "MessageClass=" + rdoOriginal.MessageClass + "; Created=" + rdoOriginal.CreationTime.ToString() + "; Subject=" + rdoOriginal.Subject;
                }

                if (m_DuplicateEntryID.Length == 0)
                    txtItem2.Text = "";
                else
                {
                    try
                    {
                        rdoDuplicate = Globals.Sessions.AddinSession.GetMessageFromID(m_DuplicateEntryID, m_DuplicateStoreID);
                    }
                    catch { }
                    if (rdoDuplicate == null)
                        txtItem2.Text = "Error: Cant open item";
                    else
                        txtItem2.Text = "MessageClass=" + rdoDuplicate.MessageClass + "; Created=" + rdoDuplicate.CreationTime.ToString() + "; Subject=" + rdoDuplicate.Subject;
                }
            }
            catch (System.Exception exc)
            {
                MessageBox.Show(exc.ToString(), "Error");
            }
            // Merge is enabled whenever both entry IDs are non-empty, even if one of the items
            // could not be opened.
            btnMerge.Enabled = m_OriginalEntryID.Length > 0 && m_DuplicateEntryID.Length > 0;
            // Both messages are released only after their text has been read; either may still be
            // null here.
            Globals.ReleaseCOM(rdoOriginal, true);
            Globals.ReleaseCOM(rdoDuplicate, true);
        }

        /// <summary>
        /// The four menu handlers cover every combination of the two DoMerge flags, the first
        /// meaning save changes and the second meaning skip conflicts, as the menu captions show.
        /// </summary>
        private void mnuMergeNosave_Click(object sender, EventArgs e)
        {
            DoMerge(false, false);
        }

        private void mnuMergeSkipconflictsNosave_Click(object sender, EventArgs e)
        {
            DoMerge(false, true);
        }

        private void mnuMerge_Click(object sender, EventArgs e)
        {
            DoMerge(true, false);
        }

        private void mnuMergeSkipconflicts_Click(object sender, EventArgs e)
        {
            DoMerge(true, true);
        }

        private void DoMerge(bool bSave, bool bSkipConflicts)
        {
            MessageBox.Show("TODO: implement", "DoMerge");
        }
    }
}
