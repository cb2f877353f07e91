namespace DuplicateRemover
{
    partial class FormWizard2
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnReviewAndMerge;
        private System.Windows.Forms.Button btnSkip;

        /// <summary>
        /// Liberare le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate,
        /// false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto di questo metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnReviewAndMerge = new System.Windows.Forms.Button();
            this.btnSkip = new System.Windows.Forms.Button();
            this.panBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // panContent
            // 
            this.panContent.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            // 
            // panBottom
            // 
            this.panBottom.Controls.Add(this.btnSkip);
            this.panBottom.Controls.Add(this.btnReviewAndMerge);
            this.panBottom.Controls.SetChildIndex(this.btnReviewAndMerge, 0);
            this.panBottom.Controls.SetChildIndex(this.btnSkip, 0);
            // 
            // btnReviewAndMerge
            // 
            this.btnReviewAndMerge.Location = new System.Drawing.Point(348, 11);
            this.btnReviewAndMerge.Name = "btnReviewAndMerge";
            this.btnReviewAndMerge.Size = new System.Drawing.Size(120, 34);
            this.btnReviewAndMerge.TabIndex = 10;
            this.btnReviewAndMerge.Text = "Review";
            this.btnReviewAndMerge.UseVisualStyleBackColor = true;
            this.btnReviewAndMerge.Visible = false;
            this.btnReviewAndMerge.Click += new System.EventHandler(this.btnReviewAndMerge_Click);
            // 
            // btnSkip
            // 
            this.btnSkip.Location = new System.Drawing.Point(222, 11);
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.Size = new System.Drawing.Size(120, 34);
            this.btnSkip.TabIndex = 11;
            this.btnSkip.Text = "Skip this Step";
            this.btnSkip.UseVisualStyleBackColor = true;
            this.btnSkip.Visible = false;
            this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
            // 
            // FormWizard2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(794, 571);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "FormWizard2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormWizard2_FormClosed);
            this.Load += new System.EventHandler(this.FormWizard2_Load);
            this.panBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
