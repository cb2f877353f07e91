/*
 * Binds one command value to up to three controls, a toolbar button, a menu item and a plain
 * button, any of which may be null. The constructor tags each present control with the command,
 * fills the toolbar and menu texts from the language table and picks one image per command. After
 * that, Enabled and Visible work as single switches: each setter pushes the new state to every
 * present control. The effective enabled state also honours a separate forced-disable flag.
 */
using System.Windows.Forms;


namespace DuplicateRemover.FormProgressClasses {
  internal class CCmd {
    private bool m_bEnabled = true;
    private bool m_bForceDisabled = false;
    private bool m_bVisible = true;

    public CCmd(CLangControl lang, CImages images, ECmd cmd, ToolStripButton tbtn, ToolStripMenuItem mbtn, Button btn) {
      this.cmd = cmd;
      this.tbtn = tbtn;
      this.mbtn = mbtn;
      this.btn = btn;

      // Commands without a case here, and CancelPopup, get EImage.None, and no image is assigned
      // to their controls below.
      switch (cmd) {
        case ECmd.KeepItem: eImage = EImage.KeepItem; break;
        case ECmd.CheckUnchecked: eImage = EImage.CheckUnchecked; break;
        case ECmd.CheckMixed: eImage = EImage.CheckMixed; break;
        case ECmd.CheckChecked: eImage = EImage.CheckChecked; break;
        case ECmd.ExcludeItemsHide: eImage = EImage.Exclude; break;
        case ECmd.ExcludeGroup: eImage = EImage.Exclude; break;
        case ECmd.ExcludeGroups: eImage = EImage.Exclude; break;
        case ECmd.ExcludeGroupHide: eImage = EImage.ExcludeAndHide; break;
        case ECmd.OpenItem: eImage = EImage.OpenItem; break;
        case ECmd.CancelPopup: eImage = EImage.None; break;
        case ECmd.ExpandAll: eImage = EImage.ExpandAll; break;
        case ECmd.CollapseAll: eImage = EImage.CollapseAll; break;
        default: eImage = EImage.None; break;
      }
      if (this.tbtn != null) {
        this.tbtn.Tag = cmd;
        // The toolbar caption uses the key with a _t suffix and the tooltip uses the bare command
        // name, so a command named X needs both X_t and X in the language table.
        this.tbtn.Text = lang[cmd.ToString() + "_t"];
        this.tbtn.ToolTipText = lang[cmd.ToString()];
        if (eImage != EImage.None) { this.tbtn.Image = images.BigImage(eImage); }
      }
      if (this.mbtn != null) {
        this.mbtn.Tag = cmd;
        this.mbtn.Text = lang[cmd.ToString()];
        if (eImage != EImage.None) { this.mbtn.Image = images.SmallImage(eImage); }
      }
      // The plain button only gets its Tag; its text and image are left as they are.
      if (this.btn != null) {
        this.btn.Tag = cmd;
      }
    }

    public bool Enabled {
      get {
        // Both flags must allow it: with Enabled set true and ForceDisabled true this returns
        // false, and clearing ForceDisabled gives true again because the stored flag is kept.
        return this.m_bEnabled && (!this.ForceDisabled);
      }
      set {
        this.m_bEnabled = value;
        RefreshCtlEnabled();
      }
    }

    public bool ForceDisabled {
      get {
        return this.m_bForceDisabled;
      }
      set {
        this.m_bForceDisabled = value;
        RefreshCtlEnabled();
      }
    }

    private void RefreshCtlEnabled() {
      if (tbtn != null) {
        tbtn.Enabled = this.Enabled;
      }
      if (mbtn != null) {
        mbtn.Enabled = this.Enabled;
      }
      if (btn != null) {
        btn.Enabled = this.Enabled;
      }
    }

    public bool Visible {
      get {
        return this.m_bVisible;
      }
      set {
        this.m_bVisible = value;
        if (tbtn != null) {
          tbtn.Visible = this.m_bVisible;
        }
        if (mbtn != null) {
          mbtn.Visible = this.m_bVisible;
        }
        if (btn != null) {
          btn.Visible = this.m_bVisible;
        }
      }
    }

    public ECmd cmd { get; private set; }
    public ToolStripButton tbtn { get; private set; }
    public ToolStripMenuItem mbtn { get; private set; }
    public Button btn { get; private set; }
    public EImage eImage { get; private set; }

  }
}
