/*
 * A user control that shows one visible checkbox and, on each resize, gives it the text, font and
 * height of one of six hidden template checkboxes. The chosen template is the first, in index
 * order 0 to 5, whose width fits the control; if none fits, the last one is used. The constructor
 * locks resizing while the designer code runs, then sizes the control to fit the largest template.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover
{
	internal class CheckBoxFB : UserControl
	{
		private const string MODULENAME = nameof(CheckBoxFB);
		private List<CheckBox> lstCheckboxTemplate;

		private IContainer components;
		private CheckBox chkTemplate2;
		private CheckBox chkTemplate1;
		private CheckBox chkTemplate5;
		private CheckBox chkTemplate0;
		private CheckBox chkTemplate4;
		private CheckBox chkTemplate3;
		public CheckBox chkBackupFolder;

		/// <summary>
		/// While this is true, OnResize skips the layout, because the templates don't exist yet
		/// while InitializeComponent is running.
		/// </summary>
		private bool m_bLockResize = true;
		private bool m_bHandleStateChange = true;

		public CheckBoxFB()
		{
			m_bLockResize = true;
			InitializeComponent();
			m_bLockResize = false;
			// Tag holds the index of the template last copied; -1 matches no template, so the
			// first layout always copies one.
			chkBackupFolder.Tag = -1;
			this.Size = GetMaxSize();		
			RefreshWizardBackupState();
		}

		/// <summary>
		/// Width and height are maximised separately, so they can come from different templates:
		/// the designer sizes give 241 from template 0 and 49 from template 1.
		/// </summary>
		public Size GetMaxSize()
		{
			Size maxSize = new Size(0 , 0);

			for (int i = 0; true; ++i)
			{
				Control ctl = chkTemplate(i);

				if (ctl == null)
					break;

				if (maxSize.Width < ctl.Width)
					maxSize.Width = ctl.Width;

				if (maxSize.Height < ctl.Height)
					maxSize.Height = ctl.Height;
			}
			return maxSize;
		}

		protected override void OnResize(EventArgs e)
		{
			if (!m_bLockResize)
				ctl_OnResize();
			
			base.OnResize(e);
		}

		private void ctl_OnResize()        
		{
			int width = this.Width, height = this.Height;
			int xOffset = 0, templateWidth = 0, boxWidth = 0;
			Control curCheckBox = null;
			int curIdx = 0;

			CheckBox chkCurrent = chkBackupFolder;

			if (width < 0)
				width = 0;

			// With a width of 150, templates 0 (241) and 1 (167) are skipped and template 2 (145)
			// is picked.
			for (int i = 0; true; ++i)
			{
				curCheckBox = chkTemplate(i);

				if (curCheckBox == null)
				{
					curIdx = i - 1;
					curCheckBox = chkTemplate(curIdx);
					break;
				}

				if (curCheckBox.Width <= width)
				{
					curIdx = i;
					break;
				}
			}

			templateWidth = curCheckBox.Width;

			// A template wider than the control can only be the last one; the checkbox is then
			// shrunk to the control's width.
			if (templateWidth > width)
			{
				boxWidth = width;
			}
			else
			{
				boxWidth = templateWidth;
				xOffset += (width - boxWidth) / 2;
			}

			// The template's text, font and height are copied only when the chosen index changes.
			if ((int)chkCurrent.Tag != curIdx)
			{
				chkCurrent.Text = curCheckBox.Text;
				chkCurrent.Font = curCheckBox.Font;
				chkCurrent.Tag = curIdx;
				chkCurrent.Height = curCheckBox.Height;
			}

			chkCurrent.Top = (height - chkCurrent.Height) / 2;
			chkCurrent.Width = boxWidth;				
		}

		/// <summary>
		/// Builds the list once, in index order, and returns null past its end, which stops the
		/// loops in GetMaxSize and ctl_OnResize.
		/// </summary>
		private CheckBox chkTemplate(int i)
		{
			if (lstCheckboxTemplate == null)
			{
				lstCheckboxTemplate = new List<CheckBox>();
				lstCheckboxTemplate.Add(chkTemplate0);
				lstCheckboxTemplate.Add(chkTemplate1);
				lstCheckboxTemplate.Add(chkTemplate2);
				lstCheckboxTemplate.Add(chkTemplate3);
				lstCheckboxTemplate.Add(chkTemplate4);
				lstCheckboxTemplate.Add(chkTemplate5);
			}

			if (i < lstCheckboxTemplate.Count)
				return lstCheckboxTemplate[i];
			else
				return null;
		}

		private void chkBackupFolder_Click(object sender, EventArgs e)
		{
		}

		private void OnWizardBackupStateChange(object sender, EventArgs e)
		{
			if (m_bHandleStateChange)
				RefreshWizardBackupState();
		}

		public void RefreshWizardBackupState()
		{
		}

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
			this.chkTemplate2 = new System.Windows.Forms.CheckBox();
			this.chkTemplate1 = new System.Windows.Forms.CheckBox();
			this.chkTemplate5 = new System.Windows.Forms.CheckBox();
			this.chkTemplate0 = new System.Windows.Forms.CheckBox();
			this.chkTemplate4 = new System.Windows.Forms.CheckBox();
			this.chkTemplate3 = new System.Windows.Forms.CheckBox();
			this.chkBackupFolder = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// chkTemplate2
			// 
			this.chkTemplate2.AutoCheck = false;
			this.chkTemplate2.Checked = true;
			this.chkTemplate2.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkTemplate2.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.chkTemplate2.Location = new System.Drawing.Point(-1, 207);
			this.chkTemplate2.Margin = new System.Windows.Forms.Padding(0);
			this.chkTemplate2.Name = "chkTemplate2";
			this.chkTemplate2.Size = new System.Drawing.Size(145, 41);
			this.chkTemplate2.TabIndex = 22;
			this.chkTemplate2.Text = "Backup data before processing";
			this.chkTemplate2.UseVisualStyleBackColor = true;
			this.chkTemplate2.Visible = false;
			// 
			// chkTemplate1
			// 
			this.chkTemplate1.AutoCheck = false;
			this.chkTemplate1.Checked = true;
			this.chkTemplate1.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkTemplate1.Location = new System.Drawing.Point(-1, 159);
			this.chkTemplate1.Margin = new System.Windows.Forms.Padding(0);
			this.chkTemplate1.Name = "chkTemplate1";
			this.chkTemplate1.Size = new System.Drawing.Size(167, 49);
			this.chkTemplate1.TabIndex = 21;
			this.chkTemplate1.Text = "Backup data before processing";
			this.chkTemplate1.UseVisualStyleBackColor = true;
			this.chkTemplate1.Visible = false;
			// 
			// chkTemplate5
			// 
			this.chkTemplate5.AutoCheck = false;
			this.chkTemplate5.AutoSize = true;
			this.chkTemplate5.Location = new System.Drawing.Point(-1, 297);
			this.chkTemplate5.Margin = new System.Windows.Forms.Padding(0);
			this.chkTemplate5.Name = "chkTemplate5";
			this.chkTemplate5.Size = new System.Drawing.Size(79, 25);
			this.chkTemplate5.TabIndex = 20;
			this.chkTemplate5.Text = "Backup";
			this.chkTemplate5.UseVisualStyleBackColor = true;
			this.chkTemplate5.Visible = false;
			// 
			// chkTemplate0
			// 
			this.chkTemplate0.AutoCheck = false;
			this.chkTemplate0.AutoSize = true;
			this.chkTemplate0.Location = new System.Drawing.Point(0, 133);
			this.chkTemplate0.Margin = new System.Windows.Forms.Padding(0);
			this.chkTemplate0.Name = "chkTemplate0";
			this.chkTemplate0.Size = new System.Drawing.Size(241, 25);
			this.chkTemplate0.TabIndex = 19;
			this.chkTemplate0.Text = "Backup data before processing";
			this.chkTemplate0.UseVisualStyleBackColor = true;
			this.chkTemplate0.Visible = false;
			// 
			// chkTemplate4
			// 
			this.chkTemplate4.AutoCheck = false;
			this.chkTemplate4.AutoSize = true;
			this.chkTemplate4.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.chkTemplate4.Location = new System.Drawing.Point(-1, 274);
			this.chkTemplate4.Margin = new System.Windows.Forms.Padding(0);
			this.chkTemplate4.Name = "chkTemplate4";
			this.chkTemplate4.Size = new System.Drawing.Size(98, 21);
			this.chkTemplate4.TabIndex = 18;
			this.chkTemplate4.Text = "Backup data";
			this.chkTemplate4.UseVisualStyleBackColor = true;
			this.chkTemplate4.Visible = false;
			// 
			// chkTemplate3
			// 
			this.chkTemplate3.AutoCheck = false;
			this.chkTemplate3.AutoSize = true;
			this.chkTemplate3.Location = new System.Drawing.Point(-1, 248);
			this.chkTemplate3.Margin = new System.Windows.Forms.Padding(0);
			this.chkTemplate3.Name = "chkTemplate3";
			this.chkTemplate3.Size = new System.Drawing.Size(113, 25);
			this.chkTemplate3.TabIndex = 17;
			this.chkTemplate3.Text = "Backup data";
			this.chkTemplate3.UseVisualStyleBackColor = true;
			this.chkTemplate3.Visible = false;
			// 
			// chkBackupFolder
			// 
			this.chkBackupFolder.AutoCheck = false;
			this.chkBackupFolder.Location = new System.Drawing.Point(0, 0);
			this.chkBackupFolder.Margin = new System.Windows.Forms.Padding(0);
			this.chkBackupFolder.Name = "chkBackupFolder";
			this.chkBackupFolder.Size = new System.Drawing.Size(109, 26);
			this.chkBackupFolder.TabIndex = 23;
			this.chkBackupFolder.Text = "<Backup>";
			this.chkBackupFolder.UseVisualStyleBackColor = true;
			this.chkBackupFolder.Click += new System.EventHandler(this.chkBackupFolder_Click);
			// 
			// CheckBoxFB
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 21F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.chkTemplate2);
			this.Controls.Add(this.chkTemplate1);
			this.Controls.Add(this.chkTemplate5);
			this.Controls.Add(this.chkTemplate0);
			this.Controls.Add(this.chkTemplate4);
			this.Controls.Add(this.chkTemplate3);
			this.Controls.Add(this.chkBackupFolder);
			this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = MODULENAME;
			this.Size = new System.Drawing.Size(323, 345);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
