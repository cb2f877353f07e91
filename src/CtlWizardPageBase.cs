using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover
{
	/// <summary>
	/// Shared base for wizard pages: it holds the owning wizard and the page key, and defines the
	/// virtual lifecycle hooks, which do nothing by default.
	/// </summary>
	class CtlWizardPageBase : System.Windows.Forms.UserControl
	{
		const string MODULENAME = "CtlWizardPageBase";

		// CTlWizardPageBase has to be base class of CtlWizardPageWelcome,  CtlWizardPageWelcome2 and CtlWizardPageWelcome3
		// so it can't inherit from contol classes with additional constructors
		// This is because for construction of container class CtlWizardPageWelcome the constructor of CLangControl will be called
		// and for theis the .Designer.cs must be loaded.
		// and Visual Studio changes the .Designer.cs and the used LangControl ID to the new LangControl classes

		protected CtlWizardBase m_wizard;
		protected string m_key;

		//<CONTROLS> components

		private System.ComponentModel.IContainer components = null;
		//</CONTROLS>


		public CtlWizardPageBase()
		{
		}

		/// <summary>
		/// The parameterless constructor leaves m_wizard and m_key null and skips
		/// InitializeComponent.
		/// </summary>
		public CtlWizardPageBase(CtlWizardBase wizard, string key)
		{
			m_wizard = wizard;
			m_key = key;
			//<CONTROLS> components
			InitializeComponent();
		}

		public string Key
		{
			get { return m_key; }
		}

		/// <summary>
		/// Is called then the window is shown (initialize controls here)
		/// </summary>
		public virtual void OnPageLocalized()
		{
		}

		/// <summary>
		/// Is called when the page is entered (user shortly before was on the previous page or returns from next page)
		/// </summary>
		public virtual void OnPageEnter()
		{
		}

		/// <summary>
		/// Is called then the page is left (user click next or previous)
		/// </summary>
		public virtual void OnPageLeave(bool bWizardClosing)
		{
		}

		/// <summary>
		/// Called after the product is activated so a page can refresh its trial-dependent
		/// controls.
		/// </summary>
		public virtual void OnActivateProduct()
		{
		}

		/// <summary>
		/// Is called then user clicks next
		/// </summary>
		public virtual bool OnWizardButtonClick(EWizardButton nBtn)
		{
			// False means the page did not handle the button.
			return false;
		}

		/// <summary>
		/// Is called then user closes the Wizard (click Cancel, ESC or form-close).
		/// Close is aborted if e.Cancel is set to TRUE.
		/// </summary>
		public virtual void OnWizardClosing(object sender, FormClosingEventArgs e)
		{
		}

		/// <summary>
		/// The banner is picked by the current language. An empty language ID counts as English.
		/// Unknown IDs trigger an assertion and also fall back to English.
		/// </summary>
		public static Bitmap FreeVersionBanner_784x80 { get {
			var langID = Globals.Lang.LangID;
			if (string.IsNullOrEmpty(langID))
			{
				langID = "EN";
			}

			// try to load the banner in the requested language
			switch (langID)
			{
				case "DE":
					return DuplicateRemover.Properties.Resources.FreeVersionBanner_784x80_DE;
				case "FR":
					return DuplicateRemover.Properties.Resources.FreeVersionBanner_784x80_FR;
				case "EN":
					return DuplicateRemover.Properties.Resources.FreeVersionBanner_784x80_EN;
				default:
					Globals.Log.Assert(false, MODULENAME, "LangID");
					return DuplicateRemover.Properties.Resources.FreeVersionBanner_784x80_EN;
			}
		} }


		//<CONTROLS> methods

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
			this.SuspendLayout();
			// 
			// CtlWizardPageBase
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoSize = true;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = "CtlWizardPageBase";
			this.Size = new System.Drawing.Size(784, 472);
			this.ResumeLayout(false);
		}
		#endregion

		//</CONTROLS>
	}
}
