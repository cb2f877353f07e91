/*
 * A modal dialog asks whether to review duplicates before processing or to process them at once,
 * and can remember the choice for the remaining folders. The constructor trims the layout, scales
 * it and checks the radio button that matches the current result. The button handlers then write
 * the choice through the shadowing DialogResult property, which also captures the checkbox and
 * sets the underlying Windows Forms result.
 */
namespace DuplicateRemover
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    public class FormProgressHint : Form
    {
        public const string MODULENAME = ".FormProgressHint";

        /// <summary>
        /// Default is implicitly 0 and Review is set to 0, so the two are equal and Process is 1.
        /// </summary>
        public enum EResult
        {
            Default,
            Review = 0,
            Process
        }

        /// <summary>
        /// Copied from the checkbox each time DialogResult is assigned, so it reflects the box at
        /// the moment a button closes the dialog.
        /// </summary>
        public bool DontShow4Rest { get; private set; }

        EResult m_result;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox fra;
        private System.Windows.Forms.RadioButton optProcess;
        private System.Windows.Forms.RadioButton optMerge;
        private System.Windows.Forms.RadioButton optReview;
        private System.Windows.Forms.CheckBox chkDontShow;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.CheckBox chkDontShow4Rest;

        // Metody
        public FormProgressHint(bool dontShow4RestVisible)
        {
            InitializeComponent();

            Globals.Lang.LocalizeForm(this);
            // When the checkbox is hidden, OK and Help move up by its height and the form shrinks
            // by the same amount; this runs before Scale so both use unscaled sizes.
            if (!dontShow4RestVisible)
            {
                int nDiff = this.chkDontShow4Rest.Height;
                this.btnOK.Top -= nDiff;
                this.btnHelp.Top -= nDiff;
                this.Height -= nDiff;
            }
            this.Scale(WinApi.PrimaryDPIScaleFactor);

            // m_result still holds 0 here, which equals Review, so optReview is checked; other
            // values are logged and treated as Review.
            switch (m_result)
            {
            case EResult.Review:
                this.optReview.Checked = true;
                break;
            case EResult.Process:
                this.optProcess.Checked = true;
                break;
            default:
                Globals.Log.Assert(false, MODULENAME, "49");
                goto case EResult.Review;
            }
            this.chkDontShow4Rest.Visible = dontShow4RestVisible;

            chkDontShow4Rest.Checked = DontShow4Rest = false;
        }

        
        private void btnHelp_Click(Object sender, System.EventArgs e)
        {
            Globals.Lib.ShowContextHelp("View_Duplicate_Remover_Report.htm");
        }

        private void btnCancel_Click(Object sender, System.EventArgs e)
        {
            this.DialogResult = EResult.Review;
        }

        private void btnOK_Click(Object sender, System.EventArgs e)
        {
            if (optProcess.Checked)
            {
                this.DialogResult = EResult.Process;
                return;
            }
            Globals.Log.Assert(this.optReview.Checked, MODULENAME, "70");
            this.DialogResult = EResult.Review;
        }

        public new EResult DialogResult
        {
            get { return m_result; }
            private set
            {
                m_result = value;
                DontShow4Rest = chkDontShow4Rest.Checked;
                // Because Review equals Default, only Process produces OK, while Review and
                // Default both produce Cancel.
                base.DialogResult = (m_result == EResult.Default ? System.Windows.Forms.DialogResult.Cancel : System.Windows.Forms.DialogResult.OK);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnCancel sits at -100,-100, outside the client area, and acts only as CancelButton for
        /// Escape; AutoScaleMode None leaves DPI scaling to the constructor's Scale call.
        /// </summary>
        private void InitializeComponent()
        {
            this.fra = new System.Windows.Forms.GroupBox();
            this.optProcess = new System.Windows.Forms.RadioButton();
            this.optMerge = new System.Windows.Forms.RadioButton();
            this.optReview = new System.Windows.Forms.RadioButton();
            this.chkDontShow = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.chkDontShow4Rest = new System.Windows.Forms.CheckBox();
            this.fra.SuspendLayout();
            this.SuspendLayout();
            this.fra.Controls.Add(this.optProcess);
            this.fra.Controls.Add(this.optMerge);
            this.fra.Controls.Add(this.optReview);
            this.fra.Location = new System.Drawing.Point(12, 12);
            this.fra.Name = "fra";
            this.fra.Size = new System.Drawing.Size(362, 111);
            this.fra.TabIndex = 0;
            this.fra.TabStop = false;
            this.fra.Text = "What would you like to do with the duplicates:";
            this.optProcess.AutoSize = true;
            this.optProcess.Location = new System.Drawing.Point(25, 66);
            this.optProcess.Name = "optProcess";
            this.optProcess.Size = new System.Drawing.Size(155, 25);
            this.optProcess.TabIndex = 2;
            this.optProcess.TabStop = true;
            this.optProcess.Text = "&Process duplicates";
            this.optProcess.UseVisualStyleBackColor = true;
            this.optMerge.AutoSize = true;
            this.optMerge.Location = new System.Drawing.Point(25, 66);
            this.optMerge.Name = "optMerge";
            this.optMerge.Size = new System.Drawing.Size(239, 25);
            this.optMerge.TabIndex = 1;
            this.optMerge.TabStop = true;
            this.optMerge.Text = "Compare and merge manually";
            this.optMerge.UseVisualStyleBackColor = true;
            this.optMerge.Visible = false;
            this.optReview.AutoSize = true;
            this.optReview.Checked = true;
            this.optReview.Location = new System.Drawing.Point(25, 35);
            this.optReview.Name = "optReview";
            this.optReview.Size = new System.Drawing.Size(268, 25);
            this.optReview.TabIndex = 0;
            this.optReview.TabStop = true;
            this.optReview.Text = "&Review before processing (default)";
            this.optReview.UseVisualStyleBackColor = true;
            this.chkDontShow.AutoSize = true;
            this.chkDontShow.Location = new System.Drawing.Point(12, 129);
            this.chkDontShow.Name = "chkDontShow";
            this.chkDontShow.Size = new System.Drawing.Size(222, 25);
            this.chkDontShow.TabIndex = 1;
            this.chkDontShow.Text = "Do not show this dialog box";
            this.chkDontShow.UseVisualStyleBackColor = true;
            this.chkDontShow.Visible = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(-100, -100);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 34);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.btnOK.Location = new System.Drawing.Point(274, 167);
            this.btnOK.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(100, 34);
            this.btnOK.TabIndex = 9;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnHelp.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnHelp.Location = new System.Drawing.Point(12, 167);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(100, 34);
            this.btnHelp.TabIndex = 11;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            this.chkDontShow4Rest.AutoSize = true;
            this.chkDontShow4Rest.Location = new System.Drawing.Point(12, 129);
            this.chkDontShow4Rest.Name = "chkDontShow4Rest";
            this.chkDontShow4Rest.Size = new System.Drawing.Size(358, 25);
            this.chkDontShow4Rest.TabIndex = 12;
            this.chkDontShow4Rest.Text = "Remember selection for the remaining folder(s)";
            this.chkDontShow4Rest.UseVisualStyleBackColor = true;
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(388, 212);
            this.Controls.Add(this.chkDontShow4Rest);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkDontShow);
            this.Controls.Add(this.fra);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormProgressHint";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Duplicate Remover - Choose Action";
            this.fra.ResumeLayout(false);
            this.fra.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
