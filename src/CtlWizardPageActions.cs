/*
 * Builds the wizard page that offers three follow-up actions: merging items with conflicting
 * fields, cleaning up junk contacts and merging similar contacts. Each button resets the
 * statistics, sets the wizard mode in the shared fp data and returns to the "welcome" page. While
 * this page is shown, the Next and Debug buttons are hidden, and OnPageLeave shows them again
 * unless the wizard is closing. The constructor spreads the three label-and-button groups evenly
 * over the page's height.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover
{
	class CtlWizardPageActions : CtlWizardPageBase
	{
		const string dbgMODULENAME = "CtlWizardPageActions";

		// 2024-03-12: New wizard mode "junk contacts" to remove contacts which bring no real information (name, mail addresses) in "Junk E-Mail / Junk Senders".

		//<CONTROLS> components

		private CLangControl lang;
		private System.Windows.Forms.Label lblConflicts;
		private System.Windows.Forms.Button btnMergeConflicts;
		private System.Windows.Forms.Button btnProcessJunkContacts;
		private System.Windows.Forms.Label lblJunkContacts;
		private System.Windows.Forms.Button btnSimilarContacts;
		private System.Windows.Forms.Label lblSimilarContacts;

		private System.ComponentModel.IContainer components = null;
		//</CONTROLS>

		public CtlWizardPageActions(CtlWizardBase wizard, string key)
			: base(wizard, key)
		{
			//<CONTROLS> components
			InitializeComponent();

			// compute vertical padding
			int nItemHeight1 = btnMergeConflicts.Bottom - lblConflicts.Top; // item 1: full height
			// Each item runs from its label's top to its button's bottom. With the designer
			// positions, each of the three items is 75 pixels tall.
			int nItemHeight2 = btnProcessJunkContacts.Bottom - lblJunkContacts.Top; // item 2: full height
			int nItemHeight3 = btnSimilarContacts.Bottom - lblSimilarContacts.Top; // item 3: full height
			// The three items have four gaps: above, between and below. For example, a client
			// height of 470 gives (470 - 225) / 4 = 61 after integer division.
			int nVPad = (ClientSize.Height - nItemHeight1 - nItemHeight2 - nItemHeight3) / (4);

			int Y = nVPad;
			// item1
			this.lblConflicts.Top = Y;
			// Bottom-aligns the button with the end of the item, so it keeps its distance below
			// the label. With a 61-pixel gap, the label sits at 61 and the button at 61 + 75 - 37
			// = 99.
			this.btnMergeConflicts.Top = Y + nItemHeight1 - this.btnMergeConflicts.Height;

			Y += nItemHeight1 + nVPad;
			// item2
			this.lblJunkContacts.Top = Y;
			this.btnProcessJunkContacts.Top = Y + nItemHeight1 - this.btnProcessJunkContacts.Height;

			Y += nItemHeight1 + nVPad;
			// item3
			this.lblSimilarContacts.Top = Y;
			this.btnSimilarContacts.Top = Y + nItemHeight1 - this.btnSimilarContacts.Height;

			Y += nItemHeight1 + nVPad;
		}

		public override void OnPageLocalized()
		{
		}

		public override void OnPageEnter()
		{
			try
			{
				m_wizard.Text = this.lang["FormCaption"].Replace("{PN}", Globals.Lang["LID_PRODUCT_NAME"]);
				m_wizard.GetWizardButton(EWizardButton.wbNext).Visible = false;
				m_wizard.GetWizardButton(EWizardButton.wbDebug).Visible = false;

				bool blockJunk = false;
				if (!string.IsNullOrEmpty(Wizard.fp.Actions_BlockJunkFolder_EntryID) && Wizard.fp.oFolder != null)
				{
					// The junk-contact action is blocked only when the wizard's current folder
					// matches both the stored entry ID and the stored store ID.
					blockJunk = Wizard.fp.oFolder.EntryID == Wizard.fp.Actions_BlockJunkFolder_EntryID && Wizard.fp.oFolder.StoreID == Wizard.fp.Actions_BlockJunkFolder_StoreID;
				}
				btnProcessJunkContacts.Enabled = !blockJunk;
			}
			catch (Exception exc)
			{
				Globals.Log.Error("CtlWizardPageActions.OnPageEnter", exc);
			}
		}

		public override void OnPageLeave(bool bWizardClosing)
		{
			if (!bWizardClosing)
			{
				// Skipped while the wizard is closing; otherwise Next reappears for the other
				// pages and Debug follows the option setting.
				m_wizard.GetWizardButton(EWizardButton.wbNext).Visible = true;
				m_wizard.GetWizardButton(EWizardButton.wbDebug).Visible = Globals.Options.DebugButton;
			}
		}

		public override void OnActivateProduct()
		{
			// Re-runs OnPageEnter so the caption, button visibility and junk-button state are
			// refreshed.
			this.OnPageEnter();
		}

		public override bool OnWizardButtonClick(EWizardButton nBtn)
		{
			return false;
		}

		public override void OnWizardClosing(object sender, FormClosingEventArgs e)
		{
		}

		private void btnMergeConflicts_Click(object sender, EventArgs e)
		{
			// The mode switch happens only when ShowBuyFullVersion returns true; otherwise the
			// page stays as it is.
			if (CForms.ShowBuyFullVersion(EBuyOnlineUtmContent.UIDialog, false, false))
			{
				Wizard.DR.ResetStats();
				Wizard.fp.nMode = EWizardMode.MergeConflicts;
				m_wizard.ShowNextPage("welcome", false);
			}
		}

		private void btnProcessJunkContacts_Click(object sender, EventArgs e)
		{
			Wizard.DR.ResetStats();
			Wizard.fp.nMode = EWizardMode.JunkContacts;
			// Clears the stored block-folder IDs, so the junk button is not disabled by them the
			// next time this page is entered.
			Wizard.fp.Actions_BlockJunkFolder_EntryID = null;
			Wizard.fp.Actions_BlockJunkFolder_StoreID = null;
			m_wizard.ShowNextPage("welcome", false);
		}

		private void btnSimilarContacts_Click(object sender, EventArgs e)
		{
			Wizard.DR.ResetStats();
			Wizard.fp.nMode = EWizardMode.SimilarContacts;
			m_wizard.ShowNextPage("welcome", false);
		}

		//<CONTROLS> methods

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtlWizardPageActions));
			this.lblConflicts = new System.Windows.Forms.Label();
			this.btnMergeConflicts = new System.Windows.Forms.Button();
			this.btnProcessJunkContacts = new System.Windows.Forms.Button();
			this.lblJunkContacts = new System.Windows.Forms.Label();
			this.lang = new DuplicateRemover.CLangControl();
			this.btnSimilarContacts = new System.Windows.Forms.Button();
			this.lblSimilarContacts = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblConflicts
			// 
			this.lblConflicts.AutoSize = true;
			this.lblConflicts.Location = new System.Drawing.Point(26, 59);
			this.lblConflicts.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblConflicts.Name = "lblConflicts";
			this.lblConflicts.Size = new System.Drawing.Size(450, 21);
			this.lblConflicts.TabIndex = 0;
			this.lblConflicts.Text = "Some duplicate items were not merged due to conflicting fields.";
			// 
			// btnMergeConflicts
			// 
			this.btnMergeConflicts.BackColor = System.Drawing.SystemColors.Control;
			this.btnMergeConflicts.Location = new System.Drawing.Point(366, 97);
			this.btnMergeConflicts.Margin = new System.Windows.Forms.Padding(4);
			this.btnMergeConflicts.Name = "btnMergeConflicts";
			this.btnMergeConflicts.Size = new System.Drawing.Size(237, 37);
			this.btnMergeConflicts.TabIndex = 1;
			this.btnMergeConflicts.Text = "Merge Conflicting Items...";
			this.btnMergeConflicts.UseVisualStyleBackColor = true;
			this.btnMergeConflicts.Click += new System.EventHandler(this.btnMergeConflicts_Click);
			// 
			// btnProcessJunkContacts
			// 
			this.btnProcessJunkContacts.BackColor = System.Drawing.SystemColors.Control;
			this.btnProcessJunkContacts.Location = new System.Drawing.Point(366, 232);
			this.btnProcessJunkContacts.Margin = new System.Windows.Forms.Padding(4);
			this.btnProcessJunkContacts.Name = "btnProcessJunkContacts";
			this.btnProcessJunkContacts.Size = new System.Drawing.Size(237, 37);
			this.btnProcessJunkContacts.TabIndex = 3;
			this.btnProcessJunkContacts.Text = "Cleanup Junk Contacts...";
			this.btnProcessJunkContacts.UseVisualStyleBackColor = true;
			this.btnProcessJunkContacts.Click += new System.EventHandler(this.btnProcessJunkContacts_Click);
			// 
			// lblJunkContacts
			// 
			this.lblJunkContacts.AutoSize = true;
			this.lblJunkContacts.Location = new System.Drawing.Point(26, 194);
			this.lblJunkContacts.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblJunkContacts.Name = "lblJunkContacts";
			this.lblJunkContacts.Size = new System.Drawing.Size(395, 21);
			this.lblJunkContacts.TabIndex = 2;
			this.lblJunkContacts.Text = "To remove junk contacts click \"Cleanup Junk Contacts...\"";
			// 
			// lang
			// 
			this.lang.BackColor = System.Drawing.Color.White;
			this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lang.Location = new System.Drawing.Point(244, 4);
			this.lang.Margin = new System.Windows.Forms.Padding(4);
			this.lang.Name = "lang";
			this.lang.Size = new System.Drawing.Size(432, 34);
			this.lang.TabIndex = 4;
			this.lang.TextOffset = new System.Drawing.Point(0, 0);
			this.lang.UnparsedTexts = ((System.Collections.Generic.List<string>)(resources.GetObject("lang.UnparsedTexts")));
			this.lang.Visible = false;
			// 
			// btnSimilarContacts
			// 
			this.btnSimilarContacts.BackColor = System.Drawing.SystemColors.Control;
			this.btnSimilarContacts.Location = new System.Drawing.Point(366, 348);
			this.btnSimilarContacts.Margin = new System.Windows.Forms.Padding(4);
			this.btnSimilarContacts.Name = "btnSimilarContacts";
			this.btnSimilarContacts.Size = new System.Drawing.Size(237, 37);
			this.btnSimilarContacts.TabIndex = 6;
			this.btnSimilarContacts.Text = "Merge Similar Contacts...";
			this.btnSimilarContacts.UseVisualStyleBackColor = true;
			this.btnSimilarContacts.Click += new System.EventHandler(this.btnSimilarContacts_Click);
			// 
			// lblSimilarContacts
			// 
			this.lblSimilarContacts.AutoSize = true;
			this.lblSimilarContacts.Location = new System.Drawing.Point(26, 310);
			this.lblSimilarContacts.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblSimilarContacts.Name = "lblSimilarContacts";
			this.lblSimilarContacts.Size = new System.Drawing.Size(470, 21);
			this.lblSimilarContacts.TabIndex = 5;
			this.lblSimilarContacts.Text = "To find and merge similar contacts click “Merge Similar Contacts...”";
			// 
			// CtlWizardPageActions
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.btnSimilarContacts);
			this.Controls.Add(this.lblSimilarContacts);
			this.Controls.Add(this.btnProcessJunkContacts);
			this.Controls.Add(this.lblJunkContacts);
			this.Controls.Add(this.btnMergeConflicts);
			this.Controls.Add(this.lblConflicts);
			this.Controls.Add(this.lang);
			this.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = dbgMODULENAME;
			this.Size = new System.Drawing.Size(784, 472);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		//</CONTROLS>
	}
}
