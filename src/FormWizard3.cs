/*
 * A six-page wizard is built and run, and its pages share one CData object. The constructor picks
 * the first page and seeds a back-navigation stack with the pages before it. It builds CData from
 * the profile or from a single enabled folder, adds every page, then localizes and scales the
 * form. OnLoad places the window, shows the first page and closes the please-wait window that was
 * open during construction. OnClosed closes that window too and, unless CloseWizard said
 * otherwise, calls Wizard._RunWizard_Done.
 */
namespace DuplicateRemover
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    using Redemption;

    using FormWizard3Classes;

    internal class FormWizard3 : CtlWizardBase
    {
        private const string MODULENAME = "FormWizard3";

        public enum EPageKey
        {
            Selector,
            Folders,
            FoldersPriority,
            Props,
            Original,
            Actions
        }

        // Metody
        public FormWizard3(FormPleaseWaitMT wait, EPageKey? peFirstPage = null, bool? pbShowInTaskbar = null,
            Rectangle? prcWizard = null, Rectangle? prcParent = null) : base()
        {
            try
            {
                // When these arguments are omitted, the wizard starts at Selector and shows in the
                // taskbar.
                EPageKey ePage = peFirstPage ?? EPageKey.Selector;
                bool bShowInTaskbar = pbShowInTaskbar ?? true;
                CtlWizardPageBase page = null;

                EntryStoreID oInitialFolder = new EntryStoreID(Wizard.fp.ActiveExplorer_FolderEntryID, Wizard.fp.ActiveExplorer_FolderStoreID);

                // A wait window passed in is reused; otherwise one is opened here, to be closed in
                // OnLoad or in the catch below.
                m_wait = wait ?? Globals.ShowWaitWindow();
                // Without a profile, the enabled-folder list holds only the folder from
                // oFolder_SafeID, or is null when that is null.
                if (Wizard.fp.oProfile != null)
                {
                    Data = new CData(this.rdoSession.ProfileName, oInitialFolder, Wizard.fp.oProfile);
                }
                else
                {
                    // Vyber jen 1. folder, protoze to je pouzivano jako 'Pick Folders' klavesa
                    EntryStoreID oEnabledFolder = Wizard.fp.oFolder_SafeID;

                    List<EntryStoreID> oEnabledFolders = null;
                    if (oEnabledFolder != null)
                    {
                        oEnabledFolders = new List<EntryStoreID>();
                        oEnabledFolders.Add(oEnabledFolder);
                    }

                    Data = new CData(this.rdoSession.ProfileName, oInitialFolder, oEnabledFolders);
                }

                m_prcWizard = prcWizard;
                m_prcParent = prcParent;
                // MinimizeBox follows the taskbar setting, so a wizard kept out of the taskbar
                // cannot be minimized.
                this.MinimizeBox = bShowInTaskbar;
                this.ShowInTaskbar = bShowInTaskbar;
                if (bShowInTaskbar && !this.DesignMode && Environment.OSVersion.Version.Major >= 6)
                {
                    /*
                     * Remove the icon and title from this form's title bar. This style is not 
                     * supported when Vista's DWM is enabled.
                     * 
                     * Bez toho bylo okno hoodne vysoke
                     * 
                     * Zkouseny podobne problemy a jejich reseni je nejlepe popsane na: http://support.microsoft.com/kb/942538
                     */
                    WinApi.SetWindowThemeAttribute(this.Handle, WinApi.WindowThemeNonClientAttributes.NoDrawCaption | WinApi.WindowThemeNonClientAttributes.NoDrawIcon, true);
                }
                InitializeComponent();
                this.Icon = Globals.Options.MainIcon(16, 16);

                this.FirstPageKey = ePage.ToString();

                // The keys of the pages before the start page are pushed in forward order, so Back
                // works as if they had been visited. For example, a Props start leaves
                // FoldersPriority on top, then Folders, then Selector. An Actions start puts Props
                // on top and skips Original.
                m_stkHistory = new Stack<String>();
                // Every listed start falls through to Selector, which builds all pages; Original
                // has no case, so starting there reaches default and throws.
                switch (ePage)
                {
                case EPageKey.Folders:
                    m_stkHistory.Push(EPageKey.Selector.ToString());
                    goto case EPageKey.Selector;
                case EPageKey.FoldersPriority:
                    m_stkHistory.Push(EPageKey.Selector.ToString());
                    m_stkHistory.Push(EPageKey.Folders.ToString());
                    goto case EPageKey.Selector;
                case EPageKey.Props:
                    m_stkHistory.Push(EPageKey.Selector.ToString());
                    m_stkHistory.Push(EPageKey.Folders.ToString());
                    m_stkHistory.Push(EPageKey.FoldersPriority.ToString());
                    goto case EPageKey.Selector;
                case EPageKey.Actions:
                    m_stkHistory.Push(EPageKey.Selector.ToString());
                    m_stkHistory.Push(EPageKey.Folders.ToString());
                    m_stkHistory.Push(EPageKey.FoldersPriority.ToString());
                    m_stkHistory.Push(EPageKey.Props.ToString());
                    goto case EPageKey.Selector;
                case EPageKey.Selector:
                    page = new CtlWizard3PageSelector(this);
                    page.Name = "pageSelector";
                    page.BorderStyle = BorderStyle.None;
                    AddWizardPage(page);

                    // The folders page is the only page also kept in a field.
                    page = m_pageFolders = new CtlWizard3PageFolders(this);
                    page.Name = "pageFolders";
                    page.BorderStyle = BorderStyle.None;
                    AddWizardPage(page);

                    page = new CtlWizard3PageFoldersPriority(this);
                    page.Name = "pageFoldersPriority";
                    page.BorderStyle = BorderStyle.None;
                    AddWizardPage(page);

                    page = new CtlWizard3PageProps(this);
                    page.Name = "pageProps";
                    page.BorderStyle = BorderStyle.None;
                    AddWizardPage(page);

                    page = new CtlWizard3PageOriginal(this);
                    page.Name = "pageOriginal";
                    page.BorderStyle = BorderStyle.None;
                    AddWizardPage(page);

                    page = new CtlWizard3PageActions(this);
                    page.Name = "pageActions";
                    page.BorderStyle = BorderStyle.None;
                    AddWizardPage(page);

                    this.GetWizardButton(EWizardButton.wbDebug).Visible = Globals.Options.DebugButton;
                    // The activate button shows only when GetRest returns non-zero.
                    this.GetWizardButton(EWizardButton.wbActivate).Visible = Globals.Lib.GetRest() != 0;
                    this.btnBackClassic_ForceVisible = true;

                    // Localization runs after all pages are added so it reaches their controls,
                    // and each page then gets OnPageLocalized.
                    Globals.Lang.LocalizeForm(this);
                    for (Int32 i = 0; i < this.PageCount; ++i)
                    {
                        this[i].OnPageLocalized();
                    }
                    this.UpdateTheme();

                    if (!this.DesignMode)
                    {
                        // Resizing is skipped in the designer, and ScaleWizard runs after the
                        // resize.
                        this.ResizeByPageSize(new Size(784, 472), true);
                    }

                    this.ScaleWizard();
                    break;
                default:
                    throw new Exception("Invalid ePage = " + ePage.ToString());
                }
            }
            catch
            {
                // The wait window is closed before rethrowing so that a failed construction does
                // not leave it open.
                Globals.CloseWaitWindow(ref m_wait);

                throw;
            }
        }

        public void SetFormText(int pageNumber, string pageName)
        {
            // The localized title is a format string: placeholder 0 receives pageNumber and
            // placeholder 1 receives pageName.
            string text = Globals.Lang.GetFormText(this.Name, ".Text");

            this.Text = String.Format(text, pageNumber, pageName);
        }

        // -----------------------------------------------------------------------
        // OldWizard_Load
        // -----------------------------------------------------------------------
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            WinApi.SetWindowIcon(this.Handle, Globals.Options.MainIcon(32, 32).Handle);

            // InitializeComponent sets Manual, so this runs unless StartPosition changes later. A
            // wizard rectangle wins and only its location is used; otherwise the window is
            // centered on the parent rectangle, and failing that on the parent form.
            if(this.StartPosition == FormStartPosition.Manual)
            {
                if(m_prcWizard != null)
                {
                    this.Location = m_prcWizard.Value.Location;
                }
                else if(m_prcParent != null)
                {
                    WinApi.CenterOn(this.Handle, m_prcParent.Value);
                }
                else
                {
                    this.CenterToParent();
                }
            }

            // The first page is found by its string key, which is the EPageKey name stored in the
            // constructor.
            base.ShowNextPage(this.FirstPageKey);

            Globals.Log.Info3(MODULENAME, "Closing please wait");
            // BeginInvoke queues the closing of the wait window, so it runs after OnLoad returns
            // rather than during loading.
            this.BeginInvoke((Globals.SimpleDelegate)(() => {
                Globals.CloseWaitWindow(ref m_wait);
            }));
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Globals.CloseWaitWindow(ref m_wait);
            // m_bCallWizardDone starts true, so every close calls _RunWizard_Done unless
            // CloseWizard(false) ran first.
            if (m_bCallWizardDone)
            {
                Wizard._RunWizard_Done();
            }
        }

        protected override void OnWizardButtonClick(EWizardButton nBtn)
        {
            base.OnWizardButtonClick(nBtn);
        }

        public bool ShowNextPage(EPageKey keyNext, bool bResetHistory = false)
        {
            // The enum name serves as the page key, the same string form used for FirstPageKey and
            // the history stack.
            return base.ShowNextPage(keyNext.ToString(), bResetHistory);
        }

        public CData Data { get; private set; }

        public Redemption.RDOSession rdoSession
        {
            get { return Wizard.fp.RdoSession; }
        }

        public void CloseWizard(Boolean bCallWizardDone)
        {
            // Stored before Close because Close raises OnClosed, which reads this flag.
            m_bCallWizardDone = bCallWizardDone;
            this.Close();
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
        /// StartPosition Manual hands placement to OnLoad, and Text carries {0} and {1}
        /// placeholders in the positions SetFormText fills.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(794, 571);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "FormWizard3";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "DR Advanced Wizard - Step {0} - {1}";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Rectangles given to the constructor; OnLoad uses them only to place the window.
        /// </summary>
        private Rectangle? m_prcWizard = null;
        private Rectangle? m_prcParent = null;

        private FormPleaseWaitMT m_wait;
        private Boolean m_bCallWizardDone = true;
        private CtlWizard3PageFolders m_pageFolders;
        private System.ComponentModel.IContainer components;
    }
}
