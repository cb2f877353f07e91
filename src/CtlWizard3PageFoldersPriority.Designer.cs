using System;
using System.Drawing;
using System.Windows.Forms;
using Redemption;

namespace DuplicateRemover
{
    partial class CtlWizard3PageFoldersPriority
    {
        private class ButtonNF : Button
        {
            public ButtonNF() { SetStyle(ControlStyles.Selectable, false); }
        }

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtlWizard3PageFoldersPriority));
            this.btnBottom = new DuplicateRemover.CtlWizard3PageFoldersPriority.ButtonNF();
            this.btnDown = new DuplicateRemover.CtlWizard3PageFoldersPriority.ButtonNF();
            this.btnUp = new DuplicateRemover.CtlWizard3PageFoldersPriority.ButtonNF();
            this.btnTop = new DuplicateRemover.CtlWizard3PageFoldersPriority.ButtonNF();
            this.lblList = new System.Windows.Forms.Label();
            this.tmrRefreshButtons = new System.Windows.Forms.Timer(this.components);
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colPath = new System.Windows.Forms.ColumnHeader();
            this.lvFolders = new System.Windows.Forms.ListView();
            this.lang = new DuplicateRemover.CLangControl();
            this.SuspendLayout();
            // 
            // btnBottom
            // 
            this.btnBottom.BackColor = System.Drawing.SystemColors.Control;
            this.btnBottom.Location = new System.Drawing.Point(623, 201);
            this.btnBottom.Margin = new System.Windows.Forms.Padding(4);
            this.btnBottom.Name = "btnBottom";
            this.btnBottom.Size = new System.Drawing.Size(125, 37);
            this.btnBottom.TabIndex = 13;
            this.btnBottom.Text = "Bottom";
            this.btnBottom.UseVisualStyleBackColor = true;
            this.btnBottom.Click += new System.EventHandler(this.btnBottom_Click);
            // 
            // btnDown
            // 
            this.btnDown.BackColor = System.Drawing.SystemColors.Control;
            this.btnDown.Location = new System.Drawing.Point(623, 156);
            this.btnDown.Margin = new System.Windows.Forms.Padding(4);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(125, 37);
            this.btnDown.TabIndex = 12;
            this.btnDown.Text = "Move Down";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.BackColor = System.Drawing.SystemColors.Control;
            this.btnUp.Location = new System.Drawing.Point(623, 111);
            this.btnUp.Margin = new System.Windows.Forms.Padding(4);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(125, 37);
            this.btnUp.TabIndex = 11;
            this.btnUp.Text = "Move Up";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnTop
            // 
            this.btnTop.BackColor = System.Drawing.SystemColors.Control;
            this.btnTop.Location = new System.Drawing.Point(623, 66);
            this.btnTop.Margin = new System.Windows.Forms.Padding(4);
            this.btnTop.Name = "btnTop";
            this.btnTop.Size = new System.Drawing.Size(125, 37);
            this.btnTop.TabIndex = 10;
            this.btnTop.Text = "Top";
            this.btnTop.UseVisualStyleBackColor = true;
            this.btnTop.Click += new System.EventHandler(this.btnTop_Click);
            // 
            // lblList
            // 
            this.lblList.AutoSize = true;
            this.lblList.Location = new System.Drawing.Point(26, 36);
            this.lblList.Name = "lblList";
            this.lblList.Size = new System.Drawing.Size(115, 21);
            this.lblList.TabIndex = 8;
            this.lblList.Text = "Search priority:";
            // 
            // tmrRefreshButtons
            // 
            this.tmrRefreshButtons.Interval = 1;
            this.tmrRefreshButtons.Tick += new System.EventHandler(this.RefreshButtons_Tick);
            // 
            // colName
            // 
            this.colName.Text = "Folder Name";
            this.colName.Width = 153;
            // 
            // colPath
            // 
            this.colPath.Text = "Folder Path";
            this.colPath.Width = 395;
            // 
            // lvFolders
            // 
            this.lvFolders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colPath});
            this.lvFolders.FullRowSelect = true;
            this.lvFolders.HideSelection = false;
            this.lvFolders.Location = new System.Drawing.Point(30, 66);
            this.lvFolders.MultiSelect = false;
            this.lvFolders.Name = "lvFolders";
            this.lvFolders.Size = new System.Drawing.Size(574, 347);
            this.lvFolders.TabIndex = 14;
            this.lvFolders.UseCompatibleStateImageBehavior = false;
            this.lvFolders.View = System.Windows.Forms.View.Details;
            this.lvFolders.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvFolders_ColumnClick);
            this.lvFolders.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvFolders_ItemSelectionChanged);
            // 
            // lang
            // 
            this.lang.BackColor = System.Drawing.Color.White;
            this.lang.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lang.Location = new System.Drawing.Point(126, 294);
            this.lang.Margin = new System.Windows.Forms.Padding(4);
            this.lang.Name = "lang";
            this.lang.Size = new System.Drawing.Size(557, 74);
            this.lang.TabIndex = 45;
            this.lang.TextOffset = new System.Drawing.Point(0, 0);
            this.lang.UnparsedTexts = ((System.Collections.Generic.List<string>)(resources.GetObject("lang.UnparsedTexts")));
            this.lang.Visible = false;
            // 
            // CtlWizard3PageFoldersPriority
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lang);
            this.Controls.Add(this.lvFolders);
            this.Controls.Add(this.btnBottom);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.btnTop);
            this.Controls.Add(this.lblList);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = "CtlWizard3PageFoldersPriority";
            this.Size = new System.Drawing.Size(784, 472);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private ButtonNF btnBottom;
        private ButtonNF btnDown;
        private ButtonNF btnUp;
        private ButtonNF btnTop;
        private Label lblList;
        private Timer tmrRefreshButtons;
        private ColumnHeader colName;
        private ColumnHeader colPath;
        private ListView lvFolders;
        private CLangControl lang;
    }
}
