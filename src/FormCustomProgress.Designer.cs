using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;

namespace DuplicateRemover {
	partial class FormCustomProgress : Form, IWizardProgress {

		System.Windows.Forms.ProgressBar ctlProgress;
		System.Windows.Forms.Label lblProgress;
		System.Windows.Forms.Button btnCancel;
		System.Windows.Forms.Timer tmrShow;
		System.Windows.Forms.Timer tmrRun;
		CLangControl lang;

		System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing) { // override dispose to clean up the component list.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCustomProgress));
			this.ctlProgress = new System.Windows.Forms.ProgressBar();
			this.lblProgress = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.tmrShow = new System.Windows.Forms.Timer(this.components);
			this.tmrRun = new System.Windows.Forms.Timer(this.components);
			this.lang = new CLangControl();
			this.SuspendLayout();
			this.ctlProgress.Location = new System.Drawing.Point(22, 51);
			this.ctlProgress.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.ctlProgress.Name = "ctlProgress";
			this.ctlProgress.Size = new System.Drawing.Size(472, 27);
			this.ctlProgress.TabIndex = 0;
			this.ctlProgress.Value = 50;
			this.lblProgress.AutoSize = true;
			this.lblProgress.Location = new System.Drawing.Point(18, 21);
			this.lblProgress.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(93, 21);
			this.lblProgress.TabIndex = 1;
			this.lblProgress.Text = "<Progress>";
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(209, 92);
			this.btnCancel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(100, 34);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.tmrShow.Tick += new System.EventHandler(this.tmrShow_Tick);
			this.tmrRun.Tick += new System.EventHandler(this.tmrRun_Tick);
			this.lang.BackColor = System.Drawing.Color.White;
			this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lang.Location = new System.Drawing.Point(70, 21);
			this.lang.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.lang.Name = "lang";
			this.lang.Size = new System.Drawing.Size(424, 78);
			this.lang.TabIndex = 5;
			this.lang.TextOffset = new System.Drawing.Point(0, 0);
			this.lang.UnparsedTexts = (System.Collections.Generic.List<string>)(resources.GetObject("lang.UnparsedTexts"));
			this.lang.Visible = false;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(518, 141);
			this.Controls.Add(this.lang);
			this.Controls.Add(this.ctlProgress);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.lblProgress);
			this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = "FormCustomProgress";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
