namespace DuplicateRemover
{
    partial class FormDebugManualMerge
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnSetBothItems = new System.Windows.Forms.Button();
            this.btnSwap = new System.Windows.Forms.Button();
            this.btnSetItem2 = new System.Windows.Forms.Button();
            this.btnSetItem1 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtItem2 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtItem1 = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnMerge = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.mnuMergeMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuMergeNosave = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMergeSkipconflictsNosave = new System.Windows.Forms.ToolStripMenuItem();
            this.sep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuMerge = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMergeSkipconflicts = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.mnuMergeMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnSetBothItems);
            this.groupBox1.Controls.Add(this.btnSwap);
            this.groupBox1.Controls.Add(this.btnSetItem2);
            this.groupBox1.Controls.Add(this.btnSetItem1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.txtItem2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.txtItem1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(780, 107);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Items";
            // 
            // btnSetBothItems
            // 
            this.btnSetBothItems.Location = new System.Drawing.Point(583, 71);
            this.btnSetBothItems.Name = "btnSetBothItems";
            this.btnSetBothItems.Size = new System.Drawing.Size(186, 25);
            this.btnSetBothItems.TabIndex = 7;
            this.btnSetBothItems.Text = "Set Both From Explorer.Selection";
            this.btnSetBothItems.UseVisualStyleBackColor = true;
            this.btnSetBothItems.Click += new System.EventHandler(this.btnSetBothItems_Click);
            // 
            // btnSwap
            // 
            this.btnSwap.Location = new System.Drawing.Point(485, 71);
            this.btnSwap.Name = "btnSwap";
            this.btnSwap.Size = new System.Drawing.Size(92, 25);
            this.btnSwap.TabIndex = 6;
            this.btnSwap.Text = "Swap";
            this.btnSwap.UseVisualStyleBackColor = true;
            this.btnSwap.Click += new System.EventHandler(this.btnSwap_Click);
            // 
            // btnSetItem2
            // 
            this.btnSetItem2.Location = new System.Drawing.Point(584, 42);
            this.btnSetItem2.Name = "btnSetItem2";
            this.btnSetItem2.Size = new System.Drawing.Size(185, 24);
            this.btnSetItem2.TabIndex = 5;
            this.btnSetItem2.Text = "Set From Explorer.Selection";
            this.btnSetItem2.UseVisualStyleBackColor = true;
            this.btnSetItem2.Click += new System.EventHandler(this.btnSetItem2_Click);
            // 
            // btnSetItem1
            // 
            this.btnSetItem1.Location = new System.Drawing.Point(584, 15);
            this.btnSetItem1.Name = "btnSetItem1";
            this.btnSetItem1.Size = new System.Drawing.Size(185, 24);
            this.btnSetItem1.TabIndex = 4;
            this.btnSetItem1.Text = "Set From Explorer.Selection";
            this.btnSetItem1.UseVisualStyleBackColor = true;
            this.btnSetItem1.Click += new System.EventHandler(this.btnSetItem1_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Duplicate:";
            // 
            // txtItem2
            // 
            this.txtItem2.Location = new System.Drawing.Point(67, 45);
            this.txtItem2.Name = "txtItem2";
            this.txtItem2.ReadOnly = true;
            this.txtItem2.Size = new System.Drawing.Size(511, 20);
            this.txtItem2.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Original:";
            // 
            // txtItem1
            // 
            this.txtItem1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.txtItem1.Location = new System.Drawing.Point(67, 19);
            this.txtItem1.Name = "txtItem1";
            this.txtItem1.ReadOnly = true;
            this.txtItem1.Size = new System.Drawing.Size(511, 20);
            this.txtItem1.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtLog);
            this.groupBox2.Location = new System.Drawing.Point(12, 125);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(780, 336);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Log";
            // 
            // txtLog
            // 
            this.txtLog.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.txtLog.Location = new System.Drawing.Point(11, 18);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtLog.Size = new System.Drawing.Size(758, 306);
            this.txtLog.TabIndex = 0;
            this.txtLog.WordWrap = false;
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(13, 467);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(101, 26);
            this.btnClear.TabIndex = 2;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnMerge
            // 
            this.btnMerge.Location = new System.Drawing.Point(578, 467);
            this.btnMerge.Name = "btnMerge";
            this.btnMerge.Size = new System.Drawing.Size(104, 26);
            this.btnMerge.TabIndex = 4;
            this.btnMerge.Text = "Merge";
            this.btnMerge.UseVisualStyleBackColor = true;
            this.btnMerge.Click += new System.EventHandler(this.btnMerge_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(688, 467);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 26);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // mnuMergeMenu
            // 
            this.mnuMergeMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuMergeNosave,
            this.mnuMergeSkipconflictsNosave,
            this.sep1,
            this.mnuMerge,
            this.mnuMergeSkipconflicts});
            this.mnuMergeMenu.Name = "mnuMergeMenu";
            this.mnuMergeMenu.Size = new System.Drawing.Size(305, 120);
            // 
            // mnuMergeNosave
            // 
            this.mnuMergeNosave.Name = "mnuMergeNosave";
            this.mnuMergeNosave.Size = new System.Drawing.Size(304, 22);
            this.mnuMergeNosave.Text = "Merge (Dont Save Changes)";
            this.mnuMergeNosave.Click += new System.EventHandler(this.mnuMergeNosave_Click);
            // 
            // mnuMergeSkipconflictsNosave
            // 
            this.mnuMergeSkipconflictsNosave.Name = "mnuMergeSkipconflictsNosave";
            this.mnuMergeSkipconflictsNosave.Size = new System.Drawing.Size(304, 22);
            this.mnuMergeSkipconflictsNosave.Text = "Merge (Dont Save Changes, Ignore Conflicts)";
            this.mnuMergeSkipconflictsNosave.Click += new System.EventHandler(this.mnuMergeSkipconflictsNosave_Click);
            // 
            // sep1
            // 
            this.sep1.Name = "sep1";
            this.sep1.Size = new System.Drawing.Size(301, 6);
            // 
            // mnuMerge
            // 
            this.mnuMerge.Name = "mnuMerge";
            this.mnuMerge.Size = new System.Drawing.Size(304, 22);
            this.mnuMerge.Text = "Merge";
            this.mnuMerge.Click += new System.EventHandler(this.mnuMerge_Click);
            // 
            // mnuMergeSkipconflicts
            // 
            this.mnuMergeSkipconflicts.Name = "mnuMergeSkipconflicts";
            this.mnuMergeSkipconflicts.Size = new System.Drawing.Size(304, 22);
            this.mnuMergeSkipconflicts.Text = "Merge (Ignore Conflicts)";
            this.mnuMergeSkipconflicts.Click += new System.EventHandler(this.mnuMergeSkipconflicts_Click);
            // 
            // FormDebugManualMerge
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(801, 502);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnMerge);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDebugManualMerge";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "braveBex Duplicate Remover - Manual Merge (DEBUG)";
            this.Load += new System.EventHandler(this.FormDebugManualMerge_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.mnuMergeMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtItem2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtItem1;
        private System.Windows.Forms.Button btnSetBothItems;
        private System.Windows.Forms.Button btnSwap;
        private System.Windows.Forms.Button btnSetItem2;
        private System.Windows.Forms.Button btnSetItem1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox txtLog;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnMerge;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ContextMenuStrip mnuMergeMenu;
        private System.Windows.Forms.ToolStripMenuItem mnuMergeNosave;
        private System.Windows.Forms.ToolStripMenuItem mnuMerge;
        private System.Windows.Forms.ToolStripSeparator sep1;
        private System.Windows.Forms.ToolStripMenuItem mnuMergeSkipconflictsNosave;
        private System.Windows.Forms.ToolStripMenuItem mnuMergeSkipconflicts;
    }
}
