/*
 * Provides the wizard page where the user picks which item properties count when comparing items
 * and which comparison algorithm to use, and stores those choices in the wizard's shared data
 * object. On entry, OnPageEnter restores the algorithm combo, resets the selection if the item
 * type changed since it was last saved, and rebuilds the check-box list through InitProps. While
 * the page is shown, check-box events and the Select All, Select Default and Clear All buttons go
 * through a shared suppression counter. That counter keeps paired properties from both being
 * checked. The Next and Back buttons call ApplyData, which turns the checked items back into
 * either a selection mode or a custom property list. Sorting attaches a comparer only for the
 * length of one Sort call, so the list order otherwise stays as InitProps or the last sort left
 * it.
 */
using Redemption;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover
{
    /// <summary>
    /// The overrides in the abstract region are the page's entry points. The remaining members are
    /// reached from them or from the control events wired in InitializeComponent.
    /// </summary>
    class CtlWizard3PageProps : CtlWizardPageBase
    {
        const string MODULENAME = ".CtlWizard3PageProps";

        /// <summary>
        /// These are the two list orders offered by cboSortBy; SortBy maps each to a comparer.
        /// </summary>
        private enum ESortBy
        {
            Priority,
            Name,
        }

        /// <summary>
        /// This button cannot take focus, so clicking Select All, Select Default or Clear All
        /// leaves keyboard focus where it was, normally on the property list.
        /// </summary>
        private class ButtonNF : Button
        {
            public ButtonNF()
            {
                this.SetStyle(ControlStyles.Selectable, false); // Prevents focus for mouse and keyboard input
            }
        }

        /// <summary>
        /// Wraps a compare algorithm for cboAlgorithm, with text and tooltip looked up in the
        /// page's language control.
        /// </summary>
        private class CboAlgorithmItem
        {
            public ECompareAlgorithm Value { get; private set; }
            public string Text { get; private set; }
            public string Tooltip { get; private set; }


            public CboAlgorithmItem(ECompareAlgorithm e, CLangControl lang)
            {
                this.Value = e;
                // Any value other than Similar takes the else branch and gets the Identical texts,
                // with an assertion that it really is Identical.
                if (this.Value == ECompareAlgorithm.Similar)
                {
                    this.Text = lang["LID_CBO_ALG_SIMILAR"];
                    this.Tooltip = lang["LID_CBO_ALG_SIMILAR_TT"];
                }
                else
                {
                    Globals.Log.Assert(this.Value == ECompareAlgorithm.Identical, MODULENAME, "CompareAlgorithm");
                    this.Text = lang["LID_CBO_ALG_IDENTICAL"];
                    this.Tooltip = lang["LID_CBO_ALG_IDENTICAL_TT"];
                }
            }


            /// <summary>
            /// The combo box shows an item through ToString, so the localized text is what the user
            /// sees.
            /// </summary>
            public override string ToString()
            {
                return this.Text;
            }
        }


        /// <summary>
        /// Wraps a sort order for cboSortBy with its localized caption.
        /// </summary>
        private class CboSortByItem
        {
            public ESortBy Value { get; private set; }
            public string Text { get; private set; }


            public CboSortByItem(ESortBy e, CLangControl lang)
            {
                this.Value = e;
                switch (this.Value)
                {
                    case ESortBy.Priority:
                        this.Text = lang["cboItemPriority"];
                        break;
                    case ESortBy.Name:
                        this.Text = lang["cboItemName"];
                        break;
                    default:
                        // Only the two ESortBy members can be wrapped; anything else throws here.
                        throw new ArgumentException("ESortBy");
                }
            }


            public override string ToString()
            {
                return this.Text;
            }
        }


        /// <summary>
        /// Orders list items case-insensitively by the sort name of the property stored in each
        /// item's Tag.
        /// </summary>
        private class LVIAlphaComparer : System.Collections.IComparer
        {
            int System.Collections.IComparer.Compare(object x, object y)
            {
                ListViewItem liX = (ListViewItem)x;
                ListViewItem liY = (ListViewItem)y;
                CCompareProperty propX = (CCompareProperty)liX.Tag;
                CCompareProperty propY = (CCompareProperty)liY.Tag;
                return string.Compare(propX.Name4Sort, propY.Name4Sort, true);
            }
        }


        /// <summary>
        /// Orders list items by property display priority. By default it first moves default-like
        /// items and then checked items ahead of the rest.
        /// </summary>
        private class LVIPriorityComparer : System.Collections.IComparer
        {
            /// <summary>
            /// Maps a property key to its zero-based position in the display-priority list for the
            /// item type.
            /// </summary>
            private Dictionary<string, int> m_mapKey2Index;
            private bool m_prioritizeChecked;


            /// <summary>
            /// The map is built once per comparer, so a new comparer is needed whenever the item
            /// type changes; SortBy creates one per sort.
            /// </summary>
            public LVIPriorityComparer(Redemption.rdoItemType itemType, bool prioritizeChecked = true)
            {
                // Build and keep map key to index in displayed (sorted by priority) list
                CCompareProperties lstByPriority = Props.GetPropertiesByDisplayPriority(itemType);
                m_mapKey2Index = new Dictionary<string, int>();
                // The priority list is read with indexes 1 to Count, and each key is stored with
                // index i - 1. For example, the third entry gets position 2.
                for (int i = 1; i <= lstByPriority.Count; i++)
                {
                    m_mapKey2Index[lstByPriority[i].Key] = i - 1;
                }
                m_prioritizeChecked = prioritizeChecked;
            }


            /// <summary>
            /// Every item's key must be in the priority map, or the lookup throws and SortBy's
            /// catch abandons the sort. Example: X is non-default and checked at position 0, Y is
            /// default and unchecked at position 5. The default step gives 1 - 0 = 1, so Y sorts
            /// first whatever their positions are.
            /// </summary>
            int System.Collections.IComparer.Compare(object x, object y)
            {
                ListViewItem liX = (ListViewItem)x;
                ListViewItem liY = (ListViewItem)y;
                CCompareProperty propX = (CCompareProperty)liX.Tag;
                CCompareProperty propY = (CCompareProperty)liY.Tag;

                int indexX = m_mapKey2Index[propX.Key];
                int indexY = m_mapKey2Index[propY.Key];
                
                // With prioritizeChecked off, only the priority positions decide. Positions 4 and
                // 2 give 2, so the second item comes first.
                if (!m_prioritizeChecked) return indexX - indexY;

                // Prioritize default properties
                int rc = (propX.Default || propX.DefaultLike ? 0 : 1) - (propY.Default || propY.DefaultLike ? 0 : 1);
                if (rc != 0) return rc;

                // Prioritize checked proterties (0 is first, i.e. higher than 1)
                rc = (liX.Checked ? 0 : 1) - (liY.Checked ? 0 : 1);
                if (rc != 0) return rc;

                // Display by priority
                return indexX - indexY;
            }
        }


        /// <summary>
        /// Depth counter of code that is changing check states itself. lvProps_ItemChecked does
        /// nothing while it is above zero, so programmatic changes do not trigger the peer logic
        /// again.
        /// </summary>
        int m_cIgnoreItemChecked;
        /// <summary>
        /// Bold is taken from the hidden lblBold label. Select Default compares item fonts against
        /// this same font to find the bold items.
        /// </summary>
        private Font fontBold { get { return this.lblBold.Font; } }
        /// <summary>
        /// The normal font is the list's own font; items without an explicit font inherit it.
        /// </summary>
        private Font fontNormal { get { return this.lvProps.Font; } }
        /// <summary>
        /// The base class keeps the wizard as m_wizard; this page always casts it to FormWizard3 to
        /// reach its Data and session.
        /// </summary>
        private FormWizard3 Wizard { get { return (FormWizard3)m_wizard; } }
        private FormWizard3Classes.CData Data { get { return this.Wizard.Data; } }
        private RDOSession rdoSession { get { return this.Wizard.rdoSession; } }

        #region " Contruction "
        /// <summary>
        /// The page registers under the string form of the Props page key.
        /// </summary>
        public CtlWizard3PageProps(FormWizard3 wizard) : base(wizard, FormWizard3.EPageKey.Props.ToString())
        {
            InitializeComponent();
        }
        #endregion



        #region " Data functions "
        /// <summary>
        /// Rebuilds the property list from scratch. Properties are checked from Data.SelectedProps,
        /// default ones are grouped first, and paired properties are placed next to each other.
        /// </summary>
        private void InitProps() // Does not check if initialized before
        {
            // Setting the counter to zero before raising it means initialization always runs with
            // exactly one suppression level, whatever the count was before.
            m_cIgnoreItemChecked = 0;
            m_cIgnoreItemChecked++;
            try
            {
                // The full property list for the current item type is the source of every row;
                // rows are later matched back to properties only through their Tag.
                CCompareProperties lstAll = Props.GetProperties(Data.ItemType.Value, false);
                var compareAlgorithm = Data.CompareAlgorithm; // lstAll CCompareProperties property must be set to default by the algorithm at this point
                var mapKey2Item = new Dictionary<string, ListViewItem>(); // Needed to order items (Mail.ConversationTopic | Mail.SentOn | Mail.Subject | Appointment.ApproxStart | Appointment.Start)
                lvProps.Items.Clear();
                cboSortBy.Items.Clear();


                // Build sorting order list and select default projection (priority)
                cboSortBy.Items.Add(new CboSortByItem(ESortBy.Priority, lang));
                // Selecting index 0 raises cboSortBy_SelectedIndexChanged. The list was just
                // cleared, so that handler sees zero items and does not sort.
                cboSortBy.SelectedIndex = 0;
                cboSortBy.Items.Add(new CboSortByItem(ESortBy.Name, lang));



                // Build props list allowing proper UI projection and for unique previews

                for (int iPass = 1; iPass <= 3; iPass++)
                {
                    // Three passes over the same list split the properties into default ones, then
                    // non-default checked ones, then non-default unchecked ones. Each non-paired
                    // property meets its add condition in exactly one pass, so it is added once.
                    for (int i = 1; i <= lstAll.Count; i++)
                    {
                        CCompareProperty prop = lstAll[i];
                        bool bChecked = false; // Are they?
                        bool bAdd = false; // Must we add them?
                        bool bBold = prop.Default; // UI?

                        // The check state comes from the saved selection mode. AllDK checks
                        // everything, DefaultDK checks the Default properties, and Custom checks
                        // the keys found in the saved list.
                        switch (Data.SelectedProps)
                        {
                            case EPropsSelected.AllDK:
                                bChecked = true; // Until we reorder
                                break;
                            case EPropsSelected.DefaultDK:
                                bChecked = prop.Default;
                                break;
                            case EPropsSelected.Custom:
                                // Custom with a null list leaves every property unchecked.
                                bChecked = (Data.SelectedProps_CustomList != null) && (Data.SelectedProps_CustomList.Find(prop.Key) != null);
                                break;
                            default:
                                Globals.Log.Assert(false, ".CtlWizard3PageProps.InitProps", "Data.SelectedProps");
                                break;
                        }

                        switch (iPass)
                        {
                            case 1:
                                bAdd = prop.Default; // Default are on the top
                                break;
                            case 2:
                                bAdd = !prop.Default && bChecked; // Next go selected
                                break;
                            case 3:
                                bAdd = !prop.Default && !bChecked; // Unselected are last
                                break;
                            default:
                                Globals.Log.Assert(false, ".CtlWizard3PageProps.InitProps", "iPass");
                                break;
                        }



                        // Make checked bold and order subject first depending on algorithm.
                        if (prop.Key == "Mail.ConversationTopic") // Overrides Prop.Profile.cs value (Default = true)
                        {
                            // The conversation topic and the subject are both forced into pass 1,
                            // whatever their Default flag. Their bold state follows the algorithm:
                            // the topic is bold for Similar, the subject for Identical.
                            bAdd = (iPass == 1);
                            bBold = compareAlgorithm == ECompareAlgorithm.Similar;
                        }
                        else if (prop.Key == "Mail.Subject") // Overrides Prop.Profile.cs value (Default = false)
                        {
                            bAdd = (iPass == 1);
                            bBold = compareAlgorithm == ECompareAlgorithm.Identical;
                        }



                        // UI
                        if (bAdd && !mapKey2Item.ContainsKey(prop.Key))
                        {
                            // The ContainsKey test only blocks a second copy of keys recorded in
                            // mapKey2Item, which are only the paired keys.
                            ListViewItem li = null;

                            #region " Prepare order "
                            // An offset of 0 inserts before the partner row and 1 inserts after
                            // it, so the first member of each pair always sits directly above the
                            // second.
                            int iInsertOffset = -1;
                            ListViewItem li2NextTo = null;
                            if (Data.ItemType.Value == Redemption.rdoItemType.olMail)
                            {
                                switch (prop.Key)
                                {
                                    // Example: the topic already sits at index 2 when the subject
                                    // arrives. The subject is inserted at 2 + 0 and pushes the
                                    // topic to 3. If the subject came first at index 2, the topic
                                    // would go to 2 + 1.
                                    case "Mail.Subject":
                                        iInsertOffset = 0;
                                        mapKey2Item.TryGetValue("Mail.ConversationTopic", out li2NextTo);
                                        break;
                                    case "Mail.ConversationTopic":
                                        iInsertOffset = 1;
                                        mapKey2Item.TryGetValue("Mail.Subject", out li2NextTo);
                                        break;
                                    case "Mail.SentOn":
                                        iInsertOffset = 0;
                                        mapKey2Item.TryGetValue("Mail.ApproxSentOn", out li2NextTo);
                                        break;
                                    case "Mail.ApproxSentOn":
                                        iInsertOffset = 1;
                                        mapKey2Item.TryGetValue("Mail.SentOn", out li2NextTo);
                                        break;
                                }
                            }
                            else if (Data.ItemType.Value == Redemption.rdoItemType.olAppointment)
                            {
                                switch (prop.Key)
                                {
                                    case "Appointment.Start":
                                        iInsertOffset = 0;
                                        mapKey2Item.TryGetValue("Appointment.ApproxStart", out li2NextTo);
                                        break;
                                    case "Appointment.ApproxStart":
                                        iInsertOffset = 1;
                                        mapKey2Item.TryGetValue("Appointment.Start", out li2NextTo);
                                        break;
                                    case "Appointment.AllDayEventLike":
                                        iInsertOffset = 0;
                                        mapKey2Item.TryGetValue("Appointment.AllDayEvent", out li2NextTo);
                                        break;
                                    case "Appointment.AllDayEvent":
                                        iInsertOffset = 1;
                                        mapKey2Item.TryGetValue("Appointment.AllDayEventLike", out li2NextTo);
                                        break;
                                }
                            }
                            #endregion


                            // A row without a partner offset, or whose partner is not in the list
                            // yet, is appended. Its partner will later be inserted relative to it.
                            if ((iInsertOffset >= 0) && (li2NextTo != null))
                            {
                                li = lvProps.Items.Insert(li2NextTo.Index + iInsertOffset, prop.Key, prop.Name, -1);
                            }
                            else
                            {
                                li = lvProps.Items.Add(prop.Key, prop.Name, -1);
                            }

                            // The CCompareProperty in Tag is what the comparers, ApplyData and the
                            // mutual-exclusion code read back.
                            li.Tag = prop; // Mark for us

                            li.Checked = bChecked;
                            if (bBold)
                            {
                                // Rows that are not bold keep no font of their own, so the list
                                // font applies.
                                li.Font = this.fontBold; // Normal is inherited, bold must be set
                            }

                            // Only rows with a partner rule are recorded, because only they are
                            // looked up later as insertion anchors.
                            if (iInsertOffset >= 0)
                            {
                                mapKey2Item[prop.Key] = li;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is logged and the rows added so far stay in the list; pair correction
                // and counter release still run.
                Globals.Log.Error(".CtlWizard3PageProps.InitProps", e);
            }

            // A saved AllDK selection checks both members of each pair. This call unchecks the
            // second member and sets the gray coloring.
            UpdateMutuallyExclusive();
            m_cIgnoreItemChecked--;
        }


        /// <summary>
        /// Writes the page state into Data. It returns false when moving on must be blocked:
        /// nothing checked on Next, or an exception.
        /// </summary>
        private bool ApplyData(bool bOnNext)
        {
            try
            {
                int cAll = lvProps.Items.Count;
                int cChecked = lvProps.CheckedItems.Count;
                int cDefault = 0;
                int cDefaultChecked = 0;
                CCompareProperties lstProp = null;

                // Check for cleared properties selection
                if (bOnNext)
                {
                    // On Next with nothing checked, the warning is shown and Data is left
                    // unchanged, including the algorithm.
                    if (cChecked == 0)
                    {
                        MessageBox.Show(lang["LID_VALIDATE_MESSAGE5"], Globals.Lang["LID_TITLE"],
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }




                // When the algorithm combo has no selection, Similar is stored.
                Data.CompareAlgorithm = this.cboAlgorithm_SafeValue;

                lstProp = new CCompareProperties();
                // This counts all default properties and the checked ones in one loop, and
                // collects the checked properties in list order.
                for (int i = 0; i < lvProps.Items.Count; i++)
                {
                    ListViewItem li = lvProps.Items[i];
                    CCompareProperty prop = (CCompareProperty)li.Tag;

                    cDefault += prop.Default ? 1 : 0;
                    cDefaultChecked += (prop.Default && li.Checked) ? 1 : 0;

                    if (li.Checked)
                    {
                        lstProp.Add(prop, -1);
                    }
                }

                // The most specific mode wins: empty becomes Custom with no list, all checked
                // becomes AllDK, exactly the default set becomes DefaultDK, and anything else
                // becomes Custom with the list.
                if (lstProp.Count == 0)
                {
                    Data.SelectedProps = EPropsSelected.Custom;
                    Data.SelectedProps_CustomList = null;
                    if (bOnNext) return false; // Cannot go forward without selecting a property
                }
                else if (lstProp.Count == cAll)
                {
                    Data.SelectedProps = EPropsSelected.AllDK;
                    Data.SelectedProps_CustomList = null;
                }
                else if (lstProp.Count == cDefault && lstProp.Count == cDefaultChecked)
                {
                    // Example with 10 rows and 3 defaults: checking just those 3 gives count 3 =
                    // cDefault = cDefaultChecked, so DefaultDK. Checking 2 defaults plus 1 other
                    // gives count 3 but cDefaultChecked 2, so Custom.
                    Data.SelectedProps = EPropsSelected.DefaultDK;
                    Data.SelectedProps_CustomList = null;
                }
                else
                {
                    Data.SelectedProps = EPropsSelected.Custom;
                    Data.SelectedProps_CustomList = lstProp;
                }

                return true;
            }
            catch (Exception e)
            {
                Globals.Log.Error(".CtlWizard3PageProps.ApplyData", e);
                return false;
            }
        }
        #endregion



        #region " Abstract region impl. "
        /// <summary>
        /// Rebuilds the algorithm items so their text is in the current language, and puts the
        /// previous selection back. If nothing was selected, the combo stays without a selection.
        /// </summary>
        public override void OnPageLocalized()
        {
            try
            {
                // The current value is read before Clear, because clearing removes the items the
                // getter depends on.
                ECompareAlgorithm? eValue = this.cboAlgorithm_Value;
                cboAlgorithm.Items.Clear();
                cboAlgorithm.Items.Add(new CboAlgorithmItem(ECompareAlgorithm.Similar, this.lang));
                cboAlgorithm.Items.Add(new CboAlgorithmItem(ECompareAlgorithm.Identical, this.lang));
                this.cboAlgorithm_Value = eValue;
            }
            catch (Exception e)
            {
                Globals.Log.Error(".CtlWizard3PageProps.OnPageLocalized", e);
            }
        }



        /// <summary>
        /// Sets the caption, restores the algorithm, and makes sure the saved selection belongs to
        /// the current item type. Then it rebuilds the list and updates the Activate button.
        /// </summary>
        public override void OnPageEnter()
        {
            try
            {
                // Select and fill previously selected items
                this.Wizard.SetFormText(Data.SearchSeparatly ? 2 : 3, lang["PageCaption"]);

                // Setting the combo here raises cboAlgorithm_SelectedIndexChanged against whatever
                // rows the list still holds from an earlier visit. InitProps then rebuilds them,
                // with bold state taken from Data.CompareAlgorithm.
                this.cboAlgorithm_Value = this.Data.CompareAlgorithm;
                // A selection saved for another item type cannot be applied to this type's
                // properties, so it falls back to the default set and is tagged with the current
                // type.
                if (!Data.SelectedProps_ItemType.HasValue || (Data.SelectedProps_ItemType.Value != Data.ItemType.Value))
                {
                    Data.SelectedProps = EPropsSelected.DefaultDK;
                    Data.SelectedProps_CustomList = null;
                    Data.SelectedProps_ItemType = Data.ItemType.Value;
                }
                InitProps();

                RefreshButtons();

                // Trial license expired
                UpdateTrialControls();

                // Deferred through the message queue, so it runs after the current enter
                // processing and the page's layout.
                BeginInvoke((Globals.SimpleDelegate)delegate()
                {
                    OnPageAfterEnter();
                });
            }
            catch (Exception e)
            {
                Globals.Log.Error(".CtlWizard3PageProps.OnPageEnter", e);
            }
        }


        /// <summary>
        /// Widens the only column to the list's client width and gives the list focus.
        /// </summary>
        private void OnPageAfterEnter()
        {
            // Show full string (the ones on page enter are cutted off)
            this.lvProps.Columns[0].Width = this.lvProps.ClientRectangle.Width;
            this.lvProps.Focus();
        }



        public override void OnPageLeave(bool bWizardClosing)
        {
        }



        /// <summary>
        /// Next moves on only when ApplyData accepts the selection, but it reports true either way.
        /// Back saves the state without validation and reports false.
        /// </summary>
        public override bool OnWizardButtonClick(EWizardButton eBtn)
        {
            try
            {
                switch (eBtn)
                {
                    case EWizardButton.wbNext:
                        if (this.ApplyData(true))
                        {
                            this.Wizard.ShowNextPage(FormWizard3.EPageKey.Original, false);
                        }
                        return true;
                    case EWizardButton.wbBack:
                        this.ApplyData(false);
                        return false;
                    default:
                        return false;
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error(".CtlWizard3PageProps.OnWizardButtonClick", e, eBtn.ToString());
                return false;
            }
        }



        public override void OnWizardClosing(object sender, FormClosingEventArgs e)
        {
        }
        #endregion



        #region " License support "
        public override void OnActivateProduct()
        {
            this.UpdateTrialControls();
        }


        /// <summary>
        /// The Activate wizard button is hidden when GetRest returns 0 and shown otherwise, and the
        /// wizard layout is refreshed to fit.
        /// </summary>
        private void UpdateTrialControls()
        {
            bool bVisible = Globals.Lib.GetRest() == 0;
            {
                m_wizard.GetWizardButton(EWizardButton.wbActivate).Visible = !bVisible;
                m_wizard.UpdateLayout(); // OnSizeChange
            }
        }
        #endregion

        #region " Event handlers "
        private void RefreshButtons()
        {
        }


        /// <summary>
        /// The confirmation defaults to No. Any answer other than Yes leaves the checks untouched.
        /// </summary>
        private void btnSelectAll_Click(Object sender, EventArgs ea)
        {
            DialogResult rc = MessageBox.Show(lang["LID_SELECTALL_MESSAGE"],
                Globals.Lang["LID_TITLE"],
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (DialogResult.Yes != rc) return;


            // After all rows are checked, UpdateMutuallyExclusive unchecks the second member of
            // each pair. For mail this leaves Mail.ApproxSentOn unchecked.
            m_cIgnoreItemChecked++;
            try
            {
                for (int i = 0, c = lvProps.Items.Count; i < c; i++)
                {
                    ListViewItem li = lvProps.Items[i];
                    if (!li.Checked)
                    {
                       li.Checked = true;
                    }
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error(".CtlWizard3PageProps.btnSelectAll_Click", e);
            }
            this.UpdateMutuallyExclusive();

            RefreshButtons();
            m_cIgnoreItemChecked--;
        }


        /// <summary>
        /// Checks exactly the bold rows. Bold follows Default for most properties, but for the
        /// subject and the conversation topic it follows the chosen algorithm.
        /// </summary>
        private void btnSelectDefault_Click(Object sender, EventArgs ea)
        {
            m_cIgnoreItemChecked++;
            try
            {
                for (int i = 0, c = lvProps.Items.Count; i < c; i++)
                {
                    ListViewItem li = lvProps.Items[i];
                    // Bold rows carry lblBold's font, set through fontBold, so a font match marks
                    // them.
                    li.Checked = ((li.Font == lblBold.Font)); // We highlight bold default items
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error(".CtlWizard3PageProps.btnSelectDefault_Click", e);
            }
            this.UpdateMutuallyExclusive();

            RefreshButtons();
            m_cIgnoreItemChecked--;
        }


        /// <summary>
        /// Unchecks every row with the peer handler suppressed, then restores normal coloring
        /// through UpdateMutuallyExclusive.
        /// </summary>
        private void btnClearAll_Click(Object sender, EventArgs ea)
        {
            m_cIgnoreItemChecked++;
            try
            {
                for (int i = 0, c = lvProps.Items.Count; i < c; i++)
                {
                    ListViewItem li = lvProps.Items[i];
                    if (li.Checked)
                    {
                        li.Checked = false;
                    }
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error(".CtlWizard3PageProps.btnClearAll_Click", e);
            }
            this.UpdateMutuallyExclusive();

            RefreshButtons();
            m_cIgnoreItemChecked--;
        }


        // This works like a combo box on properties level
        private ECompareAlgorithm cboAlgorithm_SafeValue
        {
            get
            {
                ECompareAlgorithm? e = this.cboAlgorithm_Value;
                // Callers that need a definite value get Similar when nothing is selected.
                return e.HasValue ? e.Value : ECompareAlgorithm.Similar;
            }
        }
        /// <summary>
        /// The getter returns null when no item is selected or the index is out of range. The
        /// setter selects the matching item, or clears the selection for null or for an unmatched
        /// value.
        /// </summary>
        private ECompareAlgorithm? cboAlgorithm_Value
        {
            get
            {
                try
                {
                    // Errors while reading are logged and reported as null, so callers always get
                    // a value.
                    int i = cboAlgorithm.SelectedIndex;
                    if ((i >= 0) && (i < cboAlgorithm.Items.Count))
                    {
                        CboAlgorithmItem cboItem = (CboAlgorithmItem)cboAlgorithm.Items[i];
                        return cboItem.Value;
                    }
                }
                catch (Exception e)
                {
                    Globals.Log.Error(".CtlWizard3PageProps.cboAlgorithm.Value.Get", e);
                }
                return null;
            }
            set
            {
                try
                {
                    // Reset item focus
                    if (value.HasValue)
                    {
                        // The search stops at the first item with that value. Reaching the loop's
                        // end asserts, then falls through to clearing the selection.
                        for (int i = 0; i < cboAlgorithm.Items.Count; i++)
                        {
                            CboAlgorithmItem item = (CboAlgorithmItem)cboAlgorithm.Items[i];
                            if (value == item.Value) // Works for nullable ECompareAlgorithm as well
                            {
                                cboAlgorithm.SelectedIndex = i;
                                return; // Found and done
                            }
                        }
                        Globals.Log.Assert(false, ".CtlWizard3PageProps.cboAlgorithm.Value.Set", "known value");
                    }
                    cboAlgorithm.SelectedIndex = -1; // Nothing found or null set
                }
                catch (Exception e)
                {
                    Globals.Log.Error(".CtlWizard3PageProps.cboAlgorithm.Value.Set", e);
                }
            }
        }


        /// <summary>
        /// Updates the tooltip to the selected algorithm. For mail it moves bold, and sometimes the
        /// check, between the subject and the conversation topic.
        /// </summary>
        private void cboAlgorithm_SelectedIndexChanged(object sender, EventArgs ea)
        {
            try
            {
                CboAlgorithmItem cboItem = (cboAlgorithm.SelectedItem as CboAlgorithmItem); // As we can have none selected
                tt.SetToolTip(cboAlgorithm, (cboItem == null) ? null : cboItem.Tooltip);

                // Special first subject magic
                if (Data.SelectedProps_ItemType.HasValue)
                {
                    switch (Data.SelectedProps_ItemType.Value)
                    {
                        case Redemption.rdoItemType.olMail:
                            if (lvProps.Items.Count > 0)
                            {
                                ListViewItem liS = lvProps.Items["Mail.Subject"];
                                ListViewItem liC = lvProps.Items["Mail.ConversationTopic"];
                                // Identical makes the subject bold; Similar or no selection makes
                                // the topic bold.
                                bool bS = (cboItem != null) && (cboItem.Value == ECompareAlgorithm.Identical);
                                bool bC = !bS;
                                liS.Font = bS ? this.fontBold : this.fontNormal;
                                liC.Font = bC ? this.fontBold : this.fontNormal;
                                // The checks are moved only when exactly one of the two is
                                // checked. Example: topic checked, subject not, and Identical
                                // chosen: the subject becomes checked and the topic unchecked.
                                // Both checked or both unchecked stay as they are.
                                if (liS.Checked ^ liC.Checked)
                                {
                                    liS.Checked = bS;
                                    liC.Checked = bC;
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error(".CtlWizard3PageProps.cboAlgorithm_SelectedIndexChanged", e);
            }
        }


        /// <summary>
        /// The tooltip is owner-drawn: the standard background and border, with the text centered
        /// in the associated control's font and ampersands shown literally.
        /// </summary>
        private void tt_Draw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();
            TextRenderer.DrawText(e.Graphics, e.ToolTipText, e.AssociatedControl.Font, e.Bounds, SystemColors.InfoText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);
        }


        /// <summary>
        /// Sizes the tooltip to the measured text in the control's font, plus 6 pixels of height
        /// scaled by WinApi.Scale, to match the centered drawing in tt_Draw.
        /// </summary>
        private void tt_Popup(object sender, PopupEventArgs e)
        {
            Graphics g = null;
            try
            {
                string sText = tt.GetToolTip(e.AssociatedControl) ?? string.Empty;
                // The padding is only vertical; the width comes entirely from the measured text.
                Size szAdjust = WinApi.Scale(new Size(0, 6));
                g = e.AssociatedControl.CreateGraphics();
                e.ToolTipSize = TextRenderer.MeasureText(g, sText, e.AssociatedControl.Font) + szAdjust;
            }
            catch (Exception ee)
            {
                Globals.Log.Error(".CtlWizard3PageProps.tt_Popup", ee);
            }
            finally
            {
                if (g != null) g.Dispose();
            }
        }


        /// <summary>
        /// When the user changes a paired property, unchecks its partner if both end up checked,
        /// then recolors the pair.
        /// </summary>
        private void lvProps_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            try
            {
                if (m_cIgnoreItemChecked > 0) return; // e.Item is the one clicked, others, uh, depend on their state...
                // Without a saved item type, there is no way to know which pairs apply.
                if (!Data.SelectedProps_ItemType.HasValue) return;

                ListViewItem mli = e.Item;
                ListViewItem peerli = null;
                try
                {
                    switch (Data.SelectedProps_ItemType.Value)
                    {
                        case rdoItemType.olMail:
                            switch (e.Item.Name)
                            {
                                case "Mail.SentOn":
                                    peerli = lvProps.Items["Mail.ApproxSentOn"];
                                    break;
                                case "Mail.ApproxSentOn":
                                    peerli = lvProps.Items["Mail.SentOn"];
                                    break;
                            }
                            break;
                        case rdoItemType.olAppointment:
                            switch (e.Item.Name)
                            {
                                case "Appointment.Start":
                                    peerli = lvProps.Items["Appointment.ApproxStart"];
                                    break;
                                case "Appointment.ApproxStart":
                                    peerli = lvProps.Items["Appointment.Start"];
                                    break;
                                case "Appointment.AllDayEventLike":
                                    peerli = lvProps.Items["Appointment.AllDayEvent"];
                                    break;
                                case "Appointment.AllDayEvent":
                                    peerli = lvProps.Items["Appointment.AllDayEventLike"];
                                    break;
                            }
                            break;
                    }
                }
                catch
                {
                } // Cannot find the peer, so just ignore

                if (peerli != null)
                {
                    // The partner is unchecked under suppression, so its own ItemChecked event
                    // does not come back here.
                    if (mli.Checked && peerli.Checked)
                    {
                        m_cIgnoreItemChecked++;
                        peerli.Checked = false;
                        m_cIgnoreItemChecked--;
                    }


                    // A row is grayed only when it is unchecked and its partner is checked; all
                    // other states use normal text color.
                    Color cM = mli.Checked || (!peerli.Checked) ? SystemColors.WindowText : SystemColors.GrayText;
                    Color cP = peerli.Checked || (!mli.Checked) ? SystemColors.WindowText : SystemColors.GrayText;

                    if (mli.ForeColor != cM)
                    {
                        mli.ForeColor = cM;
                    }
                    if (peerli.ForeColor != cP)
                    {
                        peerli.ForeColor = cP;
                    }
                }
            }
            catch (Exception ee)
            {
                Globals.Log.Error(".CtlWizard3PageProps.lvProps_ItemChecked", ee);
            }
        }


        /// <summary>
        /// Applies the pair rule to the whole list at once: if both members are checked, the second
        /// one is unchecked, and both rows are recolored.
        /// </summary>
        private void UpdateMutuallyExclusive()
        {
            m_cIgnoreItemChecked++;
            try
            {
                string[] props = null;
                int c = 0;

                // Correct mutually exclusive properties selection
                if (!Data.SelectedProps_ItemType.HasValue || lvProps.Items.Count == 0) return;

                switch (Data.SelectedProps_ItemType.Value)
                {
                    case rdoItemType.olMail:
                        props = new string[] { "Mail.SentOn", "Mail.ApproxSentOn" };
                        break;
                    case rdoItemType.olAppointment:
                        props = new string[] { "Appointment.Start", "Appointment.ApproxStart", "Appointment.AllDayEventLike", "Appointment.AllDayEvent" };
                        break;
                }
                // Keys are stored as consecutive pairs, so shifting the length right by one gives
                // the pair count: 1 for mail and 2 for appointments.
                c = (props != null) ? (props.Length >> 1) : 0;
                if (c == 0) return;


                for (int i = 0; i < c; i++)
                {
                    ListViewItem li1 = null;
                    ListViewItem li2 = null;
                    try
                    {
                        li1 = lvProps.Items[props[i * 2]];
                        li2 = lvProps.Items[props[i * 2 + 1]];
                    }
                    catch { } // Cannot, ignore this, already
                    if (li1 != null && li2 != null)
                    {
                        // The first key of each pair wins. For appointments, Appointment.Start
                        // beats ApproxStart and AllDayEventLike beats AllDayEvent.
                        if (li1.Checked && li2.Checked)
                        {
                            li2.Checked = false;
                        }
                        Color c1 = li1.Checked || (!li2.Checked) ? SystemColors.WindowText : SystemColors.GrayText;
                        Color c2 = li2.Checked || (!li1.Checked) ? SystemColors.WindowText : SystemColors.GrayText;
                        if (li1.ForeColor != c1)
                        {
                            li1.ForeColor = c1;
                        }
                        if (li2.ForeColor != c2)
                        {
                            li2.ForeColor = c2;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error(".CtlWizard3PageProps.UpdateMutuallyExclusive", e);
            }
            m_cIgnoreItemChecked--;
        }


        /// <summary>
        /// Re-sorts the list whenever the user picks another order. With no rows present the call
        /// is skipped.
        /// </summary>
        private void cboSortBy_SelectedIndexChanged(object sender, EventArgs ea)
        {
            try
            {
                CboSortByItem cboItem = (cboSortBy.SelectedItem as CboSortByItem); // As we can have none selected
                if (lvProps.Items.Count > 0) // On page init, this (at least) throws an exception
                {
                    this.SortBy(cboItem.Value);
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error(".CtlWizard3PageProps.cboSortBy_SelectedIndexChanged", e);
            }
        }


        /// <summary>
        /// Sorts once with a fresh comparer for the chosen order and keeps the selected row in
        /// view. The comparer is always detached afterwards.
        /// </summary>
        private void SortBy(ESortBy sort)
        {
            try
            {
                switch (sort)
                {
                    case ESortBy.Priority:
                        // The priority comparer is built with its default, so default-like and
                        // checked rows are grouped before the others.
                        lvProps.ListViewItemSorter = new LVIPriorityComparer(Data.ItemType.Value);
                        break;
                    case ESortBy.Name:
                        lvProps.ListViewItemSorter = new LVIAlphaComparer();
                        break;
                    default:
                        throw new ArgumentException();
                }
                lvProps.Sort();
                // MultiSelect is off, so the first selected item is the only one.
                if (lvProps.SelectedItems != null && lvProps.SelectedItems.Count > 0)
                {
                    lvProps.SelectedItems[0].EnsureVisible();
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error(".CtlWizard3PageProps.SortBy", e);
            }
            finally
            {
                lvProps.ListViewItemSorter = null; // Must unattach sorter else Checked property will not work (InitProps())!
            }
        }
        #endregion


        #region " Component Designer generated code "
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblList;
        private ButtonNF btnClearAll;
        private ButtonNF btnSelectDefault;
        private ButtonNF btnSelectAll;
        private System.Windows.Forms.ListView lvProps;
        private System.Windows.Forms.Label lblAlgorithm;
        private System.Windows.Forms.ComboBox cboAlgorithm;
        /// <summary>
        /// Hidden label that serves only as the source of the bold font.
        /// </summary>
        private System.Windows.Forms.Label lblBold;
        private System.Windows.Forms.ColumnHeader colName;
        /// <summary>
        /// Hidden control whose string indexer supplies the page's localized texts.
        /// </summary>
        private CLangControl lang;
        private System.Windows.Forms.ToolTip tt;
        private System.Windows.Forms.Label lblSortBy;
        private System.Windows.Forms.ComboBox cboSortBy;


        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {

            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Creates and wires the page's controls. The tooltip is owner-drawn through tt_Draw and
        /// tt_Popup, the list shows check boxes in one header-less column, and the lang and lblBold
        /// controls are added but not visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtlWizard3PageProps));
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.cboSortBy = new System.Windows.Forms.ComboBox();
            this.lblSortBy = new System.Windows.Forms.Label();
            this.lang = new DuplicateRemover.CLangControl();
            this.lblBold = new System.Windows.Forms.Label();
            this.cboAlgorithm = new System.Windows.Forms.ComboBox();
            this.lblAlgorithm = new System.Windows.Forms.Label();
            this.lvProps = new System.Windows.Forms.ListView();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.btnClearAll = new DuplicateRemover.CtlWizard3PageProps.ButtonNF();
            this.btnSelectDefault = new DuplicateRemover.CtlWizard3PageProps.ButtonNF();
            this.btnSelectAll = new DuplicateRemover.CtlWizard3PageProps.ButtonNF();
            this.lblList = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tt
            // 
            this.tt.OwnerDraw = true;
            this.tt.Draw += new System.Windows.Forms.DrawToolTipEventHandler(this.tt_Draw);
            this.tt.Popup += new System.Windows.Forms.PopupEventHandler(this.tt_Popup);
            // 
            // cboSortBy
            // 
            this.cboSortBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSortBy.FormattingEnabled = true;
            this.cboSortBy.Location = new System.Drawing.Point(623, 84);
            this.cboSortBy.Name = "cboSortBy";
            this.cboSortBy.Size = new System.Drawing.Size(125, 29);
            this.cboSortBy.TabIndex = 50;
            this.cboSortBy.SelectedIndexChanged += new System.EventHandler(this.cboSortBy_SelectedIndexChanged);
            // 
            // lblSortBy
            // 
            this.lblSortBy.AutoSize = true;
            this.lblSortBy.Location = new System.Drawing.Point(619, 60);
            this.lblSortBy.Name = "lblSortBy";
            this.lblSortBy.Size = new System.Drawing.Size(63, 21);
            this.lblSortBy.TabIndex = 49;
            this.lblSortBy.Text = "Sort by:";
            // 
            // lang
            // 
            this.lang.BackColor = System.Drawing.Color.White;
            this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lang.Location = new System.Drawing.Point(30, 129);
            this.lang.Margin = new System.Windows.Forms.Padding(4);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(538, 167);
            this.lang.TabIndex = 46;
            this.lang.TextOffset = new System.Drawing.Point(0, 0);
            this.lang.UnparsedTexts = ((System.Collections.Generic.List<string>)(resources.GetObject("lang.UnparsedTexts")));
            this.lang.Visible = false;
            // 
            // lblBold
            // 
            this.lblBold.AutoSize = true;
            this.lblBold.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBold.Location = new System.Drawing.Point(56, 343);
            this.lblBold.Name = "lblBold";
            this.lblBold.Size = new System.Drawing.Size(83, 21);
            this.lblBold.TabIndex = 23;
            this.lblBold.Text = "Bold Font";
            this.lblBold.Visible = false;
            // 
            // cboAlgorithm
            // 
            this.cboAlgorithm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAlgorithm.FormattingEnabled = true;
            this.cboAlgorithm.Location = new System.Drawing.Point(309, 402);
            this.cboAlgorithm.Name = "cboAlgorithm";
            this.cboAlgorithm.Size = new System.Drawing.Size(295, 29);
            this.cboAlgorithm.TabIndex = 22;
            this.cboAlgorithm.SelectedIndexChanged += new System.EventHandler(this.cboAlgorithm_SelectedIndexChanged);
            // 
            // lblAlgorithm
            // 
            this.lblAlgorithm.AutoSize = true;
            this.lblAlgorithm.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAlgorithm.Location = new System.Drawing.Point(26, 406);
            this.lblAlgorithm.Name = "lblAlgorithm";
            this.lblAlgorithm.Size = new System.Drawing.Size(277, 21);
            this.lblAlgorithm.TabIndex = 21;
            this.lblAlgorithm.Text = "Which items to consider as duplicates?";
            // 
            // lvProps
            // 
            this.lvProps.CheckBoxes = true;
            this.lvProps.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName});
            this.lvProps.FullRowSelect = true;
            this.lvProps.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvProps.Location = new System.Drawing.Point(30, 66);
            this.lvProps.MultiSelect = false;
            this.lvProps.Name = "lvProps";
            this.lvProps.Size = new System.Drawing.Size(574, 329);
            this.lvProps.TabIndex = 20;
            this.lvProps.UseCompatibleStateImageBehavior = false;
            this.lvProps.View = System.Windows.Forms.View.Details;
            this.lvProps.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvProps_ItemChecked);
            // 
            // colName
            // 
            this.colName.Text = "";
            this.colName.Width = 541;
            // 
            // btnClearAll
            // 
            this.btnClearAll.BackColor = System.Drawing.SystemColors.Control;
            this.btnClearAll.Location = new System.Drawing.Point(623, 255);
            this.btnClearAll.Margin = new System.Windows.Forms.Padding(4);
            this.btnClearAll.Name = "btnClearAll";
            this.btnClearAll.Size = new System.Drawing.Size(125, 37);
            this.btnClearAll.TabIndex = 18;
            this.btnClearAll.Text = "Clear All";
            this.btnClearAll.UseVisualStyleBackColor = true;
            this.btnClearAll.Click += new System.EventHandler(this.btnClearAll_Click);
            // 
            // btnSelectDefault
            // 
            this.btnSelectDefault.BackColor = System.Drawing.SystemColors.Control;
            this.btnSelectDefault.Location = new System.Drawing.Point(623, 210);
            this.btnSelectDefault.Margin = new System.Windows.Forms.Padding(4);
            this.btnSelectDefault.Name = "btnSelectDefault";
            this.btnSelectDefault.Size = new System.Drawing.Size(125, 37);
            this.btnSelectDefault.TabIndex = 17;
            this.btnSelectDefault.Text = "Select Default";
            this.btnSelectDefault.UseVisualStyleBackColor = true;
            this.btnSelectDefault.Click += new System.EventHandler(this.btnSelectDefault_Click);
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.BackColor = System.Drawing.SystemColors.Control;
            this.btnSelectAll.Location = new System.Drawing.Point(623, 165);
            this.btnSelectAll.Margin = new System.Windows.Forms.Padding(4);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(125, 37);
            this.btnSelectAll.TabIndex = 16;
            this.btnSelectAll.Text = "Select All";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // lblList
            // 
            this.lblList.AutoSize = true;
            this.lblList.Location = new System.Drawing.Point(26, 36);
            this.lblList.Name = "lblList";
            this.lblList.Size = new System.Drawing.Size(588, 21);
            this.lblList.TabIndex = 15;
            this.lblList.Text = "Select the item properties to compare. Default item properties are displayed in b" +
    "old.";
            // 
            // CtlWizard3PageProps
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.cboSortBy);
            this.Controls.Add(this.lblSortBy);
            this.Controls.Add(this.lang);
            this.Controls.Add(this.lblBold);
            this.Controls.Add(this.cboAlgorithm);
            this.Controls.Add(this.lblAlgorithm);
            this.Controls.Add(this.lvProps);
            this.Controls.Add(this.btnClearAll);
            this.Controls.Add(this.btnSelectDefault);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.lblList);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = "CtlWizard3PageProps";
            this.Size = new System.Drawing.Size(784, 472);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    } // class
} // ns
