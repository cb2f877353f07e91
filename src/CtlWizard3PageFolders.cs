/*
 * Builds the wizard page where the user picks the Outlook folders to search, whether all folders
 * count as one search or each is searched separately, and whether contact groups are included. The
 * folder tree is loaded lazily the first time the page is shown: OnPageEnter posts
 * OnPageAfterEnter, which shows a wait window, runs InitPage and InitSelection once, and then
 * closes it. Two flags keep that setup from running again on later visits. On Next or Back,
 * ApplyData copies the control state into the wizard's shared CData, and Next picks the following
 * page from that data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DuplicateRemover
{
	using DuplicateRemover.FormWizard3Classes;
	using Redemption;

	class CtlWizard3PageFolders : CtlWizardPageBase
	{
		const string MODULENAME = ".CtlWizard3PageFolders";

		/// <summary>
		/// Set at the end of InitPage even when setup threw, so a failed setup is logged but not
		/// retried on the next visit.
		/// </summary>
		bool m_bInitialized = false;
		/// <summary>
		/// Set in the finally block of InitSelection, so the stored selection is applied to the
		/// tree at most once per page instance.
		/// </summary>
		bool m_bInitializedSelection = false;

		/// <summary>
		/// Non-null only while a wait window is open; ShowWait and CloseWait use it to avoid
		/// opening two windows or aborting one twice.
		/// </summary>
		FormPleaseWaitMT m_frmWait = null;

		//<CONTROLS> components

		private System.Windows.Forms.Label lblTree;
		private CtlOutlookFolders ctlFolders;
		private System.Windows.Forms.CheckBox chkDL;
		private CLangControl lang;
		private System.Windows.Forms.Label lblSeparatly;
		private System.Windows.Forms.ComboBox cboSeparatly;

		private System.ComponentModel.IContainer components = null;
		//</CONTROLS>

		FormWizard3 Wizard { get { return (FormWizard3)m_wizard; } }
		CData Data { get { return Wizard.Data; } }
		RDOSession rdoSession { get { return Wizard.rdoSession;  } }

		public CtlWizard3PageFolders(FormWizard3 wizard)
			: base(wizard, FormWizard3.EPageKey.Folders.ToString())
		{
			InitializeComponent(); //<CONTROLS> components
		}

		private void InitPage()
		{
			if (m_bInitialized){ return; }

			try
			{
				// The folder tree may already have been loaded, so Init runs only when the control
				// reports that it is not yet set up.
				if (!ctlFolders.IsInitialized)
				{
					Globals.Log.TimingStart();
					ctlFolders.DoEventsEnabled = true;
					ctlFolders.Init(rdoSession, CtlOutlookFolders.EFlags.None);
					Globals.Log.TimingEnd3(MODULENAME + ".InitPage", "ctlFolders.Init");
				}

				// first call: init ItemTypes before user interaction
				if (!m_bInitializedSelection) { this.InitSelection(false); }

				// Items are added only when the combo is empty, so the order is always fixed:
				// index 0 holds the true item and index 1 the false item.
				if (cboSeparatly.Items.Count == 0)
				{
					this.cboSeparatly.Items.Add(new CboSeparatlyItem(true, this.lang));
					this.cboSeparatly.Items.Add(new CboSeparatlyItem(false, this.lang));
				}
				// Falls back to index 0 when no item matches the stored value. For example,
				// SearchSeparatly == false matches the second item and selects index 1.
				int index = 0;
				for (int i = 0; i < cboSeparatly.Items.Count; i++)
				{
					if (Data.SearchSeparatly == ((CboSeparatlyItem)cboSeparatly.Items[i]).Value)
					{
						index = i; break;
					}
				}
				cboSeparatly.SelectedIndex = index;

				chkDL.Checked = Data.SearchDL;
				// Contact groups exist only among contacts, so the checkbox stays disabled for
				// other item types; OnItemTypeChanged keeps this in step later.
				chkDL.Enabled = ctlFolders.ItemType_IsContact;
			}
			catch (Exception exc)
			{
				Globals.Log.Error(MODULENAME + ".InitPage", exc);
			}

			m_bInitialized = true;
		}

		private void InitSelection(bool bSetWaitCursor)
		{
			if (m_bInitializedSelection)
				return;

			Globals.Log.TimingStart();

			try
			{
				// InitPage calls this with false because OnPageAfterEnter has already disabled the
				// wizard and opened the wait window.
				if (bSetWaitCursor)
				{
					Cursor = Cursors.WaitCursor;
					Application.DoEvents();
					m_wizard.Enabled = false;
					Application.DoEvents();
				}

				// Restores the folders saved in CData, along with the folder that is active in the
				// explorer, into the tree.
				ctlFolders.InitSelection(Data.SelectedFolders, Data.ActiveExplorerFolderID, false);
			}
			catch (Exception exc)
			{
				Globals.Log.Error(MODULENAME + ".InitSelection", exc);
			}
			finally
			{
				m_bInitializedSelection = true;

				if (bSetWaitCursor)
				{
					m_wizard.Enabled = true;
					Cursor = Cursors.Arrow;
				}
				Globals.Log.TimingEnd3(MODULENAME + ".InitSelection", "");
			}
		}

		/// <summary>
		/// With bOnNext it requires at least one selected folder and a known item type, and shows a
		/// warning and returns false if either is missing. Back saves without these checks. Any
		/// exception is logged and gives false.
		/// </summary>
		private bool ApplyData(bool bOnNext)
		{
			try
			{
				if (bOnNext)
				{
					if (ctlFolders.SelectedFoldersCount == 0)
					{
						MessageBox.Show(this.lang["LID_VALIDATE_MESSAGE2"], Globals.Lang["LID_TITLE"], MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return false;
					}
					if (!ctlFolders.ItemType.HasValue)
					{ // assertion
						Globals.Log.Assert(false, MODULENAME + ".ApplyData", "ItemType != null");
						MessageBox.Show(this.lang["LID_VALIDATE_MESSAGE2"], Globals.Lang["LID_TITLE"], MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return false;
					}
				}

				bool bItemTypeChanged = (Data.ItemType == null && ctlFolders.ItemType != null) ||
					(Data.ItemType != null && ctlFolders.ItemType == null) ||
					(Data.ItemType != null && ctlFolders.ItemType != null && Data.ItemType.Value != ctlFolders.ItemType);

				Data.SearchDL = this.chkDL.Checked;
				Data.SearchSeparatly = ((CboSeparatlyItem)this.cboSeparatly.SelectedItem).Value;
				Data.ItemType = ctlFolders.ItemType;

				if (ctlFolders.SelectedFoldersCount == 0)
				{
					Data.SelectedFolders = null;
				}
				else
				{
					// 2014-08-11: The order of items got lost: reorder here
					List<CtlOutlookFolders.FolderInfo> vFolders = new List<CtlOutlookFolders.FolderInfo>();
					CtlOutlookFolders.FolderInfo[] arrSF = Data.SelectedFolders;
					int nSize = (arrSF == null ? 0 : arrSF.Length);
					List<CtlOutlookFolders.FolderInfo> arrSelectedFolders = ctlFolders.GetSelectedFolders().ToList<CtlOutlookFolders.FolderInfo>();
					for (int i = 0; i < nSize; i++)
					{
						CtlOutlookFolders.FolderInfo storedFolder = arrSF[i];
						for (int j = 0; j < arrSelectedFolders.Count; j++)
						{
							if (storedFolder.Equals(arrSelectedFolders[j]))
							{
								vFolders.Add(arrSelectedFolders[j]);
								arrSelectedFolders.RemoveAt(j);
								break;
							}
						}
					}
					if (arrSelectedFolders.Count > 0)
					{
						arrSelectedFolders.Sort(CtlOutlookFolders.FolderInfo.CmpByPath);
						vFolders.AddRange(arrSelectedFolders);
					}
					Data.SelectedFolders = vFolders.ToArray();
				}

				Data.ItemType = ctlFolders.ItemType;
				return true;
			}
			catch (Exception exc)
			{
				Globals.Log.Error(MODULENAME + ".ApplyData", exc);
			}
			return false;
		}

		public override void OnPageLocalized()
		{
		}

		public override void OnPageEnter()
		{
			try
			{
				this.Wizard.SetFormText((int)FormWizard3.EPageKey.Folders, this.lang["PageCaption"]);

				UpdateTrialControls();

				// BeginInvoke queues the heavy setup to run after the current enter handling
				// returns, so the page is switched in before the wait window appears.
				this.BeginInvoke(new Globals.SimpleDelegate(()=>
					{
						OnPageAfterEnter();
						return;
					}));
			}
			catch (Exception exc)
			{
				Globals.Log.Error(MODULENAME + ".OnPageEnter", exc);
			}
		}

		private void OnPageAfterEnter()
		{
			try
			{
				// The wait window is opened only when some setup is still pending. Once InitPage
				// has run, InitSelection has run too, so later visits skip all of this.
				if (!m_bInitialized || !m_bInitializedSelection)
				{
					this.ShowWait();
				}
				if (!m_bInitialized) { this.InitPage(); }
				if (!m_bInitializedSelection) { this.InitSelection(true); }
			}
			catch (Exception exc)
			{
				Globals.Log.Error(MODULENAME + ".OnPageAfterEnter", exc);
			}
			finally
			{
				// Always runs, even after an exception, so the wizard is enabled again and focus
				// returns to the folder tree.
				this.CloseWait();
				this.ctlFolders.Focus();
			}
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
						// Returns true whether or not validation passed; a failed ApplyData leaves
						// the user on this page. The priority page is shown only when all folders
						// are searched together and more than one folder is selected.
						if (ApplyData(true))
						{
							if (!this.Wizard.Data.SearchSeparatly && this.Wizard.Data.SelectedFoldersCount > 1)
							{ // show prioritization page
								this.Wizard.ShowNextPage(FormWizard3.EPageKey.FoldersPriority, false);
							}
							else
							{
								this.Wizard.ShowNextPage(FormWizard3.EPageKey.Props, false);
							}
						}
						return true;
					case EWizardButton.wbBack:
						// Going back saves the current choices without validation and returns
						// false.
						ApplyData(false);
						return false;
				}
				return false;
			}
			catch (Exception exc)
			{
				Globals.Log.Error(MODULENAME + ".OnWizardButtonClick", exc, eBtn.ToString());
				return false;
			}
		}

		public override void OnWizardClosing(object sender, FormClosingEventArgs e)
		{
		}

		public override void OnActivateProduct()
		{
			this.UpdateTrialControls();
		}

		private void UpdateTrialControls()
		{
			try
			{
				// The wizard's activate button is visible unless GetRest() returns 0, and the
				// layout is redone because the set of visible buttons changed.
				bool bActivated = Globals.Lib.GetRest() == 0;
				m_wizard.GetWizardButton(EWizardButton.wbActivate).Visible = !bActivated;
				m_wizard.UpdateLayout();
			}
			catch (Exception exc)
			{
				Globals.Log.Error(MODULENAME + ".UpdateTrialControls", exc);
			}
		}


		private void OnItemTypeChanged(object sender, EventArgs e)
		{
			this.chkDL.Enabled = this.ctlFolders.ItemType_IsContact;
		}

		private void OnFolderSelected(object sender, CtlOutlookFolders.FolderEventArgs e)
		{
		}

		private void OnFolderUnselected(object sender, CtlOutlookFolders.FolderEventArgs e)
		{
		}

		private void OnBeforeSubFoldersLoaded(object sender, EventArgs e)
		{
			this.ShowWait();
		}
		private void OnAfterSubFoldersLoaded(object sender, EventArgs e)
		{
			this.CloseWait();
		}

	  private void ShowWait()
	  {
			// Disables the wizard even when a wait window is already open; only the first call
			// creates and runs a FormPleaseWaitMT.
			m_wizard.Enabled = false;
			if (m_frmWait == null)
			{
				m_frmWait = new FormPleaseWaitMT();
				m_frmWait.Run(m_wizard.Handle, 500);
			}
	  }
		private void CloseWait()
		{
			if (m_frmWait != null)
			{
				m_frmWait.Abort();
				m_frmWait = null;
				m_wizard.Activate(); // 2024-03-06: CtlWizard3PageFolders: Fix bug introduced with "PleaseWaitMT"
			}
			// Runs even when no wait window was open, so CloseWait always leaves the wizard
			// enabled.
			m_wizard.Enabled = true;
		}

		//<CONTROLS> methods

	  /// <summary> 
		/// Clean up any resources being used.
	  /// </summary>
	  protected override void Dispose(bool disposing)
	  {
		if (disposing && (components != null))
		{
		  components.Dispose();
		}
		base.Dispose(disposing);
	  }

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtlWizard3PageFolders));
			this.lblTree = new System.Windows.Forms.Label();
			this.ctlFolders = new DuplicateRemover.CtlOutlookFolders();
			this.chkDL = new System.Windows.Forms.CheckBox();
			this.lang = new DuplicateRemover.CLangControl();
			this.lblSeparatly = new System.Windows.Forms.Label();
			this.cboSeparatly = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// lblTree
			// 
			this.lblTree.AutoSize = true;
			this.lblTree.Location = new System.Drawing.Point(26, 36);
			this.lblTree.Name = "lblTree";
			this.lblTree.Size = new System.Drawing.Size(139, 21);
			this.lblTree.TabIndex = 0;
			this.lblTree.Text = "Search in folder(s):";
			// 
			// ctlFolders
			// 
			this.ctlFolders.BackColor = System.Drawing.SystemColors.Window;
			this.ctlFolders.DoEventsEnabled = true;
			this.ctlFolders.DoEventsInteval = 100;
			this.ctlFolders.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ctlFolders.Location = new System.Drawing.Point(30, 66);
			this.ctlFolders.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.ctlFolders.Name = "ctlFolders";
			this.ctlFolders.Size = new System.Drawing.Size(709, 319);
			this.ctlFolders.TabIndex = 1;
			this.ctlFolders.FolderSelected += new DuplicateRemover.CtlOutlookFolders.FolderEventArgsHandler(this.OnFolderSelected);
			this.ctlFolders.FolderUnselected += new DuplicateRemover.CtlOutlookFolders.FolderEventArgsHandler(this.OnFolderUnselected);
			this.ctlFolders.ItemTypeChanged += new System.EventHandler(this.OnItemTypeChanged);
			this.ctlFolders.BeforeSubFoldersLoaded += new System.EventHandler(this.OnBeforeSubFoldersLoaded);
			this.ctlFolders.AfterSubFoldersLoaded += new System.EventHandler(this.OnAfterSubFoldersLoaded);
			// 
			// chkDL
			// 
			this.chkDL.AutoSize = true;
			this.chkDL.Location = new System.Drawing.Point(30, 424);
			this.chkDL.Name = "chkDL";
			this.chkDL.Size = new System.Drawing.Size(298, 25);
			this.chkDL.TabIndex = 9;
			this.chkDL.Text = "Search for duplicates in contact groups";
			this.chkDL.UseVisualStyleBackColor = true;
			// 
			// lang
			// 
			this.lang.BackColor = System.Drawing.Color.White;
			this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lang.Location = new System.Drawing.Point(114, 199);
			this.lang.Margin = new System.Windows.Forms.Padding(4);
			this.lang.Name = "lang";
			this.lang.Size = new System.Drawing.Size(557, 74);
			this.lang.TabIndex = 44;
			this.lang.TextOffset = new System.Drawing.Point(0, 0);
			this.lang.UnparsedTexts = ((System.Collections.Generic.List<string>)(resources.GetObject("lang.UnparsedTexts")));
			this.lang.Visible = false;
			// 
			// lblSeparatly
			// 
			this.lblSeparatly.AutoSize = true;
			this.lblSeparatly.Location = new System.Drawing.Point(26, 394);
			this.lblSeparatly.Name = "lblSeparatly";
			this.lblSeparatly.Size = new System.Drawing.Size(168, 21);
			this.lblSeparatly.TabIndex = 45;
			this.lblSeparatly.Text = "Consider as duplicates:";
			// 
			// cboSeparatly
			// 
			this.cboSeparatly.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSeparatly.FormattingEnabled = true;
			this.cboSeparatly.Location = new System.Drawing.Point(197, 390);
			this.cboSeparatly.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.cboSeparatly.Name = "cboSeparatly";
			this.cboSeparatly.Size = new System.Drawing.Size(304, 29);
			this.cboSeparatly.TabIndex = 46;
			// 
			// CtlWizard3PageFolders
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.cboSeparatly);
			this.Controls.Add(this.lblSeparatly);
			this.Controls.Add(this.lang);
			this.Controls.Add(this.ctlFolders);
			this.Controls.Add(this.chkDL);
			this.Controls.Add(this.lblTree);
			this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = "CtlWizard3PageFolders";
			this.Size = new System.Drawing.Size(784, 472);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		//</CONTROLS>

		private class CboSeparatlyItem
		{
			/// <summary>
			/// The combo shows each item's Text through ToString, and the selected item's Value is
			/// stored in Data.SearchSeparatly.
			/// </summary>
			public bool Value { get; private set; }
			public string Text { get; private set; }
			public CboSeparatlyItem(bool value, CLangControl lang)
			{
				this.Value = value;
				this.Text = lang[this.Value ? "SeparatlyOn" : "SeparatlyOff"];
			}
			public override string ToString()
			{
				return this.Text;
			}
		}
	}
}
