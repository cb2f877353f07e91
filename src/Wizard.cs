/*
 * Runs one wizard session at a time for an Outlook add-in through the Redemption RDO object model.
 * The entry points (RunWizard, RunWizardEx, RunProfile, ShowProfile, ShowNewProfile, ManualMerge)
 * refuse to start while another wizard form or launch is active. Otherwise they resolve a session
 * and a folder, reset the single shared state object fp and open a wizard, progress or merge form.
 * The nested DR, JC and SC classes search for duplicate items, junk contacts or similar contacts
 * and then merge, delete, move or mark them. They report through fp's Progress_ and Stats fields
 * and an IWizardProgress callback that pumps messages. Tools does the item-level work: backing up
 * and merging originals, deleting through Deleted Items or a backup folder, and flag or category
 * marking. _RunWizard_Done ends a session: it settles the result, raises OnWizardAsyncResult on
 * the control's thread and releases what fp holds.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Redemption;
using JaldaRel;

namespace DuplicateRemover
{
  /// <summary>
  /// Static entry point and container for the session state (fp), the launch lock and the DR, JC,
  /// SC and Tools helpers. All of them read and write the same fp instance, so only one session can
  /// be in progress at a time.
  /// </summary>
  internal static class Wizard
  {
    const string dbgMODULENAME = "Wizard";
    /// <summary>
    /// Passed to frmProgress.DoEvents for every contact except the last in the SC search loops; the
    /// last iteration passes 0 instead.
    /// </summary>
    const int DO_EVENTS_INTERVAL = 33;


    /// <summary>
    /// Открыть визард(основной форум). Отображается только первая страница
    /// необходимо отловить событие OnWizardAsyncResult для др синхронизации
    /// </summary>
    /// <param name="eMode">режим вазарда DR, DK или Найти похожие</param>
    /// <param name="peWizard">тип визарда</param>
    /// <param name="idSelContact">выбранный в эксплорере контакт если eMode == SimilarContactsSel и idSelContact == null то выбраный контакт берется из активного эксплорера</param>
    /// <param name="bSilent">не отображать ничего на экране кроме моадльного ожидания - для типа визарда должно быть разрешено использование этермоода</param>
    /// <param name="tag">данные визарда сохраняемые в Wizard.fp.tagWizard</param>
    public static EWizardResult RunWizard(
      EWizardMode eMode,
      EWizard? peWizard = null,
      EntryStoreID idSelContact = null,
      bool bSilent = false,
      object tag = null)
    {
      // Called with activation, so a second launch request brings the running wizard to the front
      // and returns AlreadyRunning before any wait window is created.
      if (IsWizardRunning(true)) //высшая приоритетность действий (пока показанных) на уже открытой одной из форм
        return EWizardResult.AlreadyRunning;

      FormPleaseWaitMT oFormWait = null;
      // In silent mode no wait window is created, so oFormWait stays null and the finally block
      // has nothing to close.
      if (!bSilent)
        oFormWait = Globals.ShowWaitWindow(IntPtr.Zero, 500);

      RDOSession oSession = null;
      RDOFolder oFolder = null;
      try
      {
        string sFolderEntryID = null;
        string sFolderStoreID = null;
        string sSelContactEntryID = null;
        string sSelContactStoreID = null;

        // The add-in session is preferred. Without it the default session is used, but the
        // explorer is not queried, so the folder IDs stay null and RunWizardEx_ has to find or
        // pick a folder by itself.
        oSession = Globals.Sessions.AddinSession;
        if (oSession == null)
        {
          oSession = Globals.Sessions.DefaultSession;

          // SimilarContactsSel depends on a selected contact, and the selection is read only on
          // the add-in session path, so this mode fails with errRdoSession when there is no add-in
          // session.
          if (eMode == EWizardMode.SimilarContactsSel)
            return EWizardResult.errRdoSession;
        }
        else
        {
          if (eMode == EWizardMode.SimilarContactsSel)
          {
            // With no contact given by the caller, the single selected contact of the active
            // explorer is requested (3000 is passed as the last argument). An empty EntryID, from
            // either source, ends the call with errArgs.
            if (idSelContact == null)
              FormMain.Instance.GetAddinActiveExplorerSingleSelectedContactID(
                out sSelContactEntryID, out sSelContactStoreID, 3000);
            else
            {
              sSelContactEntryID = idSelContact.EntryID;
              sSelContactStoreID = idSelContact.StoreID;
            }

            if (string.IsNullOrEmpty(sSelContactEntryID))
              return EWizardResult.errArgs;
          }
          else
          {
            // In the other modes only the active explorer folder's EntryID and StoreID are kept.
            // The COM folder is released at once and oFolder is nulled, so the finally block does
            // not release it a second time.
            oFolder = Globals.GetActiveExplorerFolder();
            if (oFolder != null)
            {
              sFolderEntryID = oFolder.EntryID;
              sFolderStoreID = oFolder.StoreID;

              Globals.ReleaseCOM(oFolder);
              oFolder = null;
            }
          }
        }


        // The two nulls and the null after them fill the explicit folder and peFolder parameters.
        // The explorer folder IDs collected above go into the active-folder slots, so RunWizardEx_
        // uses them only as a fallback, after its own checks.
        return RunWizardEx_(
          oSession,
          oFormWait,
          eMode,
          peWizard,
          null,
          null,
          null,
          sFolderEntryID,
          sFolderStoreID,
          sSelContactEntryID,
          sSelContactStoreID,
          bSilent,
          tag);
      }
      catch (Exception e)
      {
        // Exceptions from RunWizardEx_ are normally caught inside it. This handler covers failures
        // in the session and explorer lookups above.
        Globals.Log.Error(".RunWizard", e);
        return EWizardResult.errUnknown;
      }
      finally
      {
        Globals.ReleaseCOM(oFolder);

        // Runs on every exit path, including the early errArgs and errRdoSession returns, so a
        // wait window shown by this method is closed whatever the outcome.
        if (oFormWait != null)
          Globals.CloseWaitWindow(ref oFormWait);
      }
    } //public static EWizardResult RunWizard


    /// <summary>
    /// Maps the three wizard kinds to names spelled like their enum members. Any other value is
    /// logged and falls back to ToString, so the result is never null.
    /// </summary>
    public static string EWizard2Str(EWizard eWizard)
    {
      switch (eWizard)
      {
        case EWizard.FormWizard:
          return "FormWizard";
        case EWizard.FormWizard2:
          return "FormWizard2";
        case EWizard.FormWizard3:
          return "FormWizard3";
        default:
          Globals.Log.Error("Wizard.EWizard2Str", (int)EResult.eResultGeneral, "invalid eWizard: " + eWizard.ToString());
          return eWizard.ToString();
      }
    } //public static string EWizard2Str

    /// <summary>
    /// Case-insensitive inverse of EWizard2Str; for example "formwizard2" gives FormWizard2. Null
    /// or empty input returns null without logging, and an unknown name is logged before null is
    /// returned.
    /// </summary>
    public static EWizard? Str2EWizard(string s)
    {
      if (string.IsNullOrEmpty(s))
        return null;

      if (string.Compare(s, "FormWizard", true) == 0)
        return EWizard.FormWizard;
      if (string.Compare(s, "FormWizard2", true) == 0)
        return EWizard.FormWizard2;
      if (string.Compare(s, "FormWizard3", true) == 0)
        return EWizard.FormWizard3;

      Globals.Log.Error("Wizard.Str2EWizard", (int)EResult.eResultGeneral, "invalid value:" + s);
      return null;
    } //public static EWizard? Str2EWizard

    /// <summary>
    /// Same pattern for wizard modes. Values outside the five listed, such as
    /// SimilarContactsSelCustom set by ManualMerge, go through the default branch, which logs and
    /// returns the enum's ToString.
    /// </summary>
    public static string EWizardMode2Str(EWizardMode eMode)
    {
      switch (eMode)
      {
        case EWizardMode.Normal:
          return "Normal";
        case EWizardMode.MergeConflicts:
          return "MergeConflicts";
        case EWizardMode.JunkContacts:
          return "JunkContacts";
        case EWizardMode.SimilarContacts:
          return "SimilarContacts";
        case EWizardMode.SimilarContactsSel:
          return "SimilarContactsSel";
        default:
          Globals.Log.Error("Wizard.EWizard2Str", (int)EResult.eResultGeneral, "invalid value:" + eMode.ToString());
          return eMode.ToString();
      }
    } //public static string EWizardMode2Str

    /// <summary>
    /// Case-insensitive inverse of EWizardMode2Str. Only the five names listed are recognised;
    /// anything else, empty input included, returns null, and only non-empty unknown input is
    /// logged.
    /// </summary>
    public static EWizardMode? Str2EWizardMode(string sMode)
    {
      if (string.IsNullOrEmpty(sMode))
        return null;

      if (string.Compare(sMode, "Normal", true) == 0)
        return EWizardMode.Normal;
      if (string.Compare(sMode, "MergeConflicts", true) == 0)
        return EWizardMode.MergeConflicts;
      if (string.Compare(sMode, "JunkContacts", true) == 0)
        return EWizardMode.JunkContacts;
      if (string.Compare(sMode, "SimilarContacts", true) == 0)
        return EWizardMode.SimilarContacts;
      if (string.Compare(sMode, "SimilarContactsSel", true) == 0)
        return EWizardMode.SimilarContactsSel;

      Globals.Log.Error("Wizard.Str2EWizard", (int)EResult.eResultGeneral, "invalid value:" + sMode);
      return null;
    } //public static EWizardMode? Str2EWizardMode

    /// <summary>
    /// Turns a Redemption default-folder value into the name of its enum member. Unlisted values
    /// are logged and returned as ToString, which for an unnamed value is its number.
    /// </summary>
    public static string ERdoDefaultFolder2Str(rdoDefaultFolders eFolder)
    {
      switch (eFolder)
      {
      case rdoDefaultFolders.olFolderOutbox:
        return "olFolderOutbox";
      case rdoDefaultFolders.olFolderSentMail:
        return "olFolderSentMail";
      case rdoDefaultFolders.olFolderInbox:
        return "olFolderInbox";
      case rdoDefaultFolders.olFolderCalendar:
        return "olFolderCalendar";
      case rdoDefaultFolders.olFolderContacts:
        return "olFolderContacts";
      case rdoDefaultFolders.olFolderJournal:
        return "olFolderJournal";
      case rdoDefaultFolders.olFolderNotes:
        return "olFolderNotes";
      case rdoDefaultFolders.olFolderTasks:
        return "olFolderTasks";
      case rdoDefaultFolders.olFolderDrafts:
        return "olFolderDrafts";
      case rdoDefaultFolders.olPublicFoldersAllPublicFolders:
        return "olPublicFoldersAllPublicFolders";
      case rdoDefaultFolders.olFolderJunk:
        return "olFolderJunk";
      case rdoDefaultFolders.olFolderRssSubscriptions:
        return "olFolderRssSubscriptions";
      case rdoDefaultFolders.olPublicFoldersFavorites:
        return "olPublicFoldersFavorites";
      case rdoDefaultFolders.olFolderArchive:
        return "olFolderArchive";
      case rdoDefaultFolders.olFolderDeletedItems:
        return "olFolderDeletedItems";
      case rdoDefaultFolders.olFolderConflicts:
        return "olFolderConflicts";
      case rdoDefaultFolders.olFolderSyncIssues:
        return "olFolderSyncIssues";
      case rdoDefaultFolders.olFolderLocalFailures:
        return "olFolderLocalFailures";
      case rdoDefaultFolders.olFolderServerFailures:
        return "olFolderServerFailures";
      case rdoDefaultFolders.olFolderToDo:
        return "olFolderToDo";
      case rdoDefaultFolders.olFolderManagedEmail:
        return "olFolderManagedEmail";
      case rdoDefaultFolders.olFolderSuggestedContacts:
        return "olFolderSuggestedContacts";
      case rdoDefaultFolders.olFolderAllItemsSearch:
        return "olFolderAllItemsSearch";
      default:
        Globals.Log.Error("Wizard.ERdoDefaultFolder2Str", (int)EResult.eResultGeneral, "invalid value:" + eFolder.ToString());
        return eFolder.ToString();
      }
    } //public static string ERdoDefaultFolder2Str(rdoDefaultFolders eFolder)

    /// <summary>
    /// Accepts the folder names produced by ERdoDefaultFolder2Str, compared case-insensitively. It
    /// also accepts a plain integer string, which is cast to rdoDefaultFolders with a warning, so
    /// "42" yields (rdoDefaultFolders)42 even when no member has that value.
    /// </summary>
    public static rdoDefaultFolders? Str2ERdoDefaultFolder(string sFolder)
    {
      // Null is normalised to an empty string here, but the emptiness check below returns null for
      // both null and empty input anyway.
      string s = sFolder ?? string.Empty;

      int iValue = 0;

      if (string.IsNullOrEmpty(s))
        return null;

      if (string.Compare(s, "olFolderOutbox", true) == 0)
        return rdoDefaultFolders.olFolderOutbox;
      if (string.Compare(s, "olFolderSentMail", true) == 0)
        return rdoDefaultFolders.olFolderSentMail;
      if (string.Compare(s, "olFolderInbox", true) == 0)
        return rdoDefaultFolders.olFolderInbox;
      if (string.Compare(s, "olFolderCalendar", true) == 0)
        return rdoDefaultFolders.olFolderCalendar;
      if (string.Compare(s, "olFolderContacts", true) == 0)
        return rdoDefaultFolders.olFolderContacts;
      if (string.Compare(s, "olFolderJournal", true) == 0)
        return rdoDefaultFolders.olFolderJournal;
      if (string.Compare(s, "olFolderNotes", true) == 0)
        return rdoDefaultFolders.olFolderNotes;
      if (string.Compare(s, "olFolderTasks", true) == 0)
        return rdoDefaultFolders.olFolderTasks;
      if (string.Compare(s, "olFolderDrafts", true) == 0)
        return rdoDefaultFolders.olFolderDrafts;
      if (string.Compare(s, "olPublicFoldersAllPublicFolders", true) == 0)
        return rdoDefaultFolders.olPublicFoldersAllPublicFolders;
      if (string.Compare(s, "olFolderJunk", true) == 0)
        return rdoDefaultFolders.olFolderJunk;
      if (string.Compare(s, "olFolderRssSubscriptions", true) == 0)
        return rdoDefaultFolders.olFolderRssSubscriptions;
      if (string.Compare(s, "olPublicFoldersFavorites", true) == 0)
        return rdoDefaultFolders.olPublicFoldersFavorites;
      if (string.Compare(s, "olFolderArchive", true) == 0)
        return rdoDefaultFolders.olFolderArchive;
      if (string.Compare(s, "olFolderDeletedItems", true) == 0)
        return rdoDefaultFolders.olFolderDeletedItems;
      if (string.Compare(s, "olFolderConflicts", true) == 0)
        return rdoDefaultFolders.olFolderConflicts;
      if (string.Compare(s, "olFolderSyncIssues", true) == 0)
        return rdoDefaultFolders.olFolderSyncIssues;
      if (string.Compare(s, "olFolderLocalFailures", true) == 0)
        return rdoDefaultFolders.olFolderLocalFailures;
      if (string.Compare(s, "olFolderServerFailures", true) == 0)
        return rdoDefaultFolders.olFolderServerFailures;
      if (string.Compare(s, "olFolderToDo", true) == 0)
        return rdoDefaultFolders.olFolderToDo;
      if (string.Compare(s, "olFolderManagedEmail", true) == 0)
        return rdoDefaultFolders.olFolderManagedEmail;
      if (string.Compare(s, "olFolderSuggestedContacts", true) == 0)
        return rdoDefaultFolders.olFolderSuggestedContacts;
      if (string.Compare(s, "olFolderAllItemsSearch", true) == 0)
        return rdoDefaultFolders.olFolderAllItemsSearch;

      // Reached only when no name matched; numeric text is the last accepted form before the error
      // branch.
      if (int.TryParse(s, out iValue))
      {
        Globals.Log.Warning("Wizard.Str2EWizard", "possible invalid value: " + s);
        return (rdoDefaultFolders)iValue;
      }

      Globals.Log.Error("Wizard.Str2EWizard", (int)EResult.eResultGeneral, "invalid value:" + s);
      return null;
    } //public static rdoDefaultFolders? Str2ERdoDefaultFolder


    /// <summary>
    /// Raised by _RunWizard_Done through Globals.ctlSTA.BeginInvoke with the final result and the
    /// caller's tag. It is raised only when handlers exist, ctlSTA is set and no launch is holding
    /// RunWizardEx_Locked.
    /// </summary>
    public static event OnWizardAsyncResultHandler OnWizardAsyncResult;


    /// <summary>
    /// Reports whether a wizard is busy by checking three sources in turn: open forms by name, a
    /// form pending on Globals.frmDummy, and the launch lock. With bActivateIfShowing false, a
    /// matching form counts only when visible, and hidden ones are passed over. With it true, the
    /// first matching form counts even if hidden: silent mode is turned off and the form is shown,
    /// restored and activated.
    /// </summary>
    static public bool IsWizardRunning(bool bActivateIfShowing)
    {
      foreach (Form oForm in Application.OpenForms) //открытые визарды
      {
        // Every form whose Name starts with "FormWizard" matches, so FormWizard, FormWizard2 and
        // FormWizard3 are all found by this one prefix test.
        if (oForm.Name.StartsWith("FormWizard")
         || oForm.Name == "FormMergeSimilars"
         || oForm.Name == "FormProgress")
        {
          if (!bActivateIfShowing)
          {
            if (oForm.Visible)
              return true;
          }
          else
          {
            // Activation cancels silent mode so that the form just brought up is treated as an
            // interactive wizard from then on.
            if (fp.bSilentMode)
              fp.bSilentMode = false;

            if (!oForm.Visible)
              oForm.Show();
            if (oForm.WindowState == FormWindowState.Minimized)
              oForm.WindowState = FormWindowState.Normal;
            oForm.Activate();

            return true;
          }
        }
      }

      //FormPickFolder или что-то другое через Globals.frmDummy
      if (Globals.frmDummy != null && Globals.frmDummy.FormToShow != FormDummy.EShowForm.None)
      {
        // Picker, editor and log dialogs queued on frmDummy count as running without being
        // activated. The assert records that they are not expected while silent mode is on.
        switch (Globals.frmDummy.FormToShow)
        {
          case FormDummy.EShowForm.PickFolder:
          case FormDummy.EShowForm.PickContact:
          case FormDummy.EShowForm.ConfigEditor:
          case FormDummy.EShowForm.Logs:
          case FormDummy.EShowForm.MergeCustomContact:
            Globals.Log.Assert(!fp.bSilentMode, "Wizard.IsWizardRunning", "288");
            return true;
        }
      }

      // The lock is true only while a launch method (RunWizardEx_, RunProfileEx or ManualMerge) is
      // between setting and clearing it. The window visible at that moment may be the folder
      // picker opened by RunWizardEx_, so that picker is the window made active.
      if (RunWizardEx_Locked)
      {
        if (bActivateIfShowing && fp.bSilentMode)
          fp.bSilentMode = false;

        if (bActivateIfShowing)
        {
          IntPtr hwndPickFolder = Globals.GetPickFolderWnd();
          if (hwndPickFolder != IntPtr.Zero)
            WinApi.SetActiveWindow(hwndPickFolder);
        }

        return true;
      }

      return false;
    } //static public bool IsWizardRunning

    /// <summary>
    /// Finds an open form whose Name equals fp.eWizard.ToString(), for example "FormWizard3". It
    /// returns the first match, or null when the current wizard kind has no open form.
    /// </summary>
    static public Form GetActiveWizardForm()
    {
      string sName = Wizard.fp.eWizard.ToString();
      foreach (Form oForm in Application.OpenForms)
      {
        if (oForm.Name == sName) //только один вайзард - отедльный форум
          return oForm;
      }

      return null;
    } //static public Form GetActiveWizardForm

    /// <summary>
    /// Decides whether a silent request can stay silent. The out value is FormWizard in every case.
    /// Any restriction code other than rcNone from Globals.Lib.GetRest makes the answer false
    /// before the mode is looked at. After that only Normal and MergeConflicts qualify.
    /// </summary>
    static public bool CanBeFullySilent(EWizardMode eMode, out EWizard eWizard)
    {
      eWizard = EWizard.FormWizard;

      if (Globals.Lib.GetRest() != (int)RESTLib.ERestCode.rcNone)
        return false;

      switch (eMode)
      {
        case EWizardMode.Normal:
        case EWizardMode.MergeConflicts:
          return true;
        case EWizardMode.JunkContacts:
          return false;
        case EWizardMode.SimilarContacts:
        case EWizardMode.SimilarContactsSel:
          return false;
        default:
          Globals.Log.Assert(false, "Wizard.CanBeFullySilent", "eMode");
          return false;
      }
    } //static public bool CanBeFullySilent


    /// <summary>
    /// Открыть визард(основной форум). Отображается только первая страница
    /// необходимо отловить событие OnWizardAsyncResult для др синхронизации
    /// </summary>
    /// <param name="sessionName">имя сессии (основной или аддина) - определяет тек пользователя</param>
    /// <param name="nMode">режим визарда DR, DK или Найти похожие</param>
    /// <param name="peWizard">тип визарда</param>
    /// <param name="sFolderEntryID">EntryID папки (если, я отличается от ActiveFolder) для режимов Normal, JunkContact</param>
    /// <param name="sFolderStoreID">StoreID папки (если, я отличается от ActiveFolder) для режимов Normal, JunkContact</param>
    /// <param name="peFolder">тип папки (Inbox и т.д. если не null и я не определен) для режимов Normal, JunkContact</param>
    /// <param name="sSelContactStoreID">sSelContactEntryID и sSelContactStoreID выбранный в эксплорере контакт если nMode == SimilarContactsSel </param>
    /// <param name="bSilent">не отображать ничего на экране кроме моадльного ожидания, если там требуется - для типа визарда должно быть разрешено использование этермоода</param>
    /// <param name="tagWizard">данные визарда сохраняемые в Wizard.fp.tagWizard</param>
    public static EWizardResult RunWizardEx(
      string sessionName,
      EWizardMode nMode,
      EWizard? peWizard,
      string sFolderEntryID,
      string sFolderStoreID,
      rdoDefaultFolders? peFolder,
      string sActiveFolderEntryID,
      string sActiveFolderStoreID,
      string sSelContactEntryID,
      string sSelContactStoreID,
      bool bSilent = false,
      object tagWizard = null)
    {
      // Same guard as RunWizard. This overload takes the folder IDs directly and resolves the
      // session by name through Globals.Sessions.GetSession(sessionName, true).
      if (IsWizardRunning(true)) //высшая приоритетность действий (пока показанных) на уже открытой одной из форм
        return EWizardResult.AlreadyRunning;

      FormPleaseWaitMT oFormWait = null;
      try
      {
        if (!bSilent)
          oFormWait = Globals.ShowWaitWindow(IntPtr.Zero, 500);

        // The wait window is passed in. If RunWizardEx_ hands its own reference to a form, this
        // method's copy is still closed in the finally block below.
        return RunWizardEx_(
          Globals.Sessions.GetSession(sessionName, true),
          oFormWait,
          nMode,
          peWizard,
          sFolderEntryID,
          sFolderStoreID,
          peFolder,
          sActiveFolderEntryID,
          sActiveFolderStoreID,
          sSelContactEntryID,
          sSelContactStoreID,
          bSilent,
          tagWizard);
      }
      catch (Exception e)
      {
        Globals.Log.Error("Wizard.RunWizardEx(name)", e);
        return EWizardResult.errUnknown;
      }
      finally
      {
        if (oFormWait != null)
          Globals.CloseWaitWindow(ref oFormWait);
      }
    } //static public EWizardResult RunWizardEx
    /// <summary>
    /// Core launcher that every mode-based entry point funnels into. In order, it validates the
    /// wizard kind against silent mode and the mode, resolves a folder, writes every field of fp,
    /// creates the form and shows it. A modal first page blocks here until it closes; otherwise the
    /// method returns Running at once and completion is reported later through _RunWizard_Done and
    /// OnWizardAsyncResult.
    /// </summary>
    public static EWizardResult RunWizardEx_(
      RDOSession rdoSession,
      FormPleaseWaitMT wait,
      EWizardMode nMode,
      EWizard? peWizard,
      string sFolderEntryID,
      string sFolderStoreID,
      rdoDefaultFolders? peFolder,
      string sActiveFolderEntryID,
      string sActiveFolderStoreID,
      string sSelContactEntryID,
      string sSelContactStoreID,
      bool bSilent = false,
      object tagWizard = null)
    {
      CtlWizardBase frmWizard = null;
      RDOFolder oFolder = null;
      RDOContactItem oSelContact = null;
      // Repeated here because the method is public and can be called without going through
      // RunWizard or RunWizardEx.
      if (IsWizardRunning(true)) //высшая приоритетность действий (пока показанных) на уже открытой одной из форм
        return EWizardResult.AlreadyRunning;

      // The result and tag are stored before the lock and the try block, so every early return
      // below reports through fp.eWizardResult with the caller's tag already in place.
      Wizard.fp.eWizardResult = EWizardResult.errUnknown;
      Wizard.fp.tagWizard = tagWizard;

      try
      {
        // Set inside the try so the finally block clears it on every exit. While it is true,
        // IsWizardRunning reports a wizard as running even though no form exists yet.
        RunWizardEx_Locked = true;

        EWizard eWizardSilent;
        // A silent request for FormWizard3 throws, which the catch turns into errUnknown. A mode
        // that cannot be fully silent quietly falls back to an interactive launch. Otherwise the
        // wizard kind is forced to the one returned by CanBeFullySilent.
        if (bSilent)
        {
          if (peWizard == EWizard.FormWizard3)
            throw new NotImplementedException("SilentWizard3");

          if (!CanBeFullySilent(nMode, out eWizardSilent))
            bSilent = false;
          else
            peWizard = eWizardSilent;
        }

        // Outside Normal mode only FormWizard is accepted. FormWizard2 or FormWizard3 is logged
        // and replaced rather than rejected, and any other value throws.
        if (peWizard != null && nMode != EWizardMode.Normal)
        {
          switch (peWizard.Value)
          {
            case EWizard.FormWizard:
              break;
            case EWizard.FormWizard2:
            case EWizard.FormWizard3:
              Globals.Log.ErrorFormat("Wizard.RunWizardEx(rdo)", (int)EResult.eResultGeneral, "{0} can be started only in Normal mode, switching to normal wizard",
                                      peWizard.Value.ToString());
              peWizard = EWizard.FormWizard;
              break;
            default:
              throw new Exception("Assert439");
          }
        }

        // Junk-contact and similar-contact modes, and an explicit FormWizard2, accept only contact
        // folders. SimilarContactsSel is left out because its folder is taken from the selected
        // contact's parent further below.
        bool bContactsFolderOnly = nMode == EWizardMode.JunkContacts || nMode == EWizardMode.SimilarContacts;
        bContactsFolderOnly = bContactsFolderOnly || (peWizard != null && peWizard == EWizard.FormWizard2);

        if (nMode == EWizardMode.MergeConflicts)
        {
          // Interactive launches close the wait window before the purchase dialog so the dialog is
          // not hidden behind it. Silent launches skip the dialog but still fail the restriction
          // check that follows.
          if (Globals.Lib.GetRest() != (int)RESTLib.ERestCode.rcNone && !bSilent)
          {
            if (wait != null)
              Globals.CloseWaitWindow(ref wait);

            CForms.ShowBuyFullVersion(EBuyOnlineUtmContent.UIDialog, false, false);
          }

          // The restriction code is read a second time after the dialog, so a purchase made from
          // that dialog lets the launch continue; otherwise the result is FullVersionRequired.
          if (Globals.Lib.GetRest() != (int)RESTLib.ERestCode.rcNone)
          {
            Wizard.fp.eWizardResult = EWizardResult.FullVersionRequired;
            return Wizard.fp.eWizardResult;
          }
        }

        if (!bSilent)
        {
          // Reopens the wait window when none was passed in or when the purchase branch closed it.
          if (wait == null || !wait.IsRunning)
            wait = Globals.ShowWaitWindow(IntPtr.Zero, 500);
        }


        if (nMode == EWizardMode.SimilarContactsSel)
        {
          if (string.IsNullOrEmpty(sSelContactEntryID))
          {
            Globals.Log.Assert(false, "Wizard.RunWizardEx(rdo)", "!string.IsNullOrEmpty( sSelContactEntryID )");
            Wizard.fp.eWizardResult = EWizardResult.errArgs;
            return Wizard.fp.eWizardResult;
          }

          try
          {
            // The contact comes from the given EntryID and StoreID. A failed open is logged here,
            // and oSelContact stays null.
            oSelContact = (RDOContactItem)rdoSession.GetMessageFromID(sSelContactEntryID, sSelContactStoreID);
          }
          catch (Exception e)
          {
            Globals.Log.Error("Wizard.RunWizardEx(rdo)", e, "193");
          }

          if (oSelContact == null)
          {
            // The message box appears only in debug builds and only when not silent. Release
            // builds just return errArgs.
            if (Globals.IsDebug)
            {
              Globals.Log.Warning("Wizard.RunWizardEx(rdo)", "Cant open contact");

              if (!bSilent)
                MessageBox.Show("Cant open contact");
            }

            Wizard.fp.eWizardResult = EWizardResult.errArgs;
            return Wizard.fp.eWizardResult;
          }

          // In this mode the folder is the contact's parent, which replaces any folder IDs the
          // caller passed; the non-null oFolder then skips the lookup below.
          oFolder = (RDOFolder)oSelContact.Parent;
          sFolderEntryID = oFolder.EntryID;
          sFolderStoreID = oFolder.StoreID;
        }

        if (oFolder == null)
        {
          try
          {
            // An explicit EntryID wins over peFolder; peFolder is used only when no EntryID was
            // given. A missing folder raises an exception, which is logged while oFolder stays
            // null.
            if (!string.IsNullOrEmpty(sFolderEntryID))
              oFolder = rdoSession.GetFolderFromID(sFolderEntryID, sFolderStoreID);
            else if (peFolder != null)
              oFolder = rdoSession.GetDefaultFolder(peFolder.Value);
          }
          catch (Exception e)
          {
            Globals.Log.Error("Wizard.RunWizardEx(rdo)", e, "Folder not exists?");
          }

          if (oFolder != null)
          {
            // A folder that fails SupportedFolder, or that is not a contact folder when contacts
            // are required, is released and dropped, so the active-folder fallback below still
            // gets its chance.
            bool bSupported = Globals.SupportedFolder(oFolder);
            if (bSupported && bContactsFolderOnly)
              bSupported = Globals.IsContactFolder(oFolder);

            if (!bSupported)
            {
              Globals.ReleaseCOM(oFolder);
              oFolder = null;
            }
          }
        }

        // Second choice: the folder that was active in the explorer, checked with the same rules
        // as the explicit folder.
        if (oFolder == null && !string.IsNullOrEmpty(sActiveFolderEntryID))
        {
          try
          {
            oFolder = rdoSession.GetFolderFromID(sActiveFolderEntryID, sActiveFolderStoreID);
          }
          catch (Exception e)
          {
            Globals.Log.Error("Wizard.RunWizardEx(rdo)", e, "ActiveFolder not exists?");
          }

          if (oFolder != null)
          {
            bool bSupported = Globals.SupportedFolder(oFolder);
            if (bSupported && bContactsFolderOnly)
              bSupported = Globals.IsContactFolder(oFolder);

            if (!bSupported)
            {
              Globals.ReleaseCOM(oFolder);
              oFolder = null;
            }
          }
        }

        // Only non-Normal modes insist on a folder. Normal mode carries on with oFolder null and
        // leaves folder choice to the wizard form.
        if (oFolder == null && nMode != EWizardMode.Normal)
        {
          // The picker needs user interaction, so a silent launch with no usable folder ends here
          // with errArgs.
          if (bSilent)
          {
            Globals.Log.Warning("Wizard.RunWizardEx(rdo)", "Cant show PickFolder in silent mode");
            Wizard.fp.eWizardResult = EWizardResult.errArgs;
            return Wizard.fp.eWizardResult;
          }

          RDOFolder oDefaultFolder = null;
          if (bContactsFolderOnly)
          {
            try
            {
              // The Contacts default folder is only a starting point for the picker; if it cannot
              // be opened, the picker is called with null.
              oDefaultFolder = rdoSession.GetDefaultFolder(rdoDefaultFolders.olFolderContacts);
            }
            catch { }
          }

          // The picker's flags restrict it to contact folders when bContactsFolderOnly is set and
          // allow every folder type otherwise. The current wait window is passed along, and a
          // cancelled picker returns null, which gives errArgs.
          oFolder = Globals.PickFolder(
            rdoSession,
            oDefaultFolder,
            IntPtr.Zero,
            PickFolder4Team.EPickFolderFlags.pffDefaultDR_
            | (bContactsFolderOnly ? PickFolder4Team.EPickFolderFlags.pffAllowContacts : PickFolder4Team.EPickFolderFlags.pffAllowAll),
            wait);

          if (oDefaultFolder != null)
            Globals.ReleaseCOM(oDefaultFolder);

          if (oFolder == null)
          {
            Wizard.fp.eWizardResult = EWizardResult.errArgs;
            return Wizard.fp.eWizardResult;
          }

          // The picked folder is checked again because the picker may still return a non-contact
          // folder; the user is told with localized texts before errArgs is returned.
          if (bContactsFolderOnly && !Globals.IsContactFolder(oFolder))
          {
            MessageBox.Show(Globals.Lang["LID_NEED_CONTACT_FOLDER"], Globals.Lang["LID_TITLE"]);
            Globals.ReleaseCOM(oFolder);

            Wizard.fp.eWizardResult = EWizardResult.errArgs;
            return Wizard.fp.eWizardResult;
          }

          // Assigns a new wait window for building the form. The earlier one was handed to
          // PickFolder, and the local variable no longer refers to it.
          wait = Globals.ShowWaitWindow(IntPtr.Zero, 500);
        }

        //инициализируем визард
        Wizard.fp.eWizard = EWizard.FormWizard;
        // With no kind requested, a Normal-mode run on a contact folder gets FormWizard2;
        // everything else keeps the FormWizard default set on the line above.
        if (peWizard == null)
        {
          if (nMode == EWizardMode.Normal && oFolder != null && Globals.IsContactFolder(oFolder))
          {
            Wizard.fp.eWizard = EWizard.FormWizard2;
          }
        }
        else
        {
          // Requests are honoured only where they fit. For example, FormWizard2 asked for on an
          // Inbox folder still gives FormWizard, and FormWizard3 in JunkContacts mode gives
          // FormWizard.
          switch (peWizard.Value)
          {
            case EWizard.FormWizard:
              break;
            case EWizard.FormWizard2:
              if (nMode == EWizardMode.Normal && oFolder != null && Globals.IsContactFolder(oFolder))
              {
                Wizard.fp.eWizard = EWizard.FormWizard2;
              }
              break;
            case EWizard.FormWizard3:
              if (nMode == EWizardMode.Normal)
              {
                Wizard.fp.eWizard = EWizard.FormWizard3;
              }
              break;
            default:
              throw new Exception("Assert612");
          }
        }

        // Every session field of fp is overwritten so nothing from an earlier run carries over.
        // RunProfileEx and ManualMerge repeat the same block with their own values, and
        // _RunWizard_Done clears the object references, so a new TFP field has to be handled in
        // all four places.
        Wizard.fp.RdoSession = rdoSession;
        // Contact bases are looked up by the session's profile name. RdoSession is assigned first
        // because this line reads it.
        Wizard.fp.Bases = Globals.Sessions.GetBases(Wizard.fp.RdoSession.ProfileName, true);
        Wizard.fp.nMode = nMode;
        // Silent runs are always modeless; interactive runs follow the user option.
        Wizard.fp.nModalMode = bSilent ? EWizardModalMode.wmmModeless : Globals.Options.WizardModalMode;
        Wizard.fp.bSilentMode = bSilent;
        Wizard.fp.eWizardResult = EWizardResult.errUnknown;
        Wizard.fp.oFolder = oFolder;
        Wizard.fp.oProfile = null;
        // Stays null until DR.Init builds it for a profile; JC.Init and SC.Init set it back to
        // null.
        Wizard.fp.colAllProps = null;//see fp_colAllProps_Init
        Wizard.fp.colFoundGroups = null;
        Wizard.fp.tmpFoundGroups = null;
        Wizard.fp.oFoundJunks = null;

        // SimilarContactsSel searches in Suggested mode, one stage only. All other modes use
        // StrictWhenSuggested, which has a strict stage and an optional suggested stage (see
        // TSC.cModeStages).
        Wizard.fp.sc.eMode = nMode == EWizardMode.SimilarContactsSel ? EWizardSimilarSearchMode.Suggested : EWizardSimilarSearchMode.StrictWhenSuggested;
        Wizard.fp.sc.iModeStage = -1;
        Wizard.fp.sc.bAnySimilarsFound = false;
        // The selected contact is handed over to fp.sc and the local is nulled; from here on it is
        // released by the SC search methods or by SC.SearchDone.
        Wizard.fp.sc.oSearchByContact = oSelContact; oSelContact = null;
        Wizard.fp.sc.oFoundSimilars = null;//В Т Ч оригинал
        Wizard.fp.sc.bWasEmptyContacts = false;
        Wizard.fp.sc.bSkippedSimilars = false;
        Wizard.fp.sc.iSearchByContact = -1;
        Wizard.fp.sc.iSearchByContact_FirstNonEmpty = -1;
        Wizard.fp.sc.iSearchByContact_bNextStage = false;
        Wizard.fp.sc.arSearchEntries = null;
        Wizard.fp.sc.arSearchEntriesStats = null;
        Wizard.fp.sc.mapSearchEntries = null;

        Wizard.fp.Progress_nMode = EProgressMode.epmNone;
        // Progress_iSearch is 1-based and starts at the first profile search. Progress_iFolder
        // starts at -1 because DR.Search increments it before use, which makes the first folder
        // index 0.
        Wizard.fp.Progress_iSearch = 1;
        Wizard.fp.Progress_iFolder = -1;
        Wizard.fp.Progress_SearchCur = 0;
        Wizard.fp.Progress_SearchMax = 0;
        Wizard.fp.Progress_ProcessCur = 0;
        Wizard.fp.Progress_ProcessMax = 0;
        Wizard.fp.Progress_bCancelling = false;

        Wizard.fp.Stats = new Wizard.TFPStats();
        // These counters cover distribution lists, junk contacts and similar contacts. They are
        // not part of TFPStats and are zeroed one by one.
        Wizard.fp.StatsDL_cItemsFound = 0;
        Wizard.fp.StatsDL_cItemsProcessed = 0;
        Wizard.fp.StatsDL_cMembersDeleted = 0;
        Wizard.fp.StatsDL_cMembersDuplicates = 0;
        Wizard.fp.StatsJC_Found = 0;
        Wizard.fp.StatsJC_Edited = 0;
        Wizard.fp.StatsJC_Deleted = 0;
        Wizard.fp.StatsSC_cFound = 0;
        Wizard.fp.StatsSC_cMerged = 0;
        Wizard.fp.StatsSC_cDeleted = 0;
        Wizard.fp.StatsSC_cConflicts = 0;

        Wizard.fp.Debug_bLeaveDuplicates = false;
        Wizard.fp.Debug_bDontSkipDimissed = false;
        Wizard.fp.Welcome_bShowDebugMenu = Globals.Options.DebugButton;
        Wizard.fp.ActiveExplorer_FolderEntryID = sActiveFolderEntryID;
        Wizard.fp.ActiveExplorer_FolderStoreID = sActiveFolderStoreID;
        Wizard.fp.ActiveExplorer_bCheckFolderOnWelcome = false;
        Wizard.fp.Actions_BlockJunkFolder_EntryID = null;
        Wizard.fp.Actions_BlockJunkFolder_StoreID = null;

        //Вроде бы неверно, но, но...IWin32Window оверлоит начало задачи из саммари-таска в task list в WINVer<=XP
        Wizard.fp.wndOwner = WinApi.GetActiveWin32Window(true);

        // SimilarContactsSel skips the welcome pages. SC.Init resets the search state, and
        // FormWizard is built with the "progress" argument. The wait window is handed to the form,
        // and the local is nulled so the finally block does not close it.
        if (nMode == EWizardMode.SimilarContactsSel)
        {
          Wizard.SC.Init();

          frmWizard = new FormWizard(wait, "progress", null);
          wait = null;
        }
        else
        {
          // fp.eWizard was settled above, so exactly one of these three forms is created; any
          // other value throws and is caught below.
          switch (Wizard.fp.eWizard)
          {
            case EWizard.FormWizard:
              frmWizard = new FormWizard(wait);
              wait = null;
              break;
            case EWizard.FormWizard2:
              frmWizard = new FormWizard2(wait);
              wait = null;
              break;
            case EWizard.FormWizard3:
              frmWizard = new FormWizard3(wait);
              wait = null;
              break;
            default:
              throw new Exception("assert731");
          }
        }

        // Running is set before showing. With ShowDialog this line's value may already have been
        // replaced by the form when the method returns; with Show the caller receives Running.
        Wizard.fp.eWizardResult = EWizardResult.Running;

        // Modal first pages are owned by the window captured in fp.wndOwner when that handle is
        // still a visible window; otherwise the dialog is centred on screen without an owner.
        if (frmWizard.IsFirstPageModal())
        {

          if (fp.wndOwner_IsValid())
            frmWizard.ShowDialog(fp.wndOwner);
          else
          {
            frmWizard.StartPosition = FormStartPosition.CenterScreen;
            frmWizard.ShowDialog();
          }
        }
        else
          frmWizard.Show();

        return Wizard.fp.eWizardResult;
      }
      catch (Exception e)
      {
        Globals.Log.Error("Wizard.RunWizardEx(rdo)", e);
        Wizard.fp.eWizardResult = EWizardResult.errUnknown;
        _RunWizard_Done();
        return Wizard.fp.eWizardResult;
      } //try { } catch { }
      finally
      {
        // Releasing the lock is what lets IsWizardRunning fall back to the form checks. wait is
        // non-null here only if no form took it over.
        RunWizardEx_Locked = false;

        if (wait != null)
          Globals.CloseWaitWindow(ref wait);
      } //finally
    } //public static EWizardResult RunWizardEx_


    /// <summary>
    /// Closes a session. A result still at Running becomes Cancelled when Progress_bCancelling was
    /// set and OK otherwise; any other result is kept. The result is then delivered to
    /// OnWizardAsyncResult, and every session reference in fp is dropped.
    /// </summary>
    public static void _RunWizard_Done() //только для закрытия визарда по окончании работы
    {
      if (Wizard.fp.eWizardResult == EWizardResult.Running)
      {//пока без обработки cancel
        if (Wizard.fp.Progress_bCancelling)
          Wizard.fp.eWizardResult = EWizardResult.Cancelled;
        else
          Wizard.fp.eWizardResult = EWizardResult.OK;
      }

      // The event is skipped while a launch holds the lock, which covers the catch paths of the
      // launch methods.
      if (!RunWizardEx_Locked && OnWizardAsyncResult != null)
      {
        if (Globals.ctlSTA != null)
        {
          // Result and tag are copied into locals because the delegate runs later through
          // BeginInvoke, after tagWizard has been nulled below.
          EWizardResult eResult = Wizard.fp.eWizardResult;
          object tag = Wizard.fp.tagWizard;

          Globals.ctlSTA.BeginInvoke(new Globals.SimpleDelegate(
            delegate()
            {
              OnWizardAsyncResult(eResult, tag);
            }));
        }
      }

      // The session is only dropped, while the folder is passed to ReleaseCOM, so fp releases just
      // the COM objects it opened itself.
      Wizard.fp.RdoSession = null;

      if (Wizard.fp.oFolder != null)
        Globals.ReleaseCOM(Wizard.fp.oFolder);

      Wizard.fp.tagWizard = null;
      Wizard.fp.bSilentMode = false;
      Wizard.fp.Bases = null;
      Wizard.fp.wndOwner = null;
      Wizard.fp.oFolder = null;
      Wizard.fp.oProfile = null;
      Wizard.fp.colAllProps = null;
      Wizard.fp.colFoundGroups = null;
      Wizard.fp.tmpFoundGroups = null;
      Wizard.fp.oFoundJunks = null;
      Wizard.fp.sc.oFoundSimilars = null;
      Wizard.fp.sc.bWasEmptyContacts = false;
      Wizard.fp.sc.bSkippedSimilars = false;
      // SearchDone deletes the compare library's similar search and releases the search-by
      // contact. KillDone then recounts SC stats from arSearchEntriesStats before dropping that
      // array, so the final StatsSC_ values survive this reset.
      Wizard.SC.SearchDone();
      Wizard.SC.KillDone();

      // Drops the debug log that DR.ResetStats creates when the debug button option is on.
      JunkContact.g_sLog = null;
    } //public static void _RunWizard_Done


    ///Perform Profile/Dk
    public static EWizardResult RunProfile(CProfile profile, object tag = null)
    {
      // Runs a saved profile straight to its search without showing the wizard pages: showWizard
      // is false, so RunProfileEx initialises DR and opens FormProgress.
      return RunProfileEx(
        profile, null, null, null,
        tag, false,
        null, null, null, null);
    } //public static void RunProfile

    public static EWizardResult ShowProfile(
      CProfile profile,
      object tag = null,
      FormWizard3.EPageKey? firstPage = null,
      bool? showInTaskbar = null,
      Rectangle? rect = null,
      Rectangle? rectParent = null)
    {
      // Shows FormWizard3 for an existing profile, with optional first page, taskbar visibility
      // and placement rectangles.
      return RunProfileEx(
        profile, null, null, null,
        tag, true,
        firstPage, showInTaskbar, rect, rectParent);
    } //public static void ShowProfile

    public static EWizardResult ShowNewProfile(
      string sessionName,
      EntryStoreID selectedFolderID, EntryStoreID activeFolderID,
      object tag = null,
      FormWizard3.EPageKey? firstPage = null,
      bool? showInTaskbar = null,
      Rectangle? rect = null,
      Rectangle? rectParent = null)
    {
      // Shows FormWizard3 with no profile. The session name and folder IDs are given by the caller
      // instead of being read from a profile.
      return RunProfileEx(
        null, sessionName, selectedFolderID, activeFolderID,
        tag, true,
        firstPage, showInTaskbar, rect, rectParent);
    } //public static void ShowNewProfile



    /// <summary>
    /// Shared body of the three profile entry points. The nullprofile_ arguments are used only when
    /// profile is null; otherwise the session and the first folder come from the profile. A null
    /// profile is allowed only when the wizard is shown, and every path leaves fp in DK mode
    /// (Normal mode with FormWizard3).
    /// </summary>
    private static EWizardResult RunProfileEx(
     CProfile profile,
     string nullprofile_sessionName,
     EntryStoreID nullprofile_selectedFolderID,
     EntryStoreID nullprofile_activeFolderID,
     object tag,
     bool showWizard,

     FormWizard3.EPageKey? show_firstPage,
     bool? show_showInTaskbar,
     Rectangle? show_rect,
     Rectangle? show_rectParent)
    {
      FormPleaseWaitMT wait = null;

      if (IsWizardRunning(true)) //высшая приоритетность действий (пока показанных) на уже открытой одной из форм
      {
        return EWizardResult.AlreadyRunning;
      }

      // Set before the try block, after the running check. The finally block still clears it
      // because everything that can throw comes after this line.
      RunWizardEx_Locked = true;

      try
      {
        string sessionName = profile != null ? profile.Folders.SessionName : nullprofile_sessionName;
        // With a profile, the folder opened below is the profile's first folder; the ToNonConst
        // result supplies its IDs.
        EntryStoreID selectedFolderID = profile != null ? profile.Folders.First.ID.ToNonConst() : nullprofile_selectedFolderID;

        // Running without UI needs a profile to search with, so this combination throws and the
        // catch turns it into errUnknown.
        if (profile == null && !showWizard)
          throw new Exception("assert947");

        wait = Globals.ShowWaitWindow(IntPtr.Zero, 500);

        Wizard.fp.eWizardResult = EWizardResult.errUnknown;
        Wizard.fp.tagWizard = tag;
        Wizard.fp.wndOwner = WinApi.GetActiveWin32Window(true);
        Wizard.fp.RdoSession = Globals.Sessions.GetSession(sessionName, true);
        Wizard.fp.Bases = Globals.Sessions.GetBases(Wizard.fp.RdoSession.ProfileName, true);
        Wizard.fp.eWizard = EWizard.FormWizard3;
        Wizard.fp.nMode = EWizardMode.Normal; /*when wizard2 or clear profile*/
        Wizard.fp.nModalMode = EWizardModalMode.wmmModeless;
        Wizard.fp.bSilentMode = false;
        Wizard.fp.eWizardResult = EWizardResult.errUnknown;
        // Opening the folder can throw for a missing folder; that reaches the catch, which ends
        // the session with errUnknown.
        Wizard.fp.oFolder = selectedFolderID == null ? null : Wizard.fp.RdoSession.GetFolderFromID(selectedFolderID.EntryID, selectedFolderID.StoreID);
        Wizard.fp.oProfile = profile;
        Wizard.fp.colAllProps = null;//see fp_colAllProps_Init
        Wizard.fp.colFoundGroups = null;
        Wizard.fp.tmpFoundGroups = null;
        Wizard.fp.oFoundJunks = null;
        Wizard.fp.sc.eMode = EWizardSimilarSearchMode.StrictWhenSuggested;
        Wizard.fp.sc.iModeStage = -1;
        Wizard.fp.sc.bAnySimilarsFound = false;
        Wizard.fp.sc.oSearchByContact = null;
        Wizard.fp.sc.oFoundSimilars = null;
        Wizard.fp.sc.bWasEmptyContacts = false;
        Wizard.fp.sc.bSkippedSimilars = false;
        Wizard.fp.sc.iSearchByContact = -1;
        Wizard.fp.sc.iSearchByContact_FirstNonEmpty = -1;
        Wizard.fp.sc.iSearchByContact_bNextStage = false;
        Wizard.fp.sc.arSearchEntries = null;
        Wizard.fp.sc.arSearchEntriesStats = null;
        Wizard.fp.sc.mapSearchEntries = null;
        Wizard.fp.Progress_nMode = EProgressMode.epmNone;
        Wizard.fp.Progress_iSearch = 1;
        Wizard.fp.Progress_iFolder = -1;
        Wizard.fp.Progress_SearchCur = 0;
        Wizard.fp.Progress_SearchMax = 0;
        Wizard.fp.Progress_ProcessCur = 0;
        Wizard.fp.Progress_ProcessMax = 0;
        Wizard.fp.Progress_bCancelling = false;
        Wizard.fp.Stats = new Wizard.TFPStats();
        Wizard.fp.StatsDL_cItemsFound = 0;
        Wizard.fp.StatsDL_cItemsProcessed = 0;
        Wizard.fp.StatsDL_cMembersDeleted = 0;
        Wizard.fp.StatsDL_cMembersDuplicates = 0;
        Wizard.fp.StatsJC_Found = 0;
        Wizard.fp.StatsJC_Edited = 0;
        Wizard.fp.StatsJC_Deleted = 0;
        Wizard.fp.StatsSC_cFound = 0;
        Wizard.fp.StatsSC_cMerged = 0;
        Wizard.fp.StatsSC_cDeleted = 0;
        Wizard.fp.StatsSC_cConflicts = 0;
        Wizard.fp.Debug_bLeaveDuplicates = false;
        Wizard.fp.Debug_bDontSkipDimissed = false;
        Wizard.fp.Welcome_bShowDebugMenu = Globals.Options.DebugButton;
        Wizard.fp.ActiveExplorer_FolderEntryID = nullprofile_activeFolderID == null ? null : nullprofile_activeFolderID.EntryID;
        Wizard.fp.ActiveExplorer_FolderStoreID = nullprofile_activeFolderID == null ? null : nullprofile_activeFolderID.StoreID;
        Wizard.fp.ActiveExplorer_bCheckFolderOnWelcome = false;
        Wizard.fp.Actions_BlockJunkFolder_EntryID = null;
        Wizard.fp.Actions_BlockJunkFolder_StoreID = null;

        // Checks that the fields set above put fp in DK mode. The later search code branches on
        // IsModeDK, for example to skip excluded entries and to apply profile actions.
        if (!Wizard.fp.IsModeDK)
          throw new Exception("!IsDkMode");

        if (showWizard)
        {
          FormWizard3 frmWizard = new FormWizard3(wait, show_firstPage, show_showInTaskbar, show_rect, show_rectParent);
          wait = null;

          Wizard.fp.eWizardResult = EWizardResult.Running;

          // nModalMode was set to wmmModeless above, so Show is the call made here and the method
          // returns Running without waiting for the form.
          if (Wizard.fp.nModalMode == EWizardModalMode.wmmModeless)
            frmWizard.Show();
          else
          {
            if (fp.wndOwner_IsValid())
              frmWizard.ShowDialog(fp.wndOwner);
            else
            {
              frmWizard.StartPosition = FormStartPosition.CenterScreen;
              frmWizard.ShowDialog();
            }
          }

          return Wizard.fp.eWizardResult;
        }
        else
        {
          // DR.Init stores the profile, builds colAllProps for the first profile search and
          // creates fresh result collections; FormProgress needs all three.
          if (!DR.Init(profile))
          {
            Wizard.fp.eWizardResult = EWizardResult.errUnknown;
            return EWizardResult.errUnknown;
          }

          if (wait != null)
            Globals.CloseWaitWindow(ref wait);

          FormProgress frmProgress = new FormProgress();

          Wizard.fp.eWizardResult = EWizardResult.Running;

          if (Wizard.fp.nModalMode == EWizardModalMode.wmmModeless)
            frmProgress.Show();
          else
            frmProgress.ShowDialog(fp.wndOwner);

          return Wizard.fp.eWizardResult;
        }
      }
      catch (Exception e)
      {
        Globals.Log.Error("Wizard.RunProfileEx", e);
        Wizard.fp.eWizardResult = EWizardResult.errUnknown;
        _RunWizard_Done();
        return Wizard.fp.eWizardResult;
      }
      finally
      {
        RunWizardEx_Locked = false;

        if (wait != null)
          Globals.CloseWaitWindow(ref wait);
      } //finally
    } //public static EWizardResult RunProfileEx

    ///Perform ManualMerge
    public static EWizardResult ManualMerge(RDOSession rdoSession, List<EntryStoreID> lstContactIDs, object tagWizard = null)
    {
      FormPleaseWaitMT wait = null;

      if (IsWizardRunning(true)) //высшая приоритетность действий (пока показанных) на уже открытой одной из форм
      {
        return EWizardResult.AlreadyRunning;
      }

      if (lstContactIDs == null || lstContactIDs.Count < 2)
        return EWizardResult.errArgs;

      RunWizardEx_Locked = true;

      try
      {
        wait = Globals.ShowWaitWindow(IntPtr.Zero, 500);

        Wizard.fp.eWizardResult = EWizardResult.errUnknown;
        Wizard.fp.tagWizard = tagWizard;
        Wizard.fp.wndOwner = WinApi.GetActiveWin32Window(true);
        Wizard.fp.RdoSession = rdoSession;
        Wizard.fp.Bases = Globals.Sessions.GetBases(Wizard.fp.RdoSession.ProfileName, true);
        Wizard.fp.eWizard = EWizard.FormWizard;
        // Not one of the five modes handled by the string converters; IsModeDR is true for it.
        Wizard.fp.nMode = EWizardMode.SimilarContactsSelCustom; //не BySelectedContact , разница в FormMergeSimilars_Show_
        Wizard.fp.nModalMode = EWizardModalMode.wmmModeless;
        Wizard.fp.bSilentMode = false;
        Wizard.fp.eWizardResult = EWizardResult.errUnknown;
        Wizard.fp.oFolder = null;
        Wizard.fp.oProfile = null;
        Wizard.fp.colAllProps = null;
        Wizard.fp.colFoundGroups = null;
        Wizard.fp.tmpFoundGroups = null;
        Wizard.fp.oFoundJunks = null;
        Wizard.fp.sc.eMode = EWizardSimilarSearchMode.StrictWhenSuggested;
        Wizard.fp.sc.iModeStage = -1;
        Wizard.fp.sc.bAnySimilarsFound = false;
        Wizard.fp.sc.oSearchByContact = null;
        Wizard.fp.sc.oFoundSimilars = null;
        Wizard.fp.sc.bWasEmptyContacts = false;
        Wizard.fp.sc.bSkippedSimilars = false;
        Wizard.fp.sc.iSearchByContact = -1;
        Wizard.fp.sc.iSearchByContact_FirstNonEmpty = -1;
        Wizard.fp.sc.iSearchByContact_bNextStage = false;
        Wizard.fp.sc.arSearchEntries = null;
        Wizard.fp.sc.arSearchEntriesStats = null;
        Wizard.fp.sc.mapSearchEntries = null;
        Wizard.fp.Progress_nMode = EProgressMode.epmNone;
        Wizard.fp.Progress_iSearch = 1;
        Wizard.fp.Progress_iFolder = -1;
        Wizard.fp.Progress_SearchCur = 0;
        Wizard.fp.Progress_SearchMax = 0;
        Wizard.fp.Progress_ProcessCur = 0;
        Wizard.fp.Progress_ProcessMax = 0;
        Wizard.fp.Progress_bCancelling = false;
        Wizard.fp.Stats = new Wizard.TFPStats();
        Wizard.fp.StatsDL_cItemsFound = 0;
        Wizard.fp.StatsDL_cItemsProcessed = 0;
        Wizard.fp.StatsDL_cMembersDeleted = 0;
        Wizard.fp.StatsDL_cMembersDuplicates = 0;
        Wizard.fp.StatsJC_Found = 0;
        Wizard.fp.StatsJC_Edited = 0;
        Wizard.fp.StatsJC_Deleted = 0;
        Wizard.fp.StatsSC_cFound = 0;
        Wizard.fp.StatsSC_cMerged = 0;
        Wizard.fp.StatsSC_cDeleted = 0;
        Wizard.fp.StatsSC_cConflicts = 0;
        Wizard.fp.Debug_bLeaveDuplicates = false;
        Wizard.fp.Debug_bDontSkipDimissed = false;
        Wizard.fp.Welcome_bShowDebugMenu = Globals.Options.DebugButton;
        Wizard.fp.ActiveExplorer_FolderEntryID = null;
        Wizard.fp.ActiveExplorer_FolderStoreID = null;
        Wizard.fp.ActiveExplorer_bCheckFolderOnWelcome = false;
        Wizard.fp.Actions_BlockJunkFolder_EntryID = null;
        Wizard.fp.Actions_BlockJunkFolder_StoreID = null;

        PreviewContactList poContactClones = new PreviewContactList();
        foreach (EntryStoreID idContact in lstContactIDs)
        {
          // Each contact gets its own PreviewContact. Contacts that fail to open or load are
          // logged and skipped, and the loop continues with the next ID.
          PreviewContact oItem = new PreviewContact("", "", false);
          RDOContactItem oContact = null;
          try
          {
            oContact = (RDOContactItem)rdoSession.GetMessageFromID(idContact.EntryID, idContact.StoreID);
            if (oItem.LoadProps(oContact, idContact.StoreID))
            {
              oItem.Selected = true;
              oItem.FilledProps = oItem.DebugCountFilledProps();
              poContactClones.AddItem(oItem);
              // The parent of the first contact that loads becomes fp.oFolder; _RunWizard_Done
              // releases it at the end of the session.
              if (Wizard.fp.oFolder == null)
                Wizard.fp.oFolder = (RDOFolder)oContact.Parent;
            }
          }
          catch (Exception e)
          {
            Globals.Log.Error("Wizard.ManualMerge", e, "load contact");
          }
          finally
          {
            // Each RDO contact is released right after LoadProps, whatever the outcome; only the
            // PreviewContact entry stays in the list.
            Globals.ReleaseCOM(oContact);
          }
        }

        if (poContactClones.Count < 2)
          throw new Exception("valid contacts < 2");

        // Sorted by MergeFilled2 and then OriginalIndex is set to 0, so the contact first in that
        // order is treated as the original that the others merge into.
        poContactClones.Sort(PreviewContactList.ESortOrder.MergeFilled2);
        poContactClones.OriginalIndex = 0;
        Wizard.fp.sc.oFoundSimilars = poContactClones;

        if (wait != null)
          Globals.CloseWaitWindow(ref wait);

        FormMergeSimilars frmProgress = new FormMergeSimilars();
        frmProgress.Show();

        // Returns Running without storing it in fp.eWizardResult. The merge form is modeless, so
        // this returns as soon as it is shown.
        return EWizardResult.Running;
      }
      catch (Exception e)
      {
        Globals.Log.Error("Wizard.ManualMerge", e);
        Wizard.fp.eWizardResult = EWizardResult.errUnknown;
        _RunWizard_Done();
        return Wizard.fp.eWizardResult;
      }
      finally
      {
        RunWizardEx_Locked = false;

        if (wait != null)
          Globals.CloseWaitWindow(ref wait);
      } //finally
    } //public static EWizardResult ManualMerge




    /// <summary>
    /// The one session state object shared by every entry point, the nested helpers and the forms;
    /// IsWizardRunning and RunWizardEx_Locked keep two sessions from using it at once.
    /// </summary>
    public static TFP fp = new TFP();



    /// <summary>
    /// True only while a launch method is between its running check and its finally block;
    /// IsWizardRunning treats that interval as running.
    /// </summary>
    static bool RunWizardEx_Locked = false;


    /// <summary>
    /// Counters with two tiers: a committed base (m_cX) and a pending part (m_cX_). The X property
    /// returns base plus pending, X_ reads or writes the pending part only, and Commit moves
    /// pending into base. DR.Search commits at the start of each pass. For example, Duplicates_ = 5
    /// after the first pass becomes a base of 5; a second pass adding 3 gives Duplicates 8 and
    /// Duplicates_ 3.
    /// </summary>
    public class TFPStats
    {
      int m_cOriginals;
      int m_cOriginals_;
      int m_cOriginalsDismissed;
      int m_cOriginalsDismissed_;
      int m_cDuplicates;
      int m_cDuplicates_;
      int m_cDuplicatesDismissed;
      int m_cDuplicatesDismissed_;
      int m_cMerged;
      int m_cMerged_;
      int m_cDeleted;
      int m_cDeleted_;
      int m_cConflicts;
      int m_cConflicts_;

      public int Originals
      {
        get { return m_cOriginals + m_cOriginals_; }
      }
      public int Originals_
      {
        get { return m_cOriginals_; }
        set { m_cOriginals_ = value; }
      }
      public int OriginalsDismissed
      {
        get { return m_cOriginalsDismissed + m_cOriginalsDismissed_; }
      }
      public int OriginalsDismissed_
      {
        get { return m_cOriginalsDismissed_; }
        set { m_cOriginalsDismissed_ = value; }
      }
      public int Duplicates
      {
        get { return m_cDuplicates + m_cDuplicates_; }
      }
      public int Duplicates_
      {
        get { return m_cDuplicates_; }
        set { m_cDuplicates_ = value; }
      }
      public int DuplicatesDismissed
      {
        get { return m_cDuplicatesDismissed + m_cDuplicatesDismissed_; }
      }
      public int DuplicatesDismissed_
      {
        get { return m_cDuplicatesDismissed_; }
        set { m_cDuplicatesDismissed_ = value; }
      }
      public int Merged
      {
        get { return m_cMerged + m_cMerged_; }
      }
      public int Merged_
      {
        get { return m_cMerged_; }
        set { m_cMerged_ = value; }
      }
      public int Deleted
      {
        get { return m_cDeleted + m_cDeleted_; }
      }
      public int Deleted_
      {
        get { return m_cDeleted_; }
        set { m_cDeleted_ = value; }
      }
      /// <summary>
      /// Each duplicate is counted once, either under Merged or under Deleted, because DR.Process_
      /// adds to Deleted_ only when the merge left the original unchanged.
      /// </summary>
      public int Processed
      {
        get { return Merged + Deleted; }
      }
      /// <summary>
      /// Pending part only: merges and deletions since the last Commit.
      /// </summary>
      public int Processed_
      {
        get { return Merged_ + Deleted_; }
      }
      public int Conflicts
      {
        get { return m_cConflicts + m_cConflicts_; }
      }
      public int Conflicts_
      {
        get { return m_cConflicts_; }
        set { m_cConflicts_ = value; }
      }

      /// <summary>
      /// Adds every pending counter into its base and zeroes the pending part, so Originals and the
      /// other totals do not change while the X_ values restart from 0.
      /// </summary>
      public void Commit()
      {
        m_cOriginals += m_cOriginals_;
        m_cOriginals_ = 0;
        m_cOriginalsDismissed += m_cOriginalsDismissed_;
        m_cOriginalsDismissed_ = 0;
        m_cDuplicates += m_cDuplicates_;
        m_cDuplicates_ = 0;
        m_cDuplicatesDismissed += m_cDuplicatesDismissed_;
        m_cDuplicatesDismissed_ = 0;
        m_cMerged += m_cMerged_;
        m_cMerged_ = 0;
        m_cDeleted += m_cDeleted_;
        m_cDeleted_ = 0;
        m_cConflicts += m_cConflicts_;
        m_cConflicts_ = 0;
      }
    } //public class TFPStats 

    //Data for current Wizard Session
    public class TFP
    {
      //In-Out Data
      public RDOSession RdoSession;
      public ContactBases Bases;
      public EWizard eWizard;
      public EWizardMode nMode;
      public EWizardModalMode nModalMode;
      /// <summary>
      /// Also cleared by IsWizardRunning when a running wizard is activated, and reset by
      /// _RunWizard_Done.
      /// </summary>
      public bool bSilentMode; //показывать только окошки о кол-ве найденх дупликатов и Welcome-страницу; All Values for Permanet Config will be read from Config/Addin Config
      public EWizardResult eWizardResult;
      public object tagWizard;

      //Temp Data
      public IWin32Window wndOwner;
      /// <summary>
      /// Owned by fp: the launch methods and DR.Search open it, and _RunWizard_Done releases it.
      /// DR.Search replaces it when a profile folder differs from the one held.
      /// </summary>
      public RDOFolder oFolder;

      //DR Results
      public CProfile oProfile;
      public CCompareProperties colAllProps; //Каждый раз новый - в фунции поиска инициализр-я
      /// <summary>
      /// One CFoundGroups per folder set searched on the first profile search. oFoundGroups returns
      /// the last of them.
      /// </summary>
      public CFoundGroupsCollection colFoundGroups;
      /// <summary>
      /// Placeholder returned by oFoundGroups while colFoundGroups is empty; created by
      /// DR.ResetStats and SC.SearchFirst_.
      /// </summary>
      public CFoundGroups tmpFoundGroups;
      public JunkContacts oFoundJunks;

      //Progress:
      public EProgressMode Progress_nMode; //last action
      public int Progress_iSearch; //sic current Search(1-based index in Profile.Searches)
      public int Progress_iFolder; //sic current Search's Folder(0-based index in Profile.Folders)
      /// <summary>
      /// Double because SC searches set the maximum to the square of the contact count.
      /// </summary>
      public double Progress_SearchCur;
      public double Progress_SearchMax;
      public int Progress_ProcessCur;
      public int Progress_ProcessMax;
      /// <summary>
      /// Checked after each item by every search and processing loop, which stop at the next check
      /// once it is true; _RunWizard_Done maps it to the Cancelled result.
      /// </summary>
      public bool Progress_bCancelling;

      //Stats: StatsDR and StatsJC and StatsSC
      public TFPStats Stats = new TFPStats();
      /// <summary>
      /// Distribution-list counters; DL_FindDuplicates and DL_KillDuplicates keep them in step with
      /// the CFoundDL entries.
      /// </summary>
      public int StatsDL_cItemsFound; //DLsFound
      public int StatsDL_cItemsProcessed; //DLsProcessed
      public int StatsDL_cMembersDeleted;
      public int StatsDL_cMembersDuplicates;
      public int StatsJC_Found;
      public int StatsJC_Edited;
      public int StatsJC_Deleted;
      public int StatsSC_cFound;
      public int StatsSC_cMerged;
      public int StatsSC_cDeleted;
      public int StatsSC_cConflicts;

      //More Settings:
      public bool Debug_bLeaveDuplicates;
      public bool Debug_bDontSkipDimissed;
      public bool Welcome_bShowDebugMenu;
      public string ActiveExplorer_FolderEntryID;
      public string ActiveExplorer_FolderStoreID;
      public bool ActiveExplorer_bCheckFolderOnWelcome;
      public string Actions_BlockJunkFolder_EntryID;
      public string Actions_BlockJunkFolder_StoreID;

      //SimilarContacts/Merge:
      public TSC sc = new TSC();
      /// <summary>
      /// State of a similar-contact search. Contacts are held as EntryIDs in sorted order, each in
      /// turn is used as the search key, and the group found for the current key is kept in
      /// oFoundSimilars.
      /// </summary>
      public class TSC
      {
        public EWizardSimilarSearchMode eMode;
        public int iModeStage; //-1 - not started; if eMode == EWizardSimilarSearchMode.StrictWhenSuggested: 0-Strict, 1-suggested

        public bool bAnySimilarsFound; // в т.ч. при поиске в режиме StrictWhenSuggested показывает был ли вообще найден хоть один suggested subling

        /// <summary>
        /// The contact currently used as the search key. It is owned here and released by
        /// SearchFirst, SearchNext, SearchNext_, Kill and SearchDone.
        /// </summary>
        public RDOContactItem oSearchByContact;
        /// <summary>
        /// Index of the search key in arSearchEntries; -1 when no search is running.
        /// </summary>
        public int iSearchByContact;
        /// <summary>
        /// Set by ToNextStage so the next SearchNext_ call reuses index 0 instead of moving past
        /// it.
        /// </summary>
        public bool iSearchByContact_bNextStage;
        /// <summary>
        /// Index of the first sorted contact whose full name or company name is not blank, or the
        /// entry count when there is none. Search keys before it are compared only with entries
        /// before it.
        /// </summary>
        public int iSearchByContact_FirstNonEmpty;
        /// <summary>
        /// EntryIDs in FullName,CompanyName order. Removed entries become "" so positions stay
        /// stable for mapSearchEntries and arSearchEntriesStats.
        /// </summary>
        public string[] arSearchEntries;
        /// <summary>
        /// Per-entry EStatSC flags at the same positions as arSearchEntries; Stats_Recalc counts
        /// them into the StatsSC_ fields.
        /// </summary>
        public EStatSC[] arSearchEntriesStats;
        /// <summary>
        /// EntryID to index in arSearchEntries; RemoveFromSearch deletes the key when it blanks an
        /// entry.
        /// </summary>
        public Dictionary<string, int> mapSearchEntries;

        /// <summary>
        /// The current group, including the search-by contact itself, so a Count of 1 or less means
        /// nothing was found for the key.
        /// </summary>
        public PreviewContactList oFoundSimilars;
        /// <summary>
        /// Set when a contact with no full name and no company name was seen while the entry list
        /// was built.
        /// </summary>
        public bool bWasEmptyContacts;
        public bool bSkippedSimilars;

        /// <summary>
        /// True while Similar matches are to be ignored: in Strict mode, or in stage 0 of
        /// StrictWhenSuggested.
        /// </summary>
        public bool IsStrictModeStage
        {
          get
          {
            return eMode == EWizardSimilarSearchMode.Strict
              || (eMode == EWizardSimilarSearchMode.StrictWhenSuggested && iModeStage == 0);
          }
        }

        /// <summary>
        /// StrictWhenSuggested runs two stages (strict, then suggested); the other modes run one.
        /// </summary>
        public int cModeStages
        {
          get
          {
            if (eMode == EWizardSimilarSearchMode.StrictWhenSuggested)
              return 2;

            return 1;
          }
        }
      } //public class TSC

      /// <summary>
      /// Per-contact flags for similar-contact stats. FoundInLastSearch marks members of the group
      /// currently shown; Stats_ApplyPrevSearch turns it into Found when the group is accepted, or
      /// drops it when the group is skipped. Merged, Deleted and Conflict are set by SC.Kill.
      /// </summary>
      [Flags]
      public enum EStatSC
      {
        None = 0x0,
        Found = 0x1,
        FoundInLastSearch = 0x2,
        Merged = 0x4,
        Deleted = 0x8,
        Conflict = 0x10
      }


      /// <summary>
      /// DK mode means Normal mode with FormWizard3 (the profile wizard); every other combination,
      /// ManualMerge's mode included, is treated as DR.
      /// </summary>
      public bool IsModeDK { get { return nMode == EWizardMode.Normal && eWizard == EWizard.FormWizard3; } }
      public bool IsModeDR { get { return !IsModeDK; } }

      /// <summary>
      /// A captured owner is used only while its handle is non-zero, still a window and visible, so
      /// a dialog is never owned by a window that has gone or been hidden.
      /// </summary>
      public bool wndOwner_IsValid()
      {
        return wndOwner != null && wndOwner.Handle != IntPtr.Zero && WinApi.IsWindow(wndOwner.Handle) && WinApi.IsWindowVisible(wndOwner.Handle);
      }

      #region DR/DK Data

      /// <summary>
      /// Reads the IDs from oFolder directly and throws when oFolder is null; use oFolder_SafeID
      /// where the folder may be missing.
      /// </summary>
      public EntryStoreID oFolder_ID
      {
        get
        {
          return new EntryStoreID(
            oFolder.EntryID,
            oFolder.StoreID);
        }
      } //public EntryStoreId oFolder_ID

      /// <summary>
      /// Returns null when there is no folder or when reading its IDs throws.
      /// </summary>
      public EntryStoreID oFolder_SafeID
      {
        get
        {
          try
          {
            return oFolder == null ? null : oFolder_ID;
          }
          catch { return null; }
        }
      } //public EntryStoreId oFolder_SafeID

      /// <summary>
      /// Progress_iSearch is 1-based, so a value of 2 returns Searches[1]. Values out of range, or
      /// no profile, return null.
      /// </summary>
      public CProfileSearch oProfileSearch
      {
        get
        {
          if (oProfile != null && Progress_iSearch >= 1 && Progress_iSearch <= oProfile.Searches.Count)
            return oProfile.Searches[Progress_iSearch - 1];

          return null;
        } //get
      } //public CProfileSearch oProfileSearch


      /// <summary>
      /// Progress_iFolder is 0-based; the initial -1 and any index past the end return null.
      /// </summary>
      public CProfileFolder oProfileFolder
      {
        get
        {
          if (oProfile != null && Progress_iFolder >= 0 && Progress_iFolder < oProfile.Folders.Count)
            return oProfile.Folders[Progress_iFolder];

          return null;
        } //get
      } //public CProfileFolder oProfileFolder

      //tmp или последняя группа
      public CFoundGroups oFoundGroups
      {
        get
        {
          if (colFoundGroups != null && colFoundGroups.Count != 0)
            return colFoundGroups.Last;

          return tmpFoundGroups;
        } //get
      } //public CFoundGroups oFoundGroups

      /// <summary>
      /// The distribution-list results belong to the newest folder group set.
      /// </summary>
      public CFoundDLs oFoundDLs
      {
        get
        {
          if (colFoundGroups != null)
            return colFoundGroups.Last.DLs;

          return null;
        } //get
      } //public CFoundDLs oFoundDLs

      public int Progress_cFolders
      {
        get
        {
          if (oProfile != null)
            return oProfile.Folders.Count;

          return 0;
        } //get
      } //public int Progress_cFolders

      /// <summary>
      /// For example, Progress_SearchCur 37 and Progress_SearchMax 200 give 18. A maximum of 0 or
      /// less gives 0, and a current value at or above the maximum is capped at 100.
      /// </summary>
      public int Progress_SearchPercent
      {
        get
        {
          if (Progress_SearchMax <= 0)
            return 0;

          if (Progress_SearchCur >= Progress_SearchMax)
            return 100;

          return (int)(Progress_SearchCur / Progress_SearchMax * 100);
        } //get
      }//public int Progress_SearchPercent

      #endregion DR/DK Data

      /// <summary>
      /// Null when no active explorer folder was recorded at launch; otherwise a new EntryStoreID
      /// built from the two stored strings.
      /// </summary>
      public EntryStoreID ActiveExplorer_FolderID
      {
        get
        {
          if (string.IsNullOrEmpty(ActiveExplorer_FolderEntryID))
            return null;

          return new EntryStoreID(
            Wizard.fp.ActiveExplorer_FolderEntryID,
            Wizard.fp.ActiveExplorer_FolderStoreID);
        } //get
      } //public EntryStoreID ActiveExplorer_FolderID
    } // class TFP


    /// <summary>
    /// Profile-based duplicate search and processing for DR and DK sessions. The expected order is
    /// Init, then Search (once per folder, or once for all of them), IncSearch to move to the next
    /// profile search, and Process or ProcessGroup on the groups found.
    /// </summary>
    public static class DR
    {
      const string dbgMODULENAME = "Wizard.DR";

      /// <summary>
      /// Initialize all resources
      /// </summary>
      public static bool Init(CProfile profile)
      {
        try
        {
          // The profile is stored first because fp_colAllProps_Init reads fp.oProfile and
          // fp.oProfileSearch; the launch code has already set Progress_iSearch to 1, so the first
          // search is used. A profile without searches makes that call throw, and Init returns
          // false.
          Wizard.fp.oProfile = profile;
          fp_colAllProps_Init();
          ResetStats();

          return true;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.DR._RunProfile_Init", e);
          return false;
        }
      } //public static bool Init


      /// <summary>
      /// Clear all result variables (pre-search preparings) - method doesnt clear profile, profileSearchList, FoundGroups
      /// </summary>
      public static bool ResetStats()
      {
        try
        {
          Wizard.fp.colFoundGroups = new CFoundGroupsCollection();
          Wizard.fp.tmpFoundGroups = CFoundGroups.CreateTmpObject();
          Wizard.fp.oFoundJunks = new JunkContacts();

          Wizard.fp.sc.iModeStage = -1;
          Wizard.fp.sc.bAnySimilarsFound = false;
          // Created empty here so code that reads oFoundSimilars.Count never meets null after a
          // reset.
          Wizard.fp.sc.oFoundSimilars = new PreviewContactList(); //sic clone of original
          Wizard.fp.sc.iSearchByContact = -1;
          Wizard.fp.sc.iSearchByContact_FirstNonEmpty = -1;
          Wizard.fp.sc.iSearchByContact_bNextStage = false;
          Wizard.fp.sc.arSearchEntries = null;
          Wizard.fp.sc.arSearchEntriesStats = null;
          Wizard.fp.sc.mapSearchEntries = null;
          Wizard.fp.sc.bWasEmptyContacts = false;
          Wizard.fp.sc.bSkippedSimilars = false;

          // The junk-contact debug log exists only when the debug button option is on; otherwise
          // it is null.
          JunkContact.g_sLog = Globals.Options.DebugButton ? new StringBuilder() : null;

          Wizard.fp.Progress_nMode = EProgressMode.epmNone;
          Wizard.fp.Progress_iSearch = 1;
          Wizard.fp.Progress_iFolder = -1;
          Wizard.fp.Progress_SearchCur = 0;
          Wizard.fp.Progress_SearchMax = 0;
          Wizard.fp.Progress_ProcessCur = 0;
          Wizard.fp.Progress_ProcessMax = 0;
          Wizard.fp.Progress_bCancelling = false;

          Wizard.fp.Stats = new Wizard.TFPStats();
          Wizard.fp.StatsDL_cItemsFound = 0;
          Wizard.fp.StatsDL_cItemsProcessed = 0;
          Wizard.fp.StatsDL_cMembersDeleted = 0;
          Wizard.fp.StatsDL_cMembersDuplicates = 0;
          Wizard.fp.StatsJC_Found = 0;
          Wizard.fp.StatsJC_Edited = 0;
          Wizard.fp.StatsJC_Deleted = 0;
          Wizard.fp.StatsSC_cFound = 0;
          Wizard.fp.StatsSC_cMerged = 0;
          Wizard.fp.StatsSC_cDeleted = 0;
          Wizard.fp.StatsSC_cConflicts = 0;

          return true;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.DR._RunProfile_ResetStats", e);
          return false;
        }
      }


      /// <summary>
      /// Search (For all folders, specified by Profile)
      /// </summary>
      public static bool Search(IWizardProgress frmProgress)
      {
        // Incremental group updates are reported only when the progress object also implements
        // IWizardProgressEx; otherwise they happen silently.
        IWizardProgressEx frmProgress_ = frmProgress as IWizardProgressEx;

        bool bRet = false;

        RDOItems rdoItems = null;
        RDOItems rdoItemsRestricted = null;
        RDOItems rdoItemsDL = null;
        RDOMail rdoItem = null;
        RDODistListItem rdoDistListItem = null;
        TDeleteItem rdoJunkItemDeleteItem = new TDeleteItem();

        List<TSearchBuildChange> changes = null;

        JunkContact oFoundJunk = null;
        DKSkippedEntries ilSkippedEntires = null;
        try
        {
          // DK runs load the entries the user excluded for this profile name; those items are left
          // out of the search.
          if (fp.IsModeDK)
            ilSkippedEntires = Globals.DKSkippedEntries(fp.RdoSession.ProfileName);

          // Each call moves Progress_iFolder forward by one, so the first call searches folder 0.
          // IncSearch moves it back by one, so the following call searches the same folder with
          // the next profile search.
          fp.Progress_iFolder++;

          //Search all folders
          const string sRestrictClass = "[MessageClass] = '%s' Or ([MessageClass] >= '%s.' And [MessageClass] < '%s/')";
          string sRestrict;
          // A second message class is joined with Or; mail profiles also accept the bare "IPM."
          // class.
          if (Wizard.fp.oProfile.MessageClass2.Length == 0)
            sRestrict = "(" + sRestrictClass.Replace("%s", Wizard.fp.oProfile.MessageClass) + ")";
          else
            sRestrict = "(" + sRestrictClass.Replace("%s", Wizard.fp.oProfile.MessageClass)
                        + " Or " + sRestrictClass.Replace("%s", Wizard.fp.oProfile.MessageClass2)
                        + (fp.oProfile.ItemType == rdoItemType.olMailItem ? " Or [MessageClass] = 'IPM.'" : "")
                        + ")";

          // Limits the search to items modified since midnight DayRange days ago; for example, 30
          // keeps items modified on or after today's date minus 30 days at 00:00:00.
          if (Wizard.fp.oProfile.DayRange != null)
          {
            DateTime dtRestrictMinLMT = DateTime.Today.AddDays(
              -(double)Wizard.fp.oProfile.DayRange.Value);
            string sRestrictMinLMT = string.Format("[LastModificationTime] >= '{0}'", dtRestrictMinLMT.ToString("yyyy-MM-dd HH:mm:ss"));
            sRestrict += " And " + sRestrictMinLMT;

            Globals.Log.Info2("Wizard.DR.Search", "RestrictMinLMT: " + sRestrictMinLMT);
          }


          // Moves the previous pass's pending stats into the totals before this pass adds its own
          // pending counts at the end.
          Wizard.fp.Stats.Commit();
          if (!Globals.CompareLib.CreateSearch(
            Wizard.fp.RdoSession,
            Wizard.fp.colAllProps,
            Wizard.fp.oProfile.OriginalDefinition,
            Wizard.fp.oProfile.FieldValue,
            Wizard.fp.oProfile.CompareAlgorithm,
            Wizard.fp.colAllProps.IsCmpGroups(true),
            Wizard.fp.oProfile.Exceptions))
          {
            Globals.Log.Error("Wizard.DR.Search", (int)EResult.eResultGeneral, "g_comparelib.CreateSearch");
            return false;
          }

          // The item filter comes from the current profile search, which oProfileSearch picks by
          // Progress_iSearch.
          EItemsFilter eItemsFilter = Wizard.fp.oProfileSearch.ItemsFilter;


          // With two or more folders and SearchSeparately off, one call walks every folder into
          // one shared group set; otherwise only the folder at Progress_iFolder is searched. For
          // example, three folders searched together run iFolder 0 to 2 in one call, while
          // searched separately each call runs one index.
          bool bAllFoldersSameGroup = !Wizard.fp.oProfile.SearchSeparately && Wizard.fp.oProfile.Folders.Count >= 2;

          bool bSearchSingleFolder = Wizard.fp.oProfile.SearchSeparately || Wizard.fp.oProfile.Folders.Count < 2;
          int iSearchFolderStart = bSearchSingleFolder ? Wizard.fp.Progress_iFolder : 0;
          int iSearchFolderEnd = bSearchSingleFolder ? Wizard.fp.Progress_iFolder + 1 : Wizard.fp.oProfile.Folders.Count;
          // When folders share a group set, the folder of each item is recorded per item below;
          // otherwise the whole group set belongs to the first folder searched.
          CFoundGroups.Item2Folder item2Folder = new CFoundGroups.Item2Folder(bAllFoldersSameGroup ? null : fp.oProfile.Folders[iSearchFolderStart].EntryID);
          for (int iFolder = iSearchFolderStart; iFolder < iSearchFolderEnd; iFolder++)
          {
            // The assignment inside the index keeps Progress_iFolder on the folder being scanned,
            // so oProfileFolder and the progress display follow the loop.
            CProfileFolder oProfileFolder = Wizard.fp.oProfile.Folders[Wizard.fp.Progress_iFolder = iFolder];

            //Open Folder
            try
            {
              // The folder already open is reused when its IDs match, and otherwise released and
              // reopened. A folder that cannot be opened sets cancelling and rethrows; the outer
              // catch then returns false.
              if (fp.oFolder != null)
              {
                if (fp.oFolder.EntryID != oProfileFolder.EntryID || fp.oFolder.StoreID != oProfileFolder.StoreID)
                {
                  Globals.ReleaseCOM(Wizard.fp.oFolder);
                  Wizard.fp.oFolder = null;
                }
              }

              if (Wizard.fp.oFolder == null)
                Wizard.fp.oFolder = fp.RdoSession.GetFolderFromID(oProfileFolder.EntryID, oProfileFolder.StoreID);
            }
            catch (Exception e)
            {
              Globals.Log.Error("Wizard.DR.Search", e, "fatal error - cant open folder");
              fp.Progress_bCancelling = true;

              throw;
            } //catch( Exception e )


            // Group sets are created only during the first profile search. Later profile searches
            // update the sets already created instead of adding new ones.
            if (Wizard.fp.Progress_iSearch <= 1)
            {
              // The first folder of a call starts a new group set; further folders in the same
              // call are added to that set.
              if (iFolder == iSearchFolderStart) //новую группу добавляем только один раз
              {
                Wizard.fp.colFoundGroups.Add(
                  Wizard.fp.oFolder,
                  bAllFoldersSameGroup);
              }
              else
                Wizard.fp.colFoundGroups.Last.AddFolder(Wizard.fp.oFolder);
            }


            rdoItems = Wizard.fp.oFolder.Items;
            Globals.Log.TimingStart();
            rdoItemsRestricted = rdoItems.Restrict(sRestrict);
            Globals.Log.TimingEnd("Wizard.DR.Search", "Items.Restrict");
            // Oldest sorts by CreationTime ascending and LastModified by LastModificationTime
            // descending; other definitions keep the order Restrict returns.
            switch ( Wizard.fp.oProfile.OriginalDefinition )
            {
              case EProfileOriginalDefinition.Oldest:
                Globals.Log.TimingStart();
                rdoItemsRestricted.Sort("CreationTime", false);
                Globals.Log.TimingEnd("Wizard.DR.Search", "Items.Sort(CreationTime)");
                break;

              case EProfileOriginalDefinition.LastModified:
                Globals.Log.TimingStart();
                rdoItemsRestricted.Sort("LastModificationTime", true);
                Globals.Log.TimingEnd("Wizard.DR.Search", "Items.Sort(LastModificationTime)");
                break;

            }

            //optional: Search Distribution Lists
            if (Wizard.fp.oProfile.SearchDL && Wizard.fp.oProfile.ItemType == rdoItemType.olContactItem)
            {
              string sRestrictDL = sRestrictClass.Replace("%s", "IPM.DistList");

              Globals.Log.TimingStart();
              rdoItemsDL = rdoItems.Restrict(sRestrictDL);
              Globals.Log.TimingEnd("Wizard.DR.Search", "ItemsDL.Restrict");
              Wizard.fp.oFoundGroups.LastFolder.DLsCount = rdoItemsDL.Count;
            }


            // The progress maximum covers every restricted item plus, when lists are searched,
            // every distribution list, so both loops below advance the same bar.
            Wizard.fp.Progress_SearchCur = 0;
            Wizard.fp.Progress_SearchMax = rdoItemsRestricted.Count;
            if (Wizard.fp.oProfile.SearchDL && Wizard.fp.oProfile.ItemType == rdoItemType.olContactItem)
              Wizard.fp.Progress_SearchMax += rdoItemsDL.Count;
            frmProgress.OnChange();
            frmProgress.DoEvents(0);

            // RDO collections are 1-based, hence the loop from 1 to Count.
            for (int i = 1; i <= rdoItemsRestricted.Count; i++)
            {
              string sItemEntryID = "";
              string sItemStoreID = oProfileFolder.StoreID;
              rdoItem = rdoItemsRestricted[i];
              try
              {
                // A failure to read the EntryID leaves it empty, and the item is skipped with an
                // error log rather than ending the pass.
                sItemEntryID = rdoItem.EntryID;
              }
              catch
              { }

              if (sItemEntryID == null || sItemEntryID.Length == 0)
              {
                Globals.Log.Error("Wizard.DR.Search", (int)EResult.eResultGeneral, "Skipping bad item in folder=" + fp.oFolder.Name);
              }
              else if (fp.IsModeDK && ilSkippedEntires.Exists(sItemEntryID, sItemStoreID))
              {
                Globals.Log.InfoFormat("Wizard.DR.Search", "Skipping excluded/hidded item in AdwancedWizard( entryID = {0} )",
                  sItemEntryID);
              }
              else
              {
                bool bFilteredOut = false;
                switch ( eItemsFilter )
                {
                  // Appointments_NonAlldaylike drops items that look like all-day events, and
                  // Appointments_Alldaylike keeps only those; any other filter keeps every item.
                  case EItemsFilter.Appointments_NonAlldaylike:
                    bFilteredOut = Globals.CompareLib.Item_AllDayEventLike(rdoItem);
                    break;
                  case EItemsFilter.Appointments_Alldaylike:
                    bFilteredOut = !Globals.CompareLib.Item_AllDayEventLike(rdoItem);
                    break;
                  default:
                    Globals.Log.Assert(eItemsFilter == EItemsFilter.All, "Wizard.DR.Search", "eItemsFilter");
                    break;
                }

                if (!bFilteredOut)
                {
                  // Records which folder each item came from, since groups in a shared set can mix
                  // folders.
                  if (bAllFoldersSameGroup)
                    item2Folder.Set(sItemEntryID, sItemStoreID, oProfileFolder.EntryID);

                  //Add item to Search
                  bool bOneChangeExt = false;
                  // bOneChangeExt reports that this add changed the groups. Contact and DK runs
                  // then apply the changes at once: Update applies them one by one, and when it
                  // cannot, the whole group set is reloaded from the compare library.
                  if (!Globals.CompareLib.Add2Search(sItemEntryID, sItemStoreID, out bOneChangeExt, 0))
                  {
                    Globals.Log.Error("Wizard.DR.Search", (int)EResult.eResultGeneral, "Add2Search(EntryID=" + sItemEntryID + ") failed");
                  }
                  else
                  {
                    if (bOneChangeExt)
                    {
                      if ( fp.IsModeDK || Wizard.fp.oProfile.ItemType == rdoItemType.olContactItem )
                      {
                        changes = Globals.CompareLib.SearchBuildEx();
                        if ( changes != null )
                        {
                          if (Wizard.fp.oFoundGroups.Update(
                            changes,
                            true,
                            Wizard.fp.oProfile.ItemType,
                            item2Folder))
                          {
                            if (frmProgress_ != null)
                              frmProgress_.OnFoundGroupsUpdated(changes);
                          }
                          else //сложный апдейт
                          {
                            Wizard.fp.oFoundGroups.Reload(Globals.CompareLib, true, Wizard.fp.oProfile.ItemType, item2Folder);
                            if (frmProgress_ != null)
                              frmProgress_.OnFoundGroupsReloaded();
                          }
                        }
                      }
                    }

                    // DR runs on contacts also test each added contact for junk;
                    // JunkContact.Create returns null for contacts that are not junk.
                    if ( fp.IsModeDR && Wizard.fp.oProfile.ItemType == rdoItemType.olContactItem )
                    {
                      oFoundJunk = JunkContact.Create((RDOContactItem)rdoItem, sItemStoreID);

                      if (oFoundJunk != null)
                      {
                        Wizard.fp.oFoundJunks.Items.Add(oFoundJunk);
                        Wizard.fp.StatsJC_Found++;
                      }
                    }
                  }
                } //if (!bFilteredOut)
              }

              // Released and counted for every item, skipped ones included, so Progress_SearchCur
              // reaches Progress_SearchMax when nothing is cancelled.
              Globals.ReleaseCOM(rdoItem);
              rdoItem = null;

              Wizard.fp.Progress_SearchCur ++;
              frmProgress.OnChange();
              frmProgress.DoEvents(0);

              // Cancellation stops the item loop, skips the distribution-list loop and then stops
              // the folder loop, so the method returns false.
              if (Wizard.fp.Progress_bCancelling)
                break;
            } //for (int i = 1; i <= rdoItemsRestricted.Count; i++)
            Globals.ReleaseCOM(rdoItemsRestricted);
            rdoItemsRestricted = null;

            if (!Wizard.fp.Progress_bCancelling && Wizard.fp.oProfile.SearchDL && Wizard.fp.oProfile.ItemType == rdoItemType.olContactItem)
            {
              //Search Distribution
              for (int i = 1; i <= rdoItemsDL.Count; i++)
              {
                CFoundDL oFoundDL = null;
                string sItemStoreID = oProfileFolder.StoreID;
                rdoDistListItem = (RDODistListItem)rdoItemsDL[i];
                // DL_FindDuplicates returns null for lists without duplicate members, so only
                // lists with duplicates are stored.
                oFoundDL = DL_FindDuplicates(frmProgress, rdoDistListItem, sItemStoreID, oProfileFolder.EntryID);
                if (oFoundDL != null)
                  Wizard.fp.oFoundDLs.Add(oFoundDL);

                Globals.ReleaseCOM(rdoDistListItem);
                rdoDistListItem = null;

                Wizard.fp.Progress_SearchCur ++;
                frmProgress.OnChange();
                frmProgress.DoEvents(0);

                if (Wizard.fp.Progress_bCancelling)
                  break;
              } //for (int i = 1; i <= rdoItemsDL.Count; i++)
            }

            if (Wizard.fp.Progress_bCancelling)
              break;
          }//for (int iFolder = iSearchFolderStart; iFolder < iSearchFolderEnd; iFolder++)

          int cOriginalIdentAutoDismissed = 0;
          int cDuplicatesIdentAutoDismissed = 0;
          // DR runs on items other than contacts build the groups only once, at the end. Contact
          // and DK runs did so incrementally, so the final SearchBuildEx is expected to report no
          // changes; the assert logs it if it does, and ReloadAndVerify checks the result.
          if (!fp.IsModeDK && Wizard.fp.oProfile.ItemType != rdoItemType.olContactItem)
          {
            Globals.CompareLib.SearchBuild();
            Wizard.fp.oFoundGroups.Reload(Globals.CompareLib, false, null, item2Folder);
          }
          else
          {
            bool bLoopRequired = false;
            changes = Globals.CompareLib.SearchBuildEx();

            if (changes != null && changes.Count > 0)
            {
              Globals.Log.Assert(false, "Wizard.DR.Search", "FinalChanges4Contacts == 0");
            } //if (changes != null && changes.Count > 0)

            Wizard.fp.oFoundGroups.ReloadAndVerify(
              Globals.CompareLib,
              true,
              Wizard.fp.oProfile.ItemType,
              item2Folder,
              out bLoopRequired);
            if (bLoopRequired && frmProgress_ != null)
              frmProgress_.OnFoundGroupsReloaded();

            // DR runs restore earlier dismiss decisions unless the debug option is on; the counts
            // returned are moved from the found totals to the dismissed totals below.
            if (fp.IsModeDR && !Wizard.fp.Debug_bDontSkipDimissed)
              Wizard.fp.oFoundGroups.RegLoadDismissedState(out cOriginalIdentAutoDismissed, out cDuplicatesIdentAutoDismissed);
          }

          // For example, 10 originals with 2 auto-dismissed add 8 to Originals_ and 2 to
          // OriginalsDismissed_; duplicates are split the same way.
          Wizard.fp.Stats.Originals_ += Globals.CompareLib.OriginalCount() - cOriginalIdentAutoDismissed;
          Wizard.fp.Stats.OriginalsDismissed_ += cOriginalIdentAutoDismissed;
          Wizard.fp.Stats.Duplicates_ += Globals.CompareLib.OverallDuplicateCount() - cDuplicatesIdentAutoDismissed;
          Wizard.fp.Stats.DuplicatesDismissed_ += cDuplicatesIdentAutoDismissed;

          bRet = !Wizard.fp.Progress_bCancelling;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.DR.Search", e);
        } //try { } catch{ }

        // Reached after success and after any caught exception, the rethrown folder-open failure
        // included, so the compare-library search is deleted on every path.
        Globals.ReleaseCOM(rdoItem);
        Globals.ReleaseCOM(rdoDistListItem);
        Globals.ReleaseCOM(rdoItemsRestricted);
        Globals.ReleaseCOM(rdoItemsDL);
        Globals.ReleaseCOM(rdoItems);
        Globals.ReleaseCOM(rdoJunkItemDeleteItem.oDeletedItems);
        Globals.CompareLib.DeleteSearch();

        return bRet;
      } //public static bool Search


      /// <summary>
      /// Process - Merge or Delete Duplicates
      /// </summary>
      public static void Process(IWizardProgress frmProgress)
      {
        // Processes every found group and, for contact profiles, the distribution lists as well.
        Process_(frmProgress, true, -1);
      } //public static bool Process

      /// <summary>
      /// Processes a single group chosen by key and leaves distribution lists alone; an unknown key
      /// is logged through an assert, and nothing is processed.
      /// </summary>
      public static void ProcessGroup(IWizardProgress frmProgress, string sGroupKey)
      {
        int iIndex = Wizard.fp.oFoundGroups.GetGroupIndex(sGroupKey);
        if (iIndex < 0 || iIndex >= Wizard.fp.oFoundGroups.Count)
        {
          Globals.Log.Assert(false, "Wizard.DR.ProcessGroup", "GetGroupIndex");
          return;
        }

        Process_(frmProgress, false, iIndex);
      } //public static bool ProcessGroup

      /// <summary>
      /// Works through the selected groups in two passes per group. The first pass handles
      /// duplicates identical to the original, using the DR delete or the DK action. The second
      /// pass merges the rest into the original, or applies the DK action without a merge when the
      /// profile does not merge. Then the original's own action runs, and the backup of the
      /// original is kept or removed. Progress counts two steps per duplicate.
      /// </summary>
      private static void Process_(IWizardProgress frmProgress, bool bProcessDLs, int iGroup2Process)
      {

        bool bOneFolder = true;
        int cDLsInFoundGroups = 0;

        RDOMail rdoOriginal = null;
        RDOMail rdoDuplicate = null;
        TDeleteItem rdoJunkItemDeleteItem = new TDeleteItem();

        RDOFolder rdoBackupFolder = null;
        RDOMail rdoBackupedOriginal = null;
        bool bUpdateFoundJunks = false;

        RDOFolder rdoMove2Folder = null;
        bool bMoveError = false;

        CCategories poCategories2Mark = null;
        Dictionary<string, RDOFolder> dicExtended_MTOD = null;
        try
        {
          // With groups from a single folder, MergeEx and the backup helpers use fp.oFolder
          // instead of opening each item's parent.
          bOneFolder = fp.oFoundGroups.FolderCount <= 1;

          if (Wizard.fp.oProfile.ItemType == rdoItemType.olContactItem)
          {
            if (Wizard.fp.oProfile.SearchDL)
              cDLsInFoundGroups = Wizard.fp.oFoundDLs == null ? 0 : Wizard.fp.oFoundDLs.UnProcessedCount;
            else
              cDLsInFoundGroups = 0;

            // The junk-contact list is kept in step with deletions and merges only in DR contact
            // runs, and not when the debug option keeps duplicates.
            bUpdateFoundJunks = fp.IsModeDR && !fp.Debug_bLeaveDuplicates;
          }
          Wizard.fp.Progress_ProcessCur = 0;
          // For example, 2 unprocessed lists and groups holding 3 and 4 duplicates give 2 + 2 × 7
          // = 16 steps. A single group leaves out the lists and counts only its own duplicates.
          Wizard.fp.Progress_ProcessMax =
                                     (bProcessDLs ? cDLsInFoundGroups : 0)
                                     +
                                     2 * (iGroup2Process >= 0 ? Wizard.fp.oFoundGroups[iGroup2Process].Duplicates.Count : Wizard.fp.oFoundGroups.DuplicateCount);
          frmProgress.OnChange();
          frmProgress.DoEvents(0);

          if (Wizard.fp.Progress_bCancelling)
            return;


          // A restricted build stops before changing anything; the finally block still fills the
          // progress bar.
          if (Globals.Lib.GetRest() != (int)RESTLib.ERestCode.rcNone)
            return;


          if (bProcessDLs && cDLsInFoundGroups > 0)
          {
            for (int iFoundDL = 0; iFoundDL < Wizard.fp.oFoundDLs.Count; iFoundDL++)
            {
              CFoundDL oFoundDL = Wizard.fp.oFoundDLs[iFoundDL];
              if (!oFoundDL.Processed)
              {
                DL_KillDuplicates(frmProgress, oFoundDL, rdoJunkItemDeleteItem);

                Wizard.fp.Progress_ProcessCur++;
                frmProgress.OnChange();
                frmProgress.DoEvents(0);

                if (Wizard.fp.Progress_bCancelling)
                  return;
              }
            } //for (int iFoundDL = 0; iFoundDL < Wizard.fp.oFoundDLs.Count; iFoundDL++)
          } //if (bProcessDLs && cDLsInFoundGroups > 0)


          // DK runs that move duplicates open the target folder once. If it cannot be opened,
          // bMoveError marks each selected group's original ErrorFatal, and those groups are
          // skipped.
          if (Wizard.fp.IsModeDK && Wizard.fp.oProfile.Action == EProfileAction.MoveToFolder)
          {
            try
            {
              rdoMove2Folder = fp.RdoSession.GetFolderFromID(fp.oProfile.ActionSettings.Folder.EntryID, fp.oProfile.ActionSettings.Folder.StoreID);
            }
            catch (Exception e)
            {
              Globals.Log.Error("Wizard.DR.Process_", e, String.Format("FATAL(OpenMove2Folder)"));
              bMoveError = true;
            } //catch( Exception e )
          }//if (fp.IsModeDK && fp.oProfile.Action == EProfileAction.MoveToFolder)
          else if (Wizard.fp.IsModeDK
            && (Wizard.fp.oProfile.Action == EProfileAction.MarkWithCategory || Wizard.fp.oProfile.Action == EProfileAction.MarkWithFlag))
          {
            if (Wizard.fp.oProfile.Action == EProfileAction.MarkWithCategory)
              poCategories2Mark = fp.oProfile.ActionSettings.Categories;

            // When marked duplicates are to be moved to their original's folder and several
            // folders were searched together, the originals' folders are cached by FolderKey in
            // this dictionary; the finally block releases them.
            if (fp.oProfile.ActionSettings.FlagMoveToOriginalFolder
              && !fp.oProfile.SearchSeparately && fp.oProfile.Folders.Count >= 2)
              dicExtended_MTOD = new Dictionary<string, RDOFolder>();
          }


          int iFirstGroup = iGroup2Process >= 0 ? iGroup2Process : 0;
          int iLastGroup = iGroup2Process >= 0 ? iGroup2Process : Wizard.fp.oFoundGroups.Count - 1;
          // DK merges conflicts, backs up to Deleted Items and does not delete duplicates inside
          // MergeEx, because ProcessItem applies the profile action. DR deletes the merged
          // duplicate, backing up to Deleted Items, or to the Duplicate Issues folder when
          // conflicts are merged.
          Tools.TMergeExOptions mergeOptions = fp.IsModeDK ? Tools.TMergeExOptions.DK : Tools.TMergeExOptions.DR(fp.nMode == EWizardMode.MergeConflicts);
          //Process all found groups
          for (int iGroup = iFirstGroup; iGroup <= iLastGroup; iGroup++)
          {
            CFoundGroup oFoundGroup = Wizard.fp.oFoundGroups[iGroup];
            CFoundItem oFoundOriginal = oFoundGroup.Original;
            CFoundItems oFoundDuplicates = oFoundGroup.Duplicates;

            // Worked out before the group is processed, so progress lands on the same value
            // whether the group is processed, skipped or ended early.
            int iProgressCurNewValue = Wizard.fp.Progress_ProcessCur + oFoundDuplicates.Count * 2;
            bool[] bDuplicateIdentical = null;
            int cOriginalUpdates = 0;
            int cDuplicatesDeleted = 0;
            bool bOriginalInBackupFolder = false;

            RDOFolder rdoDupeBackupFolder = null;

            if (oFoundGroup.IsSelected4Processing)
            {
              bool bOriginalOpened = false;

              //Process Original
              if (bMoveError)
              {
                oFoundOriginal.Result = EFoundItemResult.ErrorFatal;
              }
              else
              {
                try
                {
                  rdoOriginal = fp.RdoSession.GetMessageFromID(oFoundOriginal.EntryID, oFoundOriginal.StoreID);
                  bOriginalOpened = true;
                }
                catch (Exception e)
                {
                  Globals.Log.Error("Wizard.DR.Process_", e, "Cant open Original(" + oFoundOriginal.EntryID + "), skipping group...");
                  oFoundOriginal.Result = EFoundItemResult.ErrorOpen;
                }
              }

              // A group whose original's folder cannot be opened is treated like one whose
              // original cannot be opened: nothing in it is processed.
              if (bOriginalOpened && dicExtended_MTOD != null
                && !dicExtended_MTOD.TryGetValue(oFoundOriginal.FolderKey, out rdoDupeBackupFolder))
              {
                try
                {
                  rdoDupeBackupFolder = fp.RdoSession.GetFolderFromID(oFoundOriginal.FolderEntryID, oFoundOriginal.StoreID);
                  dicExtended_MTOD[oFoundOriginal.FolderKey] = rdoDupeBackupFolder;
                }
                catch (Exception e)
                {
                  Globals.Log.Error("Wizard.DR.Process_", e, "Cant open Original.Folder(" + oFoundOriginal.FolderEntryID + "), skipping group...");
                  oFoundOriginal.Result = EFoundItemResult.ErrorOpen;
                  bOriginalOpened = false;
                }
              }

              if (bOriginalOpened)
              {
                bool bSkipMerge = false;
                bool bEndGroup = false;

                // Indexed by duplicate position; the second pass uses it to skip duplicates
                // already handled here.
                bDuplicateIdentical = new bool[oFoundDuplicates.Count + 1];
                for (int iFoundDup = 0; iFoundDup < oFoundDuplicates.Count; iFoundDup++)
                {
                  CFoundItem oFoundDuplicate = oFoundDuplicates[iFoundDup];
                  EFoundItemResult eLastResultCheck = oFoundDuplicate.Result;
                  string sNonIndenticalPropName = "";
                  bool bDeleteOk = false;

                  //Process Duplicate
                  if (oFoundDuplicate.IsSelected4Processing)
                  {
                    bool bDuplicateOpened = false;
                    try
                    {
                      rdoDuplicate = fp.RdoSession.GetMessageFromID(oFoundDuplicate.EntryID, oFoundDuplicate.StoreID);
                      bDuplicateOpened = true;
                    }
                    catch (Exception e)
                    {
                      Globals.Log.Error("Wizard.DR.Process_", e, "Cant open Duplicate(" + oFoundDuplicate.EntryID + "), skipping...");
                      oFoundDuplicate.Result = EFoundItemResult.ErrorOpen;
                    }

                    if (bDuplicateOpened)
                    {
                      //а тут - Delete Identical Dulicates
                      bDuplicateIdentical[iFoundDup] =
                        IdenticalDR.IsIdenticalItems(rdoOriginal, rdoDuplicate, Wizard.fp.oProfile.ItemType, ref sNonIndenticalPropName);
                      Globals.Log.Info3("Wizard.DR.Process_", String.Format(
                        bDuplicateIdentical[iFoundDup]? "Duplicate is identical. EntryID = {0}" : "Duplicate is not indetical by {1}. EntryID = {0}",
                        oFoundDuplicate.EntryID, sNonIndenticalPropName));

                      // Identical duplicates are removed without a merge. The debug option only
                      // pretends to delete. DR deletes to Deleted Items or moves to the backup
                      // folder, following the backup option, and DK applies the profile action.
                      if (bDuplicateIdentical[iFoundDup])
                      {
                        if (Wizard.fp.Debug_bLeaveDuplicates)
                        {
                          bDeleteOk = true;
                          Globals.Log.Info("Wizard.DR.Process_", "DebugMode: rdoDuplicate.Delete skipped");
                        }
                        else if ( fp.IsModeDR )
                        {
                          if (mergeOptions.BackupFolder == Tools.EMergeBackupFolder.DeletedItems)
                            bDeleteOk = Tools.DeleteItem(rdoDuplicate, oFoundDuplicate.StoreID, rdoJunkItemDeleteItem);
                          else
                            bDeleteOk = Tools.DeleteItem2BackupFolderOrDI(rdoDuplicate, ref rdoBackupFolder, oFoundDuplicate.StoreID, rdoJunkItemDeleteItem, bOneFolder);
                        }
                        else
                          bDeleteOk = ProcessItem(
                            ref rdoDuplicate,
                            oFoundDuplicate,
                            fp.oProfile.Action,
                            rdoJunkItemDeleteItem,
                            rdoMove2Folder, dicExtended_MTOD == null ? null : rdoDupeBackupFolder,
                            poCategories2Mark);

                        // Only successful removals count toward Deleted_ and are taken off the
                        // junk list.
                        if (!bDeleteOk)
                        {
                          oFoundDuplicate.Result = EFoundItemResult.ErrorFatal;
                        }
                        else
                        {
                          oFoundDuplicate.Result = EFoundItemResult.Processed;
                          Wizard.fp.Stats.Deleted_++;

                          if (bUpdateFoundJunks)
                            fp_RemoveFoundJunk(oFoundDuplicate.EntryID, oFoundDuplicate.StoreID);
                        }
                      }//if (bDuplicateIdentical[iFoundDup]) +=> Delete Dups
                    }
                  }

                  //постфикс обработки Duplicate (update progressbar)
                  Globals.ReleaseCOM(rdoDuplicate);
                  rdoDuplicate = null;

                  Wizard.fp.Progress_ProcessCur++;
                  frmProgress.OnChange();
                  // The form is told about a duplicate only when its Result changed in this pass.
                  if (oFoundDuplicate.Result != eLastResultCheck)
                    frmProgress.OnItemProcessed(oFoundDuplicate.Key, oFoundGroup.Key);
                  frmProgress.DoEvents(0);

                  // On cancellation, the whole method returns, unless an action for the original
                  // is configured and Selected4ProcessingCount(1) reports zero; in that case the
                  // merge pass is skipped but the original's action still runs.
                  if (Wizard.fp.Progress_bCancelling)
                  {
                    if (Wizard.fp.oProfile.Action4Original != null && oFoundDuplicates.Selected4ProcessingCount(1) == 0)
                    {
                      bSkipMerge = true;
                      break;
                    }
                    else
                      return;
                  }
                }//for (int iFoundDup = 0; iFoundDup < oFoundDuplicates.Count; iFoundDup++)

                //приступаем ко второму заходу
                if (!bSkipMerge)
                {
                  for (int iFoundDup = 0; iFoundDup < oFoundDuplicates.Count; iFoundDup++)
                  {
                    CFoundItem oFoundDuplicate = oFoundDuplicates[iFoundDup];
                    EFoundItemResult eLastResultCheck = oFoundDuplicate.Result;
                    bool? bDeleteOk = null;
                    string sConflictingPropKeys = null;
                    EMergeItemsExResult eMerge4Dr = EMergeItemsExResult.OriginalUnchanged;

                    //Process Duplicate
                    if (!bDuplicateIdentical[iFoundDup] && oFoundDuplicate.IsSelected4Processing)
                    {
                      bool bDuplicateOpened = false;
                      try
                      {
                        rdoDuplicate = fp.RdoSession.GetMessageFromID(oFoundDuplicate.EntryID, oFoundDuplicate.StoreID);
                        bDuplicateOpened = true;
                      }
                      catch (Exception e)
                      {
                        Globals.Log.Error("Wizard.DR.Process_", e, "Cant open Duplicate(" + oFoundDuplicate.EntryID + "), skipping...");
                        oFoundDuplicate.Result = EFoundItemResult.ErrorOpen;
                      }

                      if (bDuplicateOpened)
                      {
                        // DR always merges; DK merges only when the profile asks for it. Otherwise
                        // eMerge4Dr stays OriginalUnchanged and bDeleteOk stays null, which sends
                        // the duplicate to ProcessItem below.
                        if (fp.IsModeDR || Wizard.fp.oProfile.MergeItems)
                        {
                          EMergeItemsExDuplicateResult eDupeResult;
                          eMerge4Dr = Tools.MergeEx(
                            Wizard.fp.oProfile.ItemType,
                            mergeOptions,
                            ref rdoOriginal,
                            ref rdoDuplicate,
                            oFoundOriginal.EntryID,
                            oFoundOriginal.StoreID,
                            oFoundDuplicate.EntryID,
                            oFoundDuplicate.StoreID,
                            bOneFolder,
                            rdoJunkItemDeleteItem,
                            ref rdoBackupFolder,
                            ref rdoBackupedOriginal,
                            ref bOriginalInBackupFolder,
                            out eDupeResult,
                            out sConflictingPropKeys);

                          // Any merge outcome other than unchanged or changed means the duplicate
                          // is not removed. When MergeEx deletes duplicates itself (DR), success
                          // means it reported Deleted.
                          if (eMerge4Dr != EMergeItemsExResult.OriginalUnchanged && eMerge4Dr != EMergeItemsExResult.OriginalChanged)
                          {
                            bDeleteOk = false;
                          }
                          else if (mergeOptions.DeleteDuplicate)
                          {
                            bDeleteOk = eDupeResult == EMergeItemsExDuplicateResult.Deleted;
                          }
                        }
                        else
                          bDeleteOk = null;


                        bool bFinishDuplicate = false;
                        // Critical errors mark the original and stop the group. A plain Error
                        // marks only the duplicate. A Conflict stores the conflicting property
                        // keys, a case expected in DR runs only. OriginalChanged raises the
                        // original's ModifyCount and the merged count.
                        switch (eMerge4Dr)
                        {
                        case EMergeItemsExResult.CriticalBackupError:
                          oFoundOriginal.Result = EFoundItemResult.ErrorBackup;
                          bEndGroup = true;
                          break;
                        case EMergeItemsExResult.CriticalError:
                          oFoundOriginal.Result = EFoundItemResult.ErrorMerge;
                          bEndGroup = true;
                          break;
                        case EMergeItemsExResult.Error:
                          oFoundDuplicate.Result = EFoundItemResult.ErrorMerge;
                          break;
                        case EMergeItemsExResult.Conflict:
                          Globals.Log.Assert(fp.IsModeDR, "Wizard.DR.Process_", "768");
                          oFoundDuplicate.Result = EFoundItemResult.Conflict;
                          oFoundDuplicate.Conflicts.Init(sConflictingPropKeys);
                          Wizard.fp.Stats.Conflicts_++;
                          break;
                        case EMergeItemsExResult.OriginalChanged:
                          oFoundGroup.Original.ModifyCount++;
                          cOriginalUpdates++;
                          Wizard.fp.Stats.Merged_++;
                          bFinishDuplicate = true;
                          break;
                        case EMergeItemsExResult.OriginalUnchanged:
                          bFinishDuplicate = true;
                          break;
                        default:
                          Globals.Log.Assert(false, "Wizard.DR.Process_", "635");
                          bEndGroup = true;
                          break;
                        } //switch (eMerge4Dr)

                        // bDeleteOk still null means MergeEx did not delete (DK), so the profile
                        // action runs now; the debug option pretends it succeeded.
                        if (bFinishDuplicate)
                        {
                          if (bDeleteOk == null)
                          {
                            if (Wizard.fp.Debug_bLeaveDuplicates)
                            {
                              bDeleteOk = true;

                              Globals.Log.Info("Wizard.DR.Process_", "DebugMode: rdoDuplicate.Delete skipped");
                            }
                            else
                              bDeleteOk = ProcessItem(
                                ref rdoDuplicate,
                                oFoundDuplicate,
                                fp.oProfile.Action,
                                rdoJunkItemDeleteItem,
                                rdoMove2Folder, dicExtended_MTOD == null ? null : rdoDupeBackupFolder,
                                poCategories2Mark);
                          }
                          if (!bDeleteOk.Value)
                          {
                            oFoundDuplicate.Result = EFoundItemResult.ErrorFatal;
                          }
                          else
                          {
                            oFoundDuplicate.Result = EFoundItemResult.Processed;
                            cDuplicatesDeleted++;
                            // A duplicate already counted in Merged_ is not counted again in
                            // Deleted_. For example, 2 merges that changed the original plus 1
                            // unchanged deletion give Merged_ 2 and Deleted_ 1.
                            if (eMerge4Dr != EMergeItemsExResult.OriginalChanged)
                              Wizard.fp.Stats.Deleted_++;

                            if (bUpdateFoundJunks)
                              fp_RemoveFoundJunk(oFoundDuplicate.EntryID, oFoundDuplicate.StoreID);
                          }
                        } //if (bFinishDuplicate)
                      }
                    }

                    // A critical error leaves the loop before this duplicate's release and
                    // progress step; the group postfix and the finally block finish the cleanup.
                    if (bEndGroup)
                      break;

                    //постфикс обработки Duplicate (update progressbar)
                    Globals.ReleaseCOM(rdoDuplicate);
                    rdoDuplicate = null;

                    Wizard.fp.Progress_ProcessCur++;
                    frmProgress.OnChange();
                    if (oFoundDuplicate.Result != eLastResultCheck)
                      frmProgress.OnItemProcessed(oFoundDuplicate.Key, oFoundGroup.Key);
                    frmProgress.DoEvents(0);

                    if (Wizard.fp.Progress_bCancelling)
                    {
                      if (Wizard.fp.oProfile.Action4Original != null && oFoundDuplicates.Selected4ProcessingCount(1) == 0)
                        break;
                      else
                        return;
                    }
                  } //for (int iFoundDup = 0; iFoundDup < oFoundDuplicates.Count; iFoundDup++)
                } //if (!bSkipMerge)


                if (!bEndGroup)
                {
                  // The original's action runs whether or not every duplicate of the group
                  // succeeded; debug mode only logs it.
                  if (Wizard.fp.oProfile.Action4Original != null) //sic вне зависимости от обработки всей группы целиком
                  {
                    bool bProcessOk = false;
                    if (Wizard.fp.Debug_bLeaveDuplicates)
                    {
                      bProcessOk = true;
                      Globals.Log.InfoFormat("Wizard.DR.Process_", "DebugMode: rdoOriginal processing({0}) skipped", Wizard.fp.oProfile.Action4Original.Value.ToString());
                    }
                    else
                      bProcessOk = ProcessItem(
                        ref rdoOriginal,
                        oFoundOriginal,
                        fp.oProfile.Action4Original.Value,
                        rdoJunkItemDeleteItem,
                        rdoMove2Folder, null,
                        poCategories2Mark);

                    if (!bProcessOk)
                    {
                      oFoundOriginal.Result = EFoundItemResult.Error;
                    }
                    else
                    {
                      oFoundOriginal.Result = EFoundItemResult.ProcessedAsOriginal;
                    }

                    frmProgress.OnItemProcessed(oFoundOriginal.Key, oFoundGroup.Key);
                  } //if (fp.oProfile.Action4Original != null)

                  // Re-saving the original renews its LastModificationTime, keeping it ahead under
                  // the newest-first order Search uses for LastModified.
                  if (Wizard.fp.oProfile.OriginalDefinition == EProfileOriginalDefinition.LastModified)
                    Tools.FreshLMT(rdoOriginal);
                }

                //постфикс обработки всей группы(пост-обработка оригинальных данных)
                if (bUpdateFoundJunks && cOriginalUpdates > 0)
                {
                  fp_UpdateFoundJunk(oFoundOriginal.EntryID, oFoundOriginal.StoreID, (RDOContactItem)rdoOriginal);
                }

                // Whether the backup of the original is kept depends on whether the original
                // changed, whether any duplicate was removed and where the backup sits.
                Tools.DeleteBackupedOriginal(
                  ref rdoBackupedOriginal,
                  oFoundOriginal.StoreID,
                  rdoJunkItemDeleteItem,
                  mergeOptions.BackupFolder,
                  cOriginalUpdates > 0,
                  cDuplicatesDeleted > 0,
                  bOriginalInBackupFolder);
              } //if (bOriginalOpened)
            } //if (oFoundGroup.IsSelected4Processing)


            //постфикс обработки группы в целом, в т.ч. для неселектд
            Globals.ReleaseCOM(rdoOriginal);
            rdoOriginal = null;
            Globals.ReleaseCOM(rdoBackupedOriginal);
            rdoBackupedOriginal = null;

            Wizard.fp.Progress_ProcessCur = iProgressCurNewValue;
            frmProgress.OnChange();
            frmProgress.DoEvents(0);
            if (Wizard.fp.Progress_bCancelling)
              return;
          } //for (int iGroup = iFirstGroup; iGroup <= iLastGroup; iGroup++)
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.DR.Process_", e);
        }
        finally
        {
          //пост-обработка(освобождение объектов)
          Wizard.fp.Progress_ProcessCur = Wizard.fp.Progress_ProcessMax;
          frmProgress.OnChange();

          Globals.ReleaseCOM(rdoDuplicate);
          rdoDuplicate = null;
          Globals.ReleaseCOM(rdoOriginal);
          rdoOriginal = null;
          Globals.ReleaseCOM(rdoBackupedOriginal);
          rdoBackupedOriginal = null;
          Globals.ReleaseCOM(rdoBackupFolder);
          rdoBackupFolder = null;
          Globals.ReleaseCOM(rdoMove2Folder);
          rdoMove2Folder = null;
          Globals.ReleaseCOM(rdoJunkItemDeleteItem.oDeletedItems);
          rdoJunkItemDeleteItem.oDeletedItems = null;
          // The cached original folders are released here, after all groups are done, because
          // every group that shares a folder uses the same cached object.
          if (dicExtended_MTOD !=  null)
          {
            foreach (KeyValuePair<string, RDOFolder> pair in dicExtended_MTOD)
            {
              Globals.ReleaseCOM(pair.Value);
            }

            dicExtended_MTOD.Clear();
          }
        }
      } //private static void Process_


      /// <summary>
      /// Applies one profile action to an item and reports success. Moves replace rdoItem through
      /// the ref parameter with the moved item and record its new IDs on item. Exceptions are
      /// logged and return false.
      /// </summary>
      private static bool ProcessItem(ref RDOMail rdoItem, CFoundItem item, EProfileAction action,
        TDeleteItem di, RDOFolder rdoMove2Folder, RDOFolder rdoMove2OriginalFolder, CCategories categories2Mark)
      {
        try
        {
          bool bOk = false;
          RDOMail rdoItemMoved = null;
          switch (action)
          {
            case EProfileAction.DeleteSoft:
              bOk = Tools.DeleteItem(rdoItem, item.StoreID, di);
              break;
            case EProfileAction.DeleteHard:
              bOk = Tools.DeleteItemHard(rdoItem);
              break;
            case EProfileAction.MoveToFolder:
              rdoItemMoved = Tools.MoveItem(rdoItem, rdoMove2Folder);
              if (rdoItemMoved != null)
              {
                Globals.ReleaseCOM(rdoItem);
                rdoItem = rdoItemMoved;
                rdoItemMoved = null;

                item.MovedEntryID = rdoItem.EntryID;
                item.MovedFolderEntryID = rdoMove2Folder.EntryID;
                item.MovedStoreID = rdoMove2Folder.StoreID;
                bOk = true;
              }
              break;
            case EProfileAction.MarkWithFlag:
            case EProfileAction.MarkWithCategory:
              if (action == EProfileAction.MarkWithFlag)
                bOk = Tools.MarkWithFlag(rdoItem);
              else if (action == EProfileAction.MarkWithCategory)
                bOk = Tools.MarkWithCategories(rdoItem, categories2Mark);
              else
                throw new Exception("1072");

              // After marking, the item is moved next to its original only when a target folder is
              // given and differs from the item's own folder; an item already there keeps bOk
              // true.
              if (bOk && rdoMove2OriginalFolder != null)
              {
                if (rdoMove2OriginalFolder.EntryID != item.FolderEntryID || rdoMove2OriginalFolder.StoreID != item.StoreID)
                {
                  rdoItemMoved = Tools.MoveItem(rdoItem, rdoMove2OriginalFolder);
                  if (rdoItemMoved != null)
                  {
                    Globals.ReleaseCOM(rdoItem);
                    rdoItem = rdoItemMoved;
                    rdoItemMoved = null;

                    item.MovedEntryID = rdoItem.EntryID;
                    item.MovedFolderEntryID = rdoMove2OriginalFolder.EntryID;
                    item.MovedStoreID = rdoMove2OriginalFolder.StoreID;
                    bOk = true;
                  }
                  else
                    bOk = false;
                }
              }
              break;
            default:
              throw new ArgumentException("action");
          }

          return bOk;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.DR.ProcessItem", e);
          return false;
        } //try { } catch { }
      } //private static bool ProcessItem

      //Search Progress Dialog Control
      public static bool IsLastSearch()
      {
        return Wizard.fp.Progress_iSearch >= Wizard.fp.oProfile.Searches.Count;
      } //public static bool IsLastSearch()

      public static int SearchCount()
      {
        return Wizard.fp.oProfile.Searches.Count;
      }

      /// <summary>
      /// Moves to the next profile search and rebuilds colAllProps for it. For example, with 3
      /// searches, iSearch 1 becomes 2 and the call returns true. At 3 it resets to 1 and returns
      /// false, so the caller knows every search is done. A profile with at most one search returns
      /// false at once.
      /// </summary>
      public static bool IncSearch(IWizardProgress frmProgress)
      {
        try
        {
          if (Wizard.fp.oProfile.Searches.Count <= 1)
          {
            Globals.Log.Assert(Wizard.fp.oProfile.Searches.Count == 1, "Wizard.DR.IncSearch", "786");
            return false;
          }

          if (Wizard.fp.Progress_iSearch >= Wizard.fp.oProfile.Searches.Count)
          {
            Wizard.fp.Progress_iSearch = 1;

            fp_colAllProps_Init();

            return false;
          }

          Wizard.fp.Progress_iSearch++;
          // Puts the folder index back one, so the next Search call, which increments it, searches
          // the same folder with the new profile search.
          Wizard.fp.Progress_iFolder--; //iter

          fp_colAllProps_Init();

          frmProgress.Init();

          return true;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.DR.IncSearch", e);
          return false;
        } //try { } catch {}
      } //public static bool IncSearch


      #region Private

      //initialize colAllProps for current profile search
      private static void fp_colAllProps_Init()
      {
        if (Wizard.fp.oProfile == null)
          throw new Exception("profile == null");
        if (Wizard.fp.oProfileSearch == null)
          throw new Exception("profile.search == null");
          
        rdoItemType rdDefaultItemType = Wizard.fp.oProfile.ItemType;
        CCompareProperties srcAllProps = null;

        CCompareProperties oProfileProps = Wizard.fp.oProfileSearch.GetSelectedProps(rdDefaultItemType);
        srcAllProps = Props.GetProperties(rdDefaultItemType, false);

        //All Unselected allprops
        for (int i = 1; i <= srcAllProps.Count; i++)
          srcAllProps[i].Selected = false;
        //Mark Selected allprops
        for (int i = 1; i <= oProfileProps.Count; i++)
        {
          CCompareProperty oProfileProp = oProfileProps[i];
          int id = srcAllProps.FindIndex(oProfileProp.Key);
          CCompareProperty oAllProp = null;
          // FindIndex is 1-based like the collection, so a value above 0 means the property exists
          // and is removed before the selected copy is inserted at position i.
          if (id > 0)
            srcAllProps.Remove(id);
          oAllProp = new CCompareProperty();
          oAllProp.CopyFrom(oProfileProp);
          oAllProp.Selected = true;
          srcAllProps.Insert(oAllProp, i);
        } //for (int i = 1; i <= oProfileProps.Count; i++)

        Dictionary<string, CCompareProperty> dicHashReduce = new Dictionary<string, CCompareProperty>();
        for (int i = 1; i <= srcAllProps.Count; i++)
        {
          CCompareProperty oProp = srcAllProps[i];
          string sMapiPropKey = oProp.MAPIPropKey;

          CCompareProperty oHashProp = null;
          // Properties in this named-property set are kept only when selected.
          if (string.Compare(oProp.MAPINamedPropGUID, "{6C707544-6369-7461-654B-696C6C657200}", true) == 0
             && !oProp.Selected)
          {
            srcAllProps.Remove(i);
            // Removing shifts the next entry into position i, so i is stepped back to test it.
            i--;
          }
          else if (!dicHashReduce.TryGetValue(sMapiPropKey, out oHashProp))
          {
            // The first property seen with a given MAPI key is kept. Selected properties are at
            // the front, so a selected one is seen first and an unselected duplicate of it is
            // removed.
            dicHashReduce[sMapiPropKey] = oProp;
          }
          else
          {
            if (!oProp.Selected)
            {
              srcAllProps.Remove(i);
              i--;
            }
          }
        } //for (int i = 1; i <= srcAllProps.Count; i++)

        Wizard.fp.colAllProps = srcAllProps;
      } //private static void fp_colAllProps_Init()

      /// <summary>
      /// Removes a junk entry after its contact was deleted and lowers StatsJC_Found; an assert
      /// logs the count going below zero, and the count is held at 0.
      /// </summary>
      private static void fp_RemoveFoundJunk(string sEntryID, string sStoreID)
      {
        if (Wizard.fp.oFoundJunks == null)
          return;

        int id = Wizard.fp.oFoundJunks.Find(sEntryID, sStoreID);
        if (id != -1)
        {
          Wizard.fp.oFoundJunks.Items.RemoveAt(id);

          Wizard.fp.StatsJC_Found--;
          if (Wizard.fp.StatsJC_Found < 0)
          {
            Globals.Log.Assert(false, "oFoundJunks_OnItemDeleted", "fp.StatsJC_Found >= 0");
            Wizard.fp.StatsJC_Found = 0;
          }
        } //if (id >= 0)
      } //private static void fp_RemoveFoundJunk

      /// <summary>
      /// Re-evaluates a changed contact. If it is still junk, its entry is replaced and moves to
      /// the end of the list; if not, it is removed and the found count is lowered.
      /// </summary>
      private static void fp_UpdateFoundJunk(string sEntryID, string sStoreID, RDOContactItem oItem)
      {
        if (Wizard.fp.oFoundJunks == null)
          return;

        int id = Wizard.fp.oFoundJunks.Find(sEntryID, sStoreID);
        if (id != -1)
        {
          JunkContact oJunk = oItem == null ? null : JunkContact.Create(oItem, sStoreID);
          if (oJunk != null)
          {
            Wizard.fp.oFoundJunks.Items.RemoveAt(id);
            Wizard.fp.oFoundJunks.Items.Add(oJunk);
          }
          else
          {
            Wizard.fp.oFoundJunks.Items.RemoveAt(id);

            Wizard.fp.StatsJC_Found--;
            if (Wizard.fp.StatsJC_Found < 0)
            {
              Globals.Log.Assert(false, "oFoundJunks_OnItemDeleted", "fp.StatsJC_Found >= 0");
              Wizard.fp.StatsJC_Found = 0;
            }
          } //else to if (oJunk != null)
        } //if (id >= 0)
      } //private static void fp_UpdateFoundJunk


      /// <summary>
      /// Scans one distribution list for repeated member addresses. Nested lists, empty addresses
      /// and "Unknown" are skipped, and addresses are compared in lower case. For example,
      /// addresses A, a, B, A mark members 2 and 4 as duplicates and add 1 to StatsDL_cItemsFound
      /// and 2 to StatsDL_cMembersDuplicates. Returns null when no duplicates were found.
      /// </summary>
      private static CFoundDL DL_FindDuplicates(IWizardProgress frmProgress, RDODistListItem oDL, string sDLStoreID, string sFolderEntryID, bool bUpdateStats = true)
      {
        RDOAddressEntry rdoMember = null;
        RDOAddressEntries rdoMemberMembers = null;
        Dictionary<string, bool> dicEmails = null;

        string sDLEntryID = null;
        DateTime dtDLLastModificationTime = DateTime.MinValue;
        int iDLMemberCount = 0;
        List<int> lsDups = null;
        try
        {
          Globals.Log.Info("Wizard.DR.DL_FindDuplicates", oDL.DLName + " ********************************");
          sDLEntryID = oDL.EntryID;
          // The modification time and member count are stored with the result, so
          // DL_KillDuplicates can tell whether the list changed before removal.
          dtDLLastModificationTime = oDL.LastModificationTime;
          iDLMemberCount = oDL.MemberCount;

          for (int iMember = 1; iMember <= iDLMemberCount; iMember++)
          {
            string sEmail = null;
            rdoMember = oDL.GetMember(iMember);
            rdoMemberMembers = rdoMember.Members;

            if (rdoMemberMembers == null)
            {
              sEmail = rdoMember.Address;
              if (sEmail != null && sEmail.Length > 0 && sEmail != "Unknown")
              {
                if (dicEmails == null)
                  dicEmails = new Dictionary<string, bool>();

                if (!dicEmails.ContainsKey(sEmail.ToLower()))
                  dicEmails.Add(sEmail.ToLower(), true);
                else
                {
                  Globals.Log.Info("Wizard.DR.DL_FindDuplicates", "DL.DUPLICATE " + sEmail);
                  if (lsDups == null)
                    lsDups = new List<int>();
                  lsDups.Add(iMember);

                  if (bUpdateStats)
                  {
                    // Only the first duplicate in a list counts the list as found; each duplicate
                    // adds to the member count.
                    if (lsDups.Count == 1)
                      Wizard.fp.StatsDL_cItemsFound++;
                    Wizard.fp.StatsDL_cMembersDuplicates++;
                  }
                }
              } //if (sEmail.Length > 0 && sEmail != "Unknown")
            } //if (rdoMemberMembers == null)

            // Messages are pumped and cancellation checked every 10 members.
            if (iMember % 10 == 0)
            {
              frmProgress.DoEvents(0);
              if (Wizard.fp.Progress_bCancelling )
                break;
            }

            Globals.ReleaseCOM(rdoMemberMembers);
            rdoMemberMembers = null;
            Globals.ReleaseCOM(rdoMember);
            rdoMember = null;
          } //for (int iMember = 1; iMember <= iDLMemberCount; iMember++)
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.DR.DL_FindDuplicates", e);
        }
        finally
        {
          Globals.ReleaseCOM(rdoMemberMembers);
          Globals.ReleaseCOM(rdoMember);
        }

        // Duplicates gathered before an exception or cancellation are still returned.
        if (lsDups != null && lsDups.Count != 0)
          return new CFoundDL(sDLEntryID, sDLStoreID, sFolderEntryID, dtDLLastModificationTime, iDLMemberCount, lsDups);

        return null;
      } //private static CFoundDL DL_FindDuplicates


      /// <summary>
      /// Reopens the list by its stored IDs and hands it to the overload below; a list that cannot
      /// be opened is logged and skipped.
      /// </summary>
      private static void DL_KillDuplicates(IWizardProgress frmProgress, CFoundDL oFoundDL, TDeleteItem di)
      {
        RDODistListItem oDL = null;
        string sDLEntryID = String.Empty;
        try
        {
          sDLEntryID = oFoundDL.EntryID;
          oDL = (RDODistListItem)fp.RdoSession.GetMessageFromID(sDLEntryID, oFoundDL.StoreID);
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.DR.DL_KillDuplicates", e, "Cant reopen DL(" + sDLEntryID + "), skipping member dups deletion...");
          return;
        } //catch( Exception e )

        DL_KillDuplicates(frmProgress, oDL, oFoundDL, oFoundDL.StoreID, di);
      } //private static void DL_KillDuplicates

      /// <summary>
      /// Removes the duplicate members recorded in oFoundDL from an open list. If the list changed
      /// since the search, it is scanned again first. A backup copy is made in Deleted Items before
      /// any removal, and the copy is kept only after a real save; on every other exit it is
      /// deleted again.
      /// </summary>
      private static void DL_KillDuplicates(IWizardProgress frmProgress, RDODistListItem oDL, CFoundDL oFoundDL, string sDLStoreID, TDeleteItem di)
      {
        RDODistListItem oDLCopy = null;
        RDOAddressEntry oAddressEntry = null;
        RDOAddressEntries oAddressMembers = null;

        bool bDeleteContactCopy = true;
        try
        {
          if (oFoundDL == null)
          {
            Globals.Log.Assert(false, "Wizard.DR.DL_KillDuplicates", "0");
            return;
          }

          if (oFoundDL.MemberDups.Count == 0)
            return;

          if (oFoundDL.Processed)
            return;

          // If the list's modification time or member count changed, the stored indexes may be
          // stale. It is scanned again without counting, and the stats are corrected by hand: the
          // old counts are subtracted and the new ones added, or the entry is reset when no
          // duplicates remain.
          if (oFoundDL.IsOutdated(oDL.LastModificationTime, oDL.MemberCount))
          {
            CFoundDL oFoundDLNew = DL_FindDuplicates(frmProgress, oDL, sDLStoreID, oFoundDL.FolderEntryID, false);
            frmProgress.DoEvents(0);
            if (Wizard.fp.Progress_bCancelling)
              return;

            Wizard.fp.StatsDL_cItemsFound--;
            Wizard.fp.StatsDL_cMembersDuplicates -= oFoundDL.MemberDups.Count;
            if (oFoundDLNew == null || oFoundDLNew.MemberDups.Count == 0)
            {
              oFoundDL.ResetDups();
              return;
            }
            else
            {
              Wizard.fp.StatsDL_cItemsFound++;
              Wizard.fp.StatsDL_cMembersDuplicates += oFoundDLNew.MemberDups.Count;
              oFoundDL.CopyFrom(oFoundDLNew);
            }
          }

          // Without a backup no member is removed.
          oDLCopy = (RDODistListItem)Tools.Backup2DI((RDOMail)oDL, sDLStoreID, di);
          if (oDLCopy == null)
          {
            Globals.Log.Error("Wizard.DR.DL_KillDuplicates", (int)EResult.eResultGeneral, "Cant backup DL, skipping member deletion");
            return;
          }

          if (Wizard.fp.Debug_bLeaveDuplicates)
            Globals.Log.Info("Wizard.DR.DL_KillDuplicates", "DebugMode: oDL.RemoveMembers is skipped");
          else
          {
            // Members are removed from the last recorded index down, because the indexes were
            // collected in ascending order and removing a lower member first would shift the
            // higher ones.
            for (int i = oFoundDL.MemberDups.Count - 1; i >= 0; i--)
            {
              CFoundDL.CMemberDup oMemberDup = oFoundDL.MemberDups.Item(i);
              oDL.RemoveMember(oMemberDup.Index);

              frmProgress.DoEvents(0);
              if (Wizard.fp.Progress_bCancelling)
                return;
            }
          }

          //save and exit:
          if (Wizard.fp.Debug_bLeaveDuplicates)
          {
            Globals.Log.Info("Wizard.DR.DL_KillDuplicates", "oDL.Save skipped");
            oFoundDL.Processed = true;
            bDeleteContactCopy = true;
          }
          else
          {
            // bDeleteContactCopy becomes false only after Save succeeds, so the backup copy stays
            // in Deleted Items as the copy of the list as it was before the members were removed.
            oDL.Save();
            oFoundDL.Processed = true;
            bDeleteContactCopy = false;
          }
          Wizard.fp.StatsDL_cItemsProcessed++;
          Wizard.fp.StatsDL_cMembersDeleted += oFoundDL.MemberDups.Count;
          return;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.DR.DL_KillDuplicates", e);
          return;
        }
        finally
        {
          // Covers cancellation during removal, exceptions and debug mode: in each, the list was
          // not saved, and the backup copy is deleted.
          if (bDeleteContactCopy && oDLCopy != null)
          {
            //удаление копии на любом пути выхода
            try
            {
              oDLCopy.Delete(Type.Missing);
            }
            catch (Exception e)
            {
              Globals.Log.Error("Wizard.DR.DL_KillDuplicates", e, "oDLCopy.Delete");
            }
          } //if (bDeleteContactCopy && oDLCopy != null)

          Globals.ReleaseCOM(oAddressMembers);
          Globals.ReleaseCOM(oAddressEntry);
          Globals.ReleaseCOM(oDLCopy);
        }
      } //private static void DL_KillDuplicates
      #endregion Private
    } // class DR


    #region JunkContacts
    /// <summary>
    /// Junk-contact search and cleanup in the folder held by fp.oFolder. Init, then Search, then
    /// Kill; SaveDirty saves edited entries outside Kill.
    /// </summary>
    public static class JC
    {
      const string dbgMODULENAME = "Wizard.JC";

      /// <summary>
      /// Clear all result variables (pre-search preparings) - method doesnt clear profile
      /// 
      /// work only from NormalWizards - for const profile create CProfile manually.
      /// </summary>
      public static bool Init()
      {
        // Clears the profile and property list so the session holds no profile, then resets the
        // results through DR.ResetStats.
        Wizard.fp.oProfile = null;
        Wizard.fp.colAllProps = null;//see fp_colAllProps_Init

        return DR.ResetStats();
      }


      /// <summary>
      /// Search for Junk Items
      /// </summary>
      public static bool Search(IWizardProgress frmProgress)
      {
        bool bRet = false;
        RDOItems oItems = null;
        RDOItems oItemsJC = null;
        RDOContactItem oItemJC = null;
        try
        {
          string sFolderEntryID = fp.oFolder.EntryID;
          string sFolderStoreID = fp.oFolder.StoreID;
          oItems = fp.oFolder.Items;
          oItemsJC = oItems.Restrict("[MessageClass] = 'IPM.Contact' Or ([MessageClass] >= 'IPM.Contact.' And [MessageClass] < 'IPM.Contact/')");
          Wizard.fp.Progress_SearchCur = 0;
          Wizard.fp.Progress_SearchMax = oItemsJC.Count;
          frmProgress.OnChange();
          frmProgress.DoEvents(0);
          for (int i = 1; i <= oItemsJC.Count; i++)
          {
            oItemJC = (RDOContactItem)oItemsJC[i];
            JunkContact oFoundJunk = JunkContact.Create(oItemJC, sFolderStoreID);
            if (oFoundJunk != null)
            {
              Wizard.fp.oFoundJunks.Items.Add(oFoundJunk);
              Wizard.fp.StatsJC_Found++;
            }
            Globals.ReleaseCOM(oItemJC);
            oItemJC = null;
            Wizard.fp.Progress_SearchCur ++;
            frmProgress.OnChange();
            frmProgress.DoEvents(0);
            if (Wizard.fp.Progress_bCancelling)
              return bRet;
          } //for (int i = 1; i <= oItemsJC.Count; i++)
          Globals.Log.Assert(Wizard.fp.StatsJC_Found == Wizard.fp.oFoundJunks.Items.Count, "Wizard.JC.Search", "1491");

          bRet = true;
        }
        catch ( Exception e )
        {
          Globals.Log.Error("Wizard.JC.Search", e);
        } //try { } catch (Exception e) { }
        finally
        {
          Globals.ReleaseCOM(oItemJC);
          Globals.ReleaseCOM(oItemsJC);
          Globals.ReleaseCOM(oItems);
        }

        return bRet;
      } //public static bool Search


      /// <summary>
      /// Kill Junk Items
      /// </summary>
      public static void Kill(IWizardProgress frmProgress)
      {
        // Handles the unprocessed junk entries: edited entries are saved, and entries marked for
        // deletion are deleted through Tools.DeleteItem (pretended in debug mode). Progress counts
        // one step per entry, and the finally block fills the bar and releases the cached Deleted
        // Items folder.
        RDOContactItem oItemJC = null;
        TDeleteItem oItemDelete = new TDeleteItem();
        try
        {
          List<JunkContact> lstProcess = Wizard.fp.oFoundJunks.RestrictUprocessed();
          Wizard.fp.Progress_ProcessCur = 0;
          Wizard.fp.Progress_ProcessMax = lstProcess.Count;
          frmProgress.OnChange();
          frmProgress.DoEvents(0);

          if (Wizard.fp.Progress_bCancelling)
            return;

          if (lstProcess.Count <= 0)
            return;

          // A restricted build changes nothing.
          if (Globals.Lib.GetRest() != (int)RESTLib.ERestCode.rcNone)
            return;

          string sFolderStoreID = fp.oFolder.StoreID;
          foreach (JunkContact oJC2Process in lstProcess)
          {
            if (!oJC2Process.Marked4Delete)
              oJC2Process.IsDirty();

            if (!oJC2Process.Marked4Delete && oJC2Process.IsDirty())
            {
              Kill_SaveDirty(oJC2Process, sFolderStoreID, oItemDelete);
            }
            else if (oJC2Process.Marked4Delete)
            {
              try
              {
                // The contact is opened in the folder's store, because every entry came from
                // fp.oFolder.
                oItemJC = (RDOContactItem)fp.RdoSession.GetMessageFromID(oJC2Process.EntryID, sFolderStoreID);

                if (!fp.Debug_bLeaveDuplicates)
                {
                  if (Tools.DeleteItem((RDOMail)oItemJC, sFolderStoreID, oItemDelete))
                  {
                    oJC2Process.Processed = true;
                    fp.StatsJC_Deleted++;
                  }
                }
                else
                {
                  oJC2Process.Processed = true;
                  fp.StatsJC_Deleted++;
                  Globals.Log.Info("Wizard.JC.Kill", "DebugMode: JunkContact.Delete skipped");
                }
              }
              catch (Exception e)
              {
                Globals.Log.Error("Wizard.JC.Kill", e, "error deleting contact(" + oJC2Process.EntryID + ")");
              }
            } //else if( oJC2Process.Marked4Delete )

            Wizard.fp.Progress_ProcessCur++;
            frmProgress.OnChange();
            frmProgress.DoEvents(0);

            if (Wizard.fp.Progress_bCancelling)
              return;

            Globals.ReleaseCOM(oItemJC);
            oItemJC = null;
          } //foreach (JunkContact oJC2Process in lstProcess)
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.JC.Kill", e);
        }
        finally
        {
          Wizard.fp.Progress_ProcessCur = Wizard.fp.Progress_ProcessMax;
          frmProgress.OnChange();
          Globals.ReleaseCOM(oItemJC);
          Globals.ReleaseCOM(oItemDelete.oDeletedItems);
        }
      } //public static void Kill(



      /// <summary>
      /// Writes a junk entry's edited fields back to its contact. The contact is backed up to
      /// Deleted Items first, and nothing is changed if the backup fails. On success the backup is
      /// kept; if saving throws, it is deleted. The entry must be dirty, unprocessed and not marked
      /// for deletion, as the guard asserts.
      /// </summary>
      private static bool Kill_SaveDirty(JunkContact oJunk, string sStoreID, TDeleteItem di)
      {
        bool bRet = false;
        RDOContactItem rdoJunkItem = null;
        RDOContactItem rdoJunkItemCopy = null;

        if ((oJunk.Marked4Delete) || !oJunk.IsDirty() || oJunk.Processed)
        {
          Globals.Log.Assert(false, "Wizard.JC.Kill_SaveDirty", "0");
          return false;
        }

        Globals.Log.Assert(oJunk.IsEditable(), "Wizard.JC.Kill_SaveDirty", "EditableJunk");

        try
        {
          rdoJunkItem = (RDOContactItem)fp.RdoSession.GetMessageFromID(oJunk.EntryID, sStoreID);
          rdoJunkItemCopy = (RDOContactItem)Tools.Backup2DI((RDOMail)rdoJunkItem, sStoreID, di);
          if (rdoJunkItemCopy == null)
          {
            Globals.Log.Error("Wizard.JC.Kill_SaveDirty", (int)EResult.eResultGeneral, "Cant backup contact, skipping changes...");
          }
          else
          {
            // Set to 0 before the edited fields are written.
            rdoJunkItem.InternetCodepage = 0;
            if (oJunk.IsFirstNameDirty())
              rdoJunkItem.FirstName = oJunk.FirstName;
            if (oJunk.IsLastNameDirty())
              rdoJunkItem.LastName = oJunk.LastName;
            if (oJunk.IsEmailDirty())
            {
              // The entry records which of the three e-mail slots it holds (1, 2 or 3); any other
              // index is logged and no address is written.
              int iEmailIndex = oJunk.EmailIndex;
              if (iEmailIndex == 1)
                rdoJunkItem.Email1Address = oJunk.Email;
              else if (iEmailIndex == 2)
                rdoJunkItem.Email2Address = oJunk.Email;
              else if (iEmailIndex == 3)
                rdoJunkItem.Email3Address = oJunk.Email;
              else
                Globals.Log.Assert(false, "Wizard.JC.Kill_SaveDirty", "1575");
            }
            if (oJunk.IsCompanyDirty())
              rdoJunkItem.CompanyName = oJunk.Company;
            if (oJunk.IsPhoneDirty())
            {
              // The phone field is chosen by the language ID of the property the entry came from;
              // an unknown ID is logged and no phone field is written.
              switch (oJunk.PhoneLID)
              {
                case "LID_PROPC_ASSISTANTTELEPHONENUMBER":
                  rdoJunkItem.AssistantTelephoneNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_BUSINESSFAXNUMBER":
                  rdoJunkItem.BusinessFaxNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_BUSINESSTELEPHONENUMBER":
                  rdoJunkItem.BusinessTelephoneNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_BUSINESS2TELEPHONENUMBER":
                  rdoJunkItem.Business2TelephoneNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_CALLBACKTELEPHONENUMBER":
                  rdoJunkItem.CallbackTelephoneNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_CARTELEPHONENUMBER":
                  rdoJunkItem.CarTelephoneNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_COMPANYMAINTELEPHONENUMBER":
                  rdoJunkItem.CompanyMainTelephoneNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_HOMEFAXNUMBER":
                  rdoJunkItem.HomeFaxNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_HOMETELEPHONENUMBER":
                  rdoJunkItem.HomeTelephoneNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_HOME2TELEPHONENUMBER":
                  rdoJunkItem.Home2TelephoneNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_ISDNNUMBER":
                  rdoJunkItem.ISDNNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_MOBILETELEPHONENUMBER":
                  rdoJunkItem.MobileTelephoneNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_OTHERFAXNUMBER":
                  rdoJunkItem.OtherFaxNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_OTHERTELEPHONENUMBER":
                  rdoJunkItem.OtherTelephoneNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_PAGERNUMBER":
                  rdoJunkItem.PagerNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_PRIMARYTELEPHONENUMBER":
                  rdoJunkItem.PrimaryTelephoneNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_RADIOTELEPHONENUMBER":
                  rdoJunkItem.RadioTelephoneNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_TELEXNUMBER":
                  rdoJunkItem.TelexNumber = oJunk.Phone;
                  break;
                case "LID_PROPC_TTYTDDTELEPHONENUMBER":
                  rdoJunkItem.TTYTDDTelephoneNumber = oJunk.Phone;
                  break;
                default:
                  Globals.Log.Assert(false, "Wizard.JC.Kill_SaveDirty", "1717");
                  break;
              } //switch (oJunk.PhoneLID)
            } //if (oJunk.IsPhoneDirty())
            // The debug option skips the save but still marks the entry processed and counts it as
            // edited.
            if (!fp.Debug_bLeaveDuplicates)
            {
              rdoJunkItem.Save();
            }
            else
            {
              Globals.Log.Info("Wizard.JC.Kill_SaveDirty", "DebugMode: JunkContact.Save skipped");
            }

            bRet = true;

            oJunk.Processed = true;
            fp.StatsJC_Edited++;
          }
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.JC.Kill_SaveDirty", e, "error saving contact(" + oJunk.EntryID + ")");
          if (rdoJunkItemCopy != null)
          {
            try
            {
              rdoJunkItemCopy.Delete(Type.Missing);
            }
            catch (Exception e2)
            {
              Globals.Log.Error("Wizard.JC.Kill_SaveDirty", e2, "oBackupedContact.Delete failed");
            }
          }
        } //try { } catch

        Globals.ReleaseCOM(rdoJunkItem);
        rdoJunkItem = null;
        Globals.ReleaseCOM(rdoJunkItemCopy);
        rdoJunkItemCopy = null;

        return bRet;
      } //private static bool Kill_SaveDirty

      /// <summary>
      /// Saves the dirty, unmarked, unprocessed entries of the given list without deleting
      /// anything; the progress callback is optional, and cancellation is checked only when one is
      /// given.
      /// </summary>
      public static void SaveDirty(IWizardProgress frmProgress, List<JunkContact> lstJunks)
      {
        TDeleteItem di = new TDeleteItem();
        string sFolderStoreID = null;
        try
        {
          sFolderStoreID = fp.oFolder.StoreID;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.JC.SaveDirty", e);
          return;
        }

        foreach (JunkContact oJC2Process in lstJunks)
        {
          if (!oJC2Process.Marked4Delete && oJC2Process.IsDirty() && !oJC2Process.Processed)
          {
            Kill_SaveDirty(oJC2Process, sFolderStoreID, di);
            if (frmProgress != null)
            {
              frmProgress.OnChange();
              frmProgress.DoEvents(0);

              if (Wizard.fp.Progress_bCancelling)
                return;
            }
          }//if (oJC2Process.IsDirty())
        } //foreach (JunkContact oJC2Process in lstJunks)

        Globals.ReleaseCOM(di.oDeletedItems);
      } //public static void SaveDirty
    } //class JC
    #endregion JunkContacts


    #region SimilarContacts
    /// <summary>
    /// Similar-contact search and merge. SearchFirst builds the sorted entry list and the first
    /// group; SearchNext moves the search key along the list and through the strict and suggested
    /// stages; Kill merges the group shown; SearchDone and KillDone release the search.
    /// </summary>
    public static class SC
    {
      const string dbgMODULENAME = "Wizard.SC";

      /// <summary>
      /// Clear all result variables (pre-search preparings) - method doesnt clear profile
      /// 
      /// work only from NormalWizards - for const profile create CProfile manually.
      /// </summary>
      public static bool Init()
      {
        // Clears the profile and property list, then resets the results through DR.ResetStats.
        Wizard.fp.oProfile = null;
        Wizard.fp.colAllProps = null;//see fp_colAllProps_Init

        return DR.ResetStats();
      } //public static bool Init()


      /// <summary>
      /// Search for Simliar Items, may Find Suggested and go to Log-Skip all & update control in FormMergeSimilars
      /// </summary>
      public static bool SearchFirst(IWizardProgress frmProgress)
      {
        bool bRet = false;
        int cAnySimilarsStats = 0;

        try
        {
          Globals.Log.TimingStart();
          cAnySimilarsStats++;
          bRet = SearchFirst_(frmProgress);
          if (bRet)
            ApplyGroup(true);
          Globals.Log.TimingEnd("Wizard.SC.SearchFirst", "SearchFirst");
          if (bRet && Wizard.fp.nMode == EWizardMode.SimilarContacts && Wizard.fp.sc.arSearchEntries != null)
          {
            bool bSkip = false;

            // The inner loop keeps searching while the current group has at most the key itself.
            // ApplyGroup empties groups seen before, so those count as empty too. When the entries
            // run out with nothing found, ToNextStage may offer the suggested stage and restart
            // from the first entry.
            do
            {
              while (bRet
                && Wizard.fp.sc.oFoundSimilars.Count <= 1
                && Wizard.fp.sc.iSearchByContact < Wizard.fp.sc.arSearchEntries.Length)
              {
                Globals.Log.TimingStart();
                cAnySimilarsStats++;
                bRet = SearchNext_(frmProgress, true);
                if (bRet)
                  ApplyGroup(true);
                Globals.Log.TimingEnd("Wizard.SC.SearchFirst", "SearchNext");
              }

              if (!bRet)
              {
                bSkip = true;
              }
              else if (Wizard.fp.sc.oFoundSimilars.Count > 0)
              {
                bSkip = true;
              }
              else if (!HasMoreStages())
              {
                bSkip = true;
              }
              else
              {
                bSkip = !ToNextStage(frmProgress);
              }
            } while (!bSkip);
          }
          if (bRet && Wizard.fp.sc.oFoundSimilars.Count > 0)
          {
            // The selected contact stays the original: OriginalIndex is set from SearchByIndex
            // before sorting. In the other mode the contact first in MergeFilled order becomes the
            // original.
            if (Wizard.fp.nMode == EWizardMode.SimilarContactsSel)
            {
              Wizard.fp.sc.oFoundSimilars.OriginalIndex = Wizard.fp.sc.oFoundSimilars.SearchByIndex;
              Wizard.fp.sc.oFoundSimilars.Sort(PreviewContactList.ESortOrder.MergeFilled);
            }
            else
            {
              Wizard.fp.sc.oFoundSimilars.Sort(PreviewContactList.ESortOrder.MergeFilled);
              Wizard.fp.sc.oFoundSimilars.OriginalIndex = 0; //sic!!!
            }
          }
        } //try { } catch {}
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.SC.SearchFirst", e);
          bRet = false;
        }

        // The search key is released on every exit; SearchNext_ opens the next key from its stored
        // EntryID.
        if (Wizard.fp.sc.oSearchByContact != null)
        {
          Globals.ReleaseCOM(Wizard.fp.sc.oSearchByContact);
          Wizard.fp.sc.oSearchByContact = null;
        }
        Stats_Recalc();
        bool bHasMoreStages = false;
        // The compare-library search is kept while more keys or stages remain, so SearchNext can
        // reuse its cache.
        if (!bRet || (SearchAtEnd(ref bHasMoreStages) && !bHasMoreStages))
          SearchDone();


        return bRet;
      } //public static bool SearchFirst

      /// <summary>
      /// Opens the folder's contacts sorted by FullName then CompanyName, records their EntryIDs
      /// and indexes, and checks them against the search key. Entries from the preload index onward
      /// are only added to the compare cache for later fast checks. Returns true on an empty
      /// folder, on a single contact and on completion; false on failure or cancellation.
      /// </summary>
      private static bool SearchFirst_(IWizardProgress frmProgress)
      {
        bool bRet = false;
        RDOItems rdoItems = null;
        RDOItems rdoItemsJC = null;
        RDOContactItem rdoItemJC = null;

        int iEntriesCount = 0;
        string sItemEntryID;

        ESimilarType eType;
        PreviewContact oItem = null;
        string sSearchByEntryID = null;
        string sReasonLog = null;
        string sReasonFields = null;
        
        int iFilledProps = 0;
        try
        {
          Globals.CompareLib.SimilarSearch_Delete();


          string sFolderEntryID = fp.oFolder.EntryID;
          string sFolderStoreID = fp.oFolder.StoreID;
          ESimilarSearchFlags eFlags;

          // Stage 0 starts the search, and the group collections are reset so ApplyGroup starts
          // with no known groups.
          Wizard.fp.sc.iModeStage = 0;
          Wizard.fp.sc.bAnySimilarsFound = false;
          Wizard.fp.sc.oFoundSimilars = new PreviewContactList();

          Wizard.fp.colFoundGroups = new CFoundGroupsCollection();
          Wizard.fp.tmpFoundGroups = CFoundGroups.CreateTmpObject();
          
          Wizard.fp.sc.iSearchByContact = -1;
          Wizard.fp.sc.iSearchByContact_FirstNonEmpty = -1;
          Wizard.fp.sc.iSearchByContact_bNextStage = false;
          Wizard.fp.sc.arSearchEntries = null;
          Wizard.fp.sc.arSearchEntriesStats = null;
          Wizard.fp.sc.mapSearchEntries = null;

          rdoItems = Wizard.fp.oFolder.Items;
          rdoItemsJC = rdoItems.Restrict("[MessageClass] = 'IPM.Contact' Or ([MessageClass] >= 'IPM.Contact.' And [MessageClass] < 'IPM.Contact/')");
          rdoItemsJC.Sort("FullName,CompanyName", false);


          //build-up entries search-cache
          iEntriesCount = rdoItemsJC.Count;
          // An empty folder leaves arSearchEntries null, which SearchFirst and SearchAtEnd treat
          // as a finished search.
          if (iEntriesCount <= 0)
          {
            bRet = true;
            return bRet;
          }

          Wizard.fp.sc.arSearchEntries = new string[iEntriesCount];
          Wizard.fp.sc.mapSearchEntries = new Dictionary<string, int>(iEntriesCount);
          Wizard.fp.sc.arSearchEntriesStats = new Wizard.TFP.EStatSC[iEntriesCount];

          for (int i = 0; i < iEntriesCount; i++)
            Wizard.fp.sc.arSearchEntriesStats[i] = Wizard.TFP.EStatSC.None;

          // In this mode the first sorted contact is the first search key, and the loop stops at
          // the first contact with a non-blank name or company. For example, if entries 0 and 1
          // are blank and entry 2 is not, FirstNonEmpty becomes 2 and bWasEmptyContacts becomes
          // true.
          if (Wizard.fp.nMode == EWizardMode.SimilarContacts)
          {
            if (Wizard.fp.sc.oSearchByContact != null)
            {
              Globals.ReleaseCOM(Wizard.fp.sc.oSearchByContact);
            }
            Wizard.fp.sc.oSearchByContact = null;
            Wizard.fp.sc.iSearchByContact = iEntriesCount;
            Wizard.fp.sc.iSearchByContact_FirstNonEmpty = iEntriesCount;

            for (int i = 0; i < iEntriesCount && Wizard.fp.sc.iSearchByContact_FirstNonEmpty == iEntriesCount; i++)
            {
              rdoItemJC = (RDOContactItem)rdoItemsJC[i + 1];

              string sName = (rdoItemJC.FullName ?? String.Empty).Trim();
              if (sName.Length == 0)
                sName += (rdoItemJC.CompanyName ?? String.Empty).Trim();

              if (sName.Length == 0)
                Wizard.fp.sc.bWasEmptyContacts = true;
              else
                Wizard.fp.sc.iSearchByContact_FirstNonEmpty = i;


              if (i == 0)//wizard first linear search mode
              {
                Wizard.fp.sc.iSearchByContact = 0;
                // The first contact is kept open as the key; the others scanned here are released
                // at once.
                Wizard.fp.sc.oSearchByContact = rdoItemJC;
              }
              else
              {
                Globals.ReleaseCOM(rdoItemJC);
                rdoItemJC = null;
              }
            } //for (int i = 0; i < iEntriesCount; i++)

            if (Wizard.fp.sc.oSearchByContact == null)
            {
              bRet = true;
              return bRet;
            }
          } //if (Wizard.fp.nMode == EWizardMode.SimilarContacts)

          // A single contact has nothing to compare with.
          if (iEntriesCount == 1)
          {
            bRet = true;
            return bRet;
          }

          // The filled-property counting flag depends on the mode; any other mode is asserted, and
          // the compare-only count is used.
          switch (Wizard.fp.nMode)
          {
            case EWizardMode.SimilarContacts:
              eFlags = ESimilarSearchFlags.ssfCountAllFilledPropsIfStrict;
              break;
            case EWizardMode.SimilarContactsSel:
              eFlags = ESimilarSearchFlags.ssfCountAllFilledPropsIfSimilar;
              break;
            default:
              eFlags = ESimilarSearchFlags.ssfCountCmpFilledProps;
              Globals.Log.Assert(false, "Wizard.SC.SearchFirst_", "2003");
              break;
          } //switch


          if (!Globals.CompareLib.SimilarSearch_Create(Wizard.fp.RdoSession, sFolderStoreID, eFlags))
          {
            Globals.Log.Error("Wizard.SC.SearchFirst_", (int)EResult.eResultGeneral, "SimilarSearch_Create");
            return bRet;
          }

          sSearchByEntryID = Wizard.fp.sc.oSearchByContact.EntryID;

          // The key is registered with the compare library and added as the first, selected list
          // entry with its filled-property count.
          if (!Globals.CompareLib.SimilarSearch_SetSearchByItem(Wizard.fp.sc.oSearchByContact, out iFilledProps))
          {
            Globals.Log.Error("Wizard.SC.SearchFirst_", "SimilarSearch_AddSearchByItem");
            return bRet;
          }

          oItem = new PreviewContact("", "", false);
          if (!oItem.LoadProps(Wizard.fp.sc.oSearchByContact, sFolderStoreID))
          {
            Globals.Log.Info("Wizard.SC.SearchFirst_", "PreviewContact.LoadProps failed, aborting...");
            return bRet;
          }
          oItem.SimilarType = ESimilarType.Strict;
          oItem.Selected = true;
          oItem.FilledProps = iFilledProps;
          Wizard.fp.sc.oFoundSimilars.AddSearchByItem(oItem);


          //start search loop
          Wizard.fp.Progress_SearchCur = 0;
          // SelContactsSel compares one key with every contact. SimilarContacts may use each
          // contact as a key, so the maximum is the square of the count; for example, 50 contacts
          // give 2500.
          if (Wizard.fp.nMode != EWizardMode.SimilarContacts)
            Wizard.fp.Progress_SearchMax = iEntriesCount;
          else
            Wizard.fp.Progress_SearchMax = (double)iEntriesCount * iEntriesCount;

          frmProgress.OnChange();
          frmProgress.DoEvents(0);

          if (Wizard.fp.Progress_bCancelling)
            return bRet;

          int iCachedPreload = iEntriesCount;
          // When the key lies before the first non-blank contact, only the entries before that
          // contact are checked now and the rest are only cached. For example, with FirstNonEmpty
          // 2, entries 0 and 1 are checked and 2 onward are cached. The selected-contact mode
          // keeps the preload at the entry count and checks everything.
          if (Wizard.fp.sc.iSearchByContact < Wizard.fp.sc.iSearchByContact_FirstNonEmpty)
          {
            iCachedPreload = Wizard.fp.sc.iSearchByContact_FirstNonEmpty;
          }

          for (int i = 0; i < iEntriesCount; i++)
          {
            rdoItemJC = (RDOContactItem)rdoItemsJC[i + 1];

            sItemEntryID = rdoItemJC.EntryID;
            Wizard.fp.sc.arSearchEntries[i] = sItemEntryID;
            // Dictionary.Add throws on a repeated EntryID; that ends the search through the catch
            // block with false.
            Wizard.fp.sc.mapSearchEntries.Add(sItemEntryID, i);

            // The key's own position is reported to the compare library instead of being compared
            // with itself.
            if (sItemEntryID == sSearchByEntryID)
            {
              Globals.CompareLib.SimilarSearch_LogSearchByPos();
            }
            else if (i >= iCachedPreload)
            {
              if (!Globals.CompareLib.SimilarSearch_AddToCache(rdoItemJC))
              {
                Globals.Log.Info("Wizard.SC.SearchFirst_", "SimilarSearch_AddToCache failed");
              }
            } //preload
            else if (!Globals.CompareLib.SimilarSearch_CheckItem(rdoItemJC,
              out eType, out iFilledProps, out sReasonLog, out sReasonFields))
            {
              Globals.Log.Info("Wizard.SC.SearchFirst_", "SimilarSearch_CheckItem failed, skipping contact");
            }
            else
            {
              // Set by any similar result, including Similar results ignored in the strict stage;
              // ToNextStage uses it to decide whether the suggested stage is worth offering.
              if (eType != ESimilarType.NotSimilar && !Wizard.fp.sc.bAnySimilarsFound)
                Wizard.fp.sc.bAnySimilarsFound = true;

              // Strict matches are always added and selected; Similar matches are added
              // unselected, and only outside the strict stage.
              if (eType == ESimilarType.Strict || (eType == ESimilarType.Similar && !Wizard.fp.sc.IsStrictModeStage))
              {
                oItem = new PreviewContact("", "", false);
                if (!oItem.LoadProps(rdoItemJC, sFolderStoreID))
                {
                  Globals.Log.Info("Wizard.SC.SearchFirst_", "PreviewContact.LoadProps failed, skipping contact");
                }
                else
                {
                  oItem.SimilarType = eType;
                  oItem.Selected = eType == ESimilarType.Strict;
                  oItem.FilledProps = iFilledProps;
                  oItem.SimilarReasonLog = sReasonLog;
                  oItem.SimilarReasonFields = sReasonFields;
                  Wizard.fp.sc.oFoundSimilars.AddItem(oItem);
                  Wizard.fp.StatsSC_cFound++;
                  // Marks the contact as a member of the group currently shown;
                  // Stats_ApplyPrevSearch later keeps or drops the mark.
                  Wizard.fp.sc.arSearchEntriesStats[i] |= Wizard.TFP.EStatSC.FoundInLastSearch;
                }
              }
            } //else - if (!Globals.CompareLib.SimilarSearch_CheckItem()) else

            Globals.ReleaseCOM(rdoItemJC);
            rdoItemJC = null;

            Wizard.fp.Progress_SearchCur++;
            frmProgress.OnChange();
            frmProgress.DoEvents(i != iEntriesCount - 1 ? DO_EVENTS_INTERVAL : 0);

            if (Wizard.fp.Progress_bCancelling)
              return bRet;
          } //for (int i = 0; i < iEntriesCount; i++)

          bRet = true;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.SC.SearchFirst_", e);
        } //try { } catch
        finally
        {
          Globals.ReleaseCOM(rdoItemJC);
          Globals.ReleaseCOM(rdoItemsJC);
          Globals.ReleaseCOM(rdoItems);
        }

        return bRet;
      } //private static bool SearchFirst_( IWizardProgress frmProgress )

      /// <summary>
      /// Reports whether no further search key is left: always true in the selected-contact mode,
      /// before the search starts and after an empty folder. Otherwise true when the key is at the
      /// last index. For example, with 10 entries, index 9 is at the end. bHasMoreStages is set
      /// only in that last case.
      /// </summary>
      private static bool SearchAtEnd(ref bool bHasMoreStages)
      {
        bHasMoreStages = false;

        if (Wizard.fp.nMode == EWizardMode.SimilarContactsSel)
          return true;

        if (Wizard.fp.sc.arSearchEntries == null)
          return true;

        if (Wizard.fp.sc.iSearchByContact == -1)
          return true;

        if (Wizard.fp.sc.iModeStage == -1)
          return true;

        if (Wizard.fp.sc.iSearchByContact >= Wizard.fp.sc.arSearchEntries.Length - 1)
        {
          bHasMoreStages = HasMoreStages();
          return true;
        }

        return false;
      } //private static bool SearchAtEnd( ref bool bHasMoreStages )

      private static bool HasMoreStages()
      {
        // For example, stage 0 of a two-stage search has another stage; stage 1 does not.
        return (Wizard.fp.sc.iModeStage >= 0 && Wizard.fp.sc.iModeStage + 1 < Wizard.fp.sc.cModeStages);
      } //private static bool HasMoreStages()

      /// <summary>
      /// Moves to the suggested stage when it exists, similar contacts were seen, and the user
      /// agrees. Progress is paused while the question is shown, positioned over the wizard window
      /// when it can be found. If the user declines, the key and stage jump to the end so the
      /// search finishes.
      /// </summary>
      private static bool ToNextStage(IWizardProgress frmProgress)
      {
        bool bGotoNextStage = false;
        if (Wizard.fp.sc.iModeStage < 0)
        {
          Globals.Log.Assert(false, dbgMODULENAME, "432");
          return false;
        }

        if (Wizard.fp.sc.iModeStage >= Wizard.fp.sc.cModeStages - 1)
          return false;


        // If nothing similar was seen, the suggested stage could not add anything, so the question
        // is not asked.
        if (!Wizard.fp.sc.bAnySimilarsFound)
        {//current stage == Strict
          bGotoNextStage = false;
        }
        else
        {
          Rectangle? rectFormWizard = null;
          if (frmProgress != null)
          {
            frmProgress.Pause();

            try
            {
              Form wizardForm = frmProgress.GetWizard();
              if (wizardForm != null)
                rectFormWizard = new Rectangle(wizardForm.Location, wizardForm.Size);
            }
            catch { }
          }

          bGotoNextStage = FormMsgbox.ShowSuggestedStageQuestion(rectFormWizard, false) == DialogResult.Yes;

          if (frmProgress != null)
            frmProgress.Resume();
        }

        if (!bGotoNextStage)
        {
          Wizard.fp.sc.iSearchByContact = Wizard.fp.sc.arSearchEntries.Length - 1;
          Wizard.fp.sc.iModeStage = Wizard.fp.sc.cModeStages - 1;
        }
        else
        {
          Wizard.fp.sc.iModeStage++;
          // The new stage restarts from the first entry; bNextStage makes SearchNext_ reuse index
          // 0 instead of moving past it.
          Wizard.fp.sc.iSearchByContact = 0;
          Wizard.fp.sc.iSearchByContact_bNextStage = true;

          // Adds another full pass, the square of the entry count, to the progress maximum; for
          // example, 20 entries add 400.
          Wizard.fp.Progress_SearchMax +=
          Wizard.fp.sc.arSearchEntries == null ? 0 : Wizard.fp.sc.arSearchEntries.Length * Wizard.fp.sc.arSearchEntries.Length;
        }

        return bGotoNextStage;
      } //private static bool ToNextStage()


      /// <summary>
      /// Search Similars, may Find Suggested and go to Next Stage-Log-Skip old cached one & update control in FormMergeSimilars
      /// </summary>
      public static bool SearchNext(IWizardProgress frmProgress, bool bSkipSameGroups)
      {
        bool bRet = false;
        bool bHasMoreStages = false;
        if (SearchAtEnd(ref bHasMoreStages))//first time or last one - search is totaly done!!!
        {
          if (!bHasMoreStages)
          {
            SearchDone();
            return true;
          }

          if (!ToNextStage(frmProgress))
          {
            SearchDone();
            return true;
          }
        } //if (SearchAtEnd())

        // The group shown before this call is accepted: its FoundInLastSearch marks become Found.
        Stats_ApplyPrevSearch(true);
        try
        {
          bool bSkip = false;

          do
          {
            bool bFast = true;
            do
            {
              Globals.Log.TimingStart();
              bRet = SearchNext_(frmProgress, bFast);
              if (bRet)
                ApplyGroup(bSkipSameGroups);
              Globals.Log.TimingEnd("Wizard.SC.SearchNext", "SearchNext" + (bFast ? "" : "(SlowMode)"));
              bFast = true;
            } while (bRet
              && (Wizard.fp.sc.oFoundSimilars.Count <= 1
                  && Wizard.fp.sc.iSearchByContact < Wizard.fp.sc.arSearchEntries.Length)
                );

            if (!bRet)
            {
              bSkip = true;
            }
            else if (Wizard.fp.sc.oFoundSimilars.Count > 0)
            {
              bSkip = true;
            }
            else if (!HasMoreStages())
            {
              bSkip = true;
            }
            else
            {
              bSkip = !ToNextStage(frmProgress);
            }
          } while (!bSkip);
          
          if (bRet && Wizard.fp.sc.oFoundSimilars.Count > 0)
          {
            Wizard.fp.sc.oFoundSimilars.Sort(PreviewContactList.ESortOrder.MergeFilled);
            Wizard.fp.sc.oFoundSimilars.OriginalIndex = 0;//sic всегда первый, а не тот, что найден по поиску
          }
        } //try { } catch {}
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.SC.SearchNext", e);
          bRet = false;
        }

        if (Wizard.fp.sc.oSearchByContact != null)
        {
          Globals.ReleaseCOM(Wizard.fp.sc.oSearchByContact);
          Wizard.fp.sc.oSearchByContact = null;
        }
        Stats_Recalc();
        if (!bRet || (SearchAtEnd(ref bHasMoreStages) && !bHasMoreStages))
          SearchDone();

        return bRet;
      } //public static bool SearchNext

      /// <summary>
      /// Finds the next usable search key after the current index and compares it with the entry
      /// list. In fast mode the compare-library cache is checked by EntryID, and a contact is
      /// opened only when it joins the group. In slow mode every contact is opened and checked to
      /// still be in the folder. Returns true, possibly with an empty list, when the end is
      /// reached.
      /// </summary>
      private static bool SearchNext_(IWizardProgress frmProgress, bool bFastMode)
      {
        bool bRet = false;
        
        RDOContactItem rdoOriginal=null;

        int iEntriesCount = 0;
        int iEntriesLeft = 0;
        string sItemEntryID;

        ESimilarType eType;
        PreviewContact oItem = null;

        int iFilledProps = 0;
        int iSearchByFilledProps = 0;
        string sReasonLog = null;
        string sReasonFields = null;
        
        if (Wizard.fp.nMode != EWizardMode.SimilarContacts)
        {
          Globals.Log.Assert(false, "Wizard.SC.SearchNext_", "2043"); //norm profile mode
          return false;
        }

        try
        {
          Wizard.fp.sc.oFoundSimilars.Clear();

          iEntriesCount = Wizard.fp.sc.arSearchEntries.Length;

          // Normally the key moves forward one entry; right after a stage change it stays at 0 so
          // the first entry is searched in the new stage.
          Wizard.fp.sc.iSearchByContact++;
          if (Wizard.fp.sc.iSearchByContact_bNextStage)
          {
            Wizard.fp.sc.iSearchByContact--; //exception is first record in second(or further) stage - it is already processed in strict stage
            Wizard.fp.sc.iSearchByContact_bNextStage = false;
          }

          string sFolderEntryID = fp.oFolder.EntryID;
          string sFolderStoreID = fp.oFolder.StoreID;

          if (Wizard.fp.sc.iSearchByContact >= iEntriesCount)
          {
            bRet = true;
            return bRet;
          }

          if (Wizard.fp.sc.oSearchByContact != null)
          {
            Globals.ReleaseCOM(Wizard.fp.sc.oSearchByContact);
            Wizard.fp.sc.oSearchByContact = null;
          }

          string EntryID;

          do
          {
            EntryID = Wizard.fp.sc.arSearchEntries[Wizard.fp.sc.iSearchByContact];
            if (EntryID.Length > 0)
            {
              try
              {
                Wizard.fp.sc.oSearchByContact = (RDOContactItem)Wizard.fp.RdoSession.GetMessageFromID(EntryID, sFolderStoreID);
                if (!bFastMode && !Wizard.Tools.IsItemInFolder(Wizard.fp.sc.oSearchByContact, sFolderEntryID))
                {
                  Globals.Log.Info3("Wizard.SC.SearchNext_", "Contact in other folder, skipping...");
                  Globals.ReleaseCOM(Wizard.fp.sc.oSearchByContact);
                  Wizard.fp.sc.oSearchByContact = null;
                }
              }
              catch (Exception e)
              {
                Globals.Log.Info3("Wizard.SC.SearchNext_", "Cant open contact, skipping...\nError=" + e.ToString());
              } //try { } catch {}
              if (Wizard.fp.sc.oSearchByContact != null)
              {
                if (!Globals.CompareLib.SimilarSearch_SetSearchByItem(Wizard.fp.sc.oSearchByContact, out iSearchByFilledProps))
                {
                  Globals.Log.Error("Wizard.SC.SearchNext_", "SimilarSearch_AddSearchByItem failed, skipping item");
                  Globals.ReleaseCOM(Wizard.fp.sc.oSearchByContact);
                  Wizard.fp.sc.oSearchByContact = null;
                }
              }
            } //if (EntryID != "")
            // Keys that are blank, cannot be opened, have left the folder or are rejected by the
            // compare library are removed from the list. Progress advances by a full row for each,
            // and the loop tries the next index.
            if (Wizard.fp.sc.oSearchByContact == null)
            {//this entry couldnt even be preloaded
              RemoveFromSearch(Wizard.fp.sc.iSearchByContact);
              Wizard.fp.Progress_SearchCur += Wizard.fp.sc.arSearchEntries.Length;
              frmProgress.OnChange();
              frmProgress.DoEvents(0);

              if (Wizard.fp.Progress_bCancelling)
                return bRet;

              Wizard.fp.sc.iSearchByContact++;
              if (Wizard.fp.sc.iSearchByContact >= iEntriesCount)
              {
                bRet = true;
                return bRet;
              }
            }
          } while (Wizard.fp.sc.oSearchByContact == null);


          //search loop
          {
            // For example, with FirstNonEmpty 3, key index 1 is compared with entries 0 to 2 only,
            // while key index 5 is compared with every entry.
            iEntriesLeft = Wizard.fp.sc.iSearchByContact >= Wizard.fp.sc.iSearchByContact_FirstNonEmpty ? iEntriesCount : Wizard.fp.sc.iSearchByContact_FirstNonEmpty;
            for (int i = 0; i < iEntriesLeft; i++)
            {
              sItemEntryID = Wizard.fp.sc.arSearchEntries[i];

              if (sItemEntryID != null && sItemEntryID.Length != 0)
              {
                if (sItemEntryID == EntryID)
                {
                  Globals.CompareLib.SimilarSearch_LogSearchByPos();
                }
                else
                {
                  bool bSkipEntry = false;

                  if (!bFastMode)
                  {
                    try
                    {
                      rdoOriginal = (RDOContactItem)Wizard.fp.RdoSession.GetMessageFromID(sItemEntryID, sFolderStoreID);
                    }
                    catch (Exception e)
                    {
                      Globals.Log.Info3("Wizard.SC.SearchNext_", "Cant open contact, skipping...\nError=" + e.ToString());
                    } //try { } catch

                    // In slow mode, contacts that cannot be opened or have moved out of the folder
                    // are removed from the entry list.
                    if (rdoOriginal == null)
                    {
                      RemoveFromSearch(i);
                      bSkipEntry = true;
                    }
                    else if (!Wizard.Tools.IsItemInFolder(rdoOriginal, sFolderEntryID))
                    {
                      Globals.Log.Info3("Wizard.SC.SearchNext_", "Contact in other folder, skipping...");
                      RemoveFromSearch(i);
                      bSkipEntry = true;
                    }
                  }

                  if (!bSkipEntry)
                  {
                    bool bCheckOk = false;
                    if (!bFastMode)
                      bCheckOk = Globals.CompareLib.SimilarSearch_CheckItem(rdoOriginal, out eType, out iFilledProps, out sReasonLog, out sReasonFields);
                    else
                      bCheckOk = Globals.CompareLib.SimilarSearch_CheckItemFast(sItemEntryID, out eType, out iFilledProps, out sReasonLog, out sReasonFields);

                    if (!bCheckOk)
                    {
                      Globals.Log.Info("Wizard.SC.SearchNext_", "SimilarSearch_CheckItem" + (bFastMode?"Fast":"") + " failed, skipping contact");
                    }
                    else
                    {
                      if (eType != ESimilarType.NotSimilar && !Wizard.fp.sc.bAnySimilarsFound)
                        Wizard.fp.sc.bAnySimilarsFound = true;

                      if (eType == ESimilarType.Strict || (eType == ESimilarType.Similar && !Wizard.fp.sc.IsStrictModeStage))
                      {
                        if (bFastMode)
                        {
                          try
                          {
                            rdoOriginal = (RDOContactItem)Wizard.fp.RdoSession.GetMessageFromID(sItemEntryID, sFolderStoreID);
                          }
                          catch (Exception e)
                          {
                            Globals.Log.Info3("Wizard.SC.SearchNext_", "Cant open contact, skipping...\nError=" + e.ToString());
                          } //try { } catch

                          if (rdoOriginal == null)
                          {
                            RemoveFromSearch(i);
                            bSkipEntry = true;
                          }
                        }

                        if (!bSkipEntry)
                        {
                          //Push SearchByItemStats
                          if (Wizard.fp.sc.oFoundSimilars.Count == 0)
                          {
                            oItem = new PreviewContact("", "", false);
                            if (!oItem.LoadProps(Wizard.fp.sc.oSearchByContact, sFolderStoreID))
                            {
                              throw new Exception("oSearchByContact.LoadProps failed");
                            }
                            oItem.SimilarType = ESimilarType.Strict;
                            oItem.Selected = true;
                            oItem.FilledProps = iSearchByFilledProps;
                            Wizard.fp.sc.oFoundSimilars.AddSearchByItem(oItem);
                          } //Push SearchByItemStats


                          //Push RecordStats
                          oItem = new PreviewContact("", "", false);
                          if (!oItem.LoadProps(rdoOriginal, sFolderStoreID))
                          {
                            Globals.Log.Info("Wizard.SC.SearchNext_", "PreviewContact.LoadProps failed, skipping contact");
                          }
                          else
                          {
                            oItem.SimilarType = eType;
                            oItem.Selected = eType == ESimilarType.Strict;
                            oItem.FilledProps = iFilledProps;
                            oItem.SimilarReasonLog = sReasonLog;
                            oItem.SimilarReasonFields = sReasonFields;
                            Wizard.fp.sc.oFoundSimilars.AddItem(oItem);
                            Wizard.fp.StatsSC_cFound++;
                            Wizard.fp.sc.arSearchEntriesStats[i] |= Wizard.TFP.EStatSC.FoundInLastSearch;
                          } //Push RecordStats
                        }
                      }
                    } //if (!bCheckOk) else
                  } //if (!bSkipEntry)
                } //else - if (sItemEntryID == EntryID)
              } //if (sItemEntryID != null && sItemEntryID.Length != 0)

              if (rdoOriginal != null)
              {
                Globals.ReleaseCOM(rdoOriginal);
                rdoOriginal = null;
              }

              Wizard.fp.Progress_SearchCur ++;
              // At the last compared entry, progress jumps by the number of entries not compared,
              // so each key adds exactly the entry count; for example, 10 entries with 3 compared
              // add 3 + 7.
              if (i == iEntriesLeft - 1 && iEntriesCount - iEntriesLeft != 0)
                Wizard.fp.Progress_SearchCur += iEntriesCount - iEntriesLeft;
              frmProgress.OnChange();
              frmProgress.DoEvents(i != iEntriesLeft - 1 ? DO_EVENTS_INTERVAL : 0);

              if (Wizard.fp.Progress_bCancelling)
                return bRet;
            } //for (int i = 0; i < iEntriesLeft; i++)
          } //search loop

          bRet = true;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.SC.SearchNext_", e);
        } //try { } catch
        finally
        {
          Globals.ReleaseCOM(rdoOriginal);
        }

        return bRet;
      } //private static bool SearchNext_


      /// <summary>
      /// Kill all similar contacts except those with original - while operation may be aborted
      /// </summary>
      public static void Kill(IWizardProgress frmProgress)
      {
        bool bOneFolder = true;

        PreviewContactList lstProcess;
        string sSearchByEntryID;
        string sSearchByStoreID = null;
        string sEntryID;
        string sStoreID;

        RDOMail rdoOriginal = null;
        RDOMail rdoContact = null;
        TDeleteItem di = new TDeleteItem();

        RDOFolder rdoBackupFolder = null;
        RDOMail rdoBackupedOriginal = null;
        bool bAnyDupeDeleted = false;
        bool bOriginalInBackupFolder = false;
        int cDupesDeleted = 0;

        EMergeItemsExResult eMergeResult;
        TSimilarContactsMergeOptions mergeOptions = new TSimilarContactsMergeOptions();
        // ManualMerge's mode uses the Custom options (merge conflicts, Deleted Items backup);
        // other modes merge conflicts with the Duplicate Issues backup. Both delete merged
        // duplicates.
        Tools.TMergeExOptions mergeExOptions =
          Wizard.fp.nMode == EWizardMode.SimilarContactsSelCustom
          ? Tools.TMergeExOptions.Custom
          : Tools.TMergeExOptions.DR(true);

        try
        {
          if (Globals.Lib.GetRest() != (int)RESTLib.ERestCode.rcNone)
            return;

          lstProcess = Wizard.fp.sc.oFoundSimilars.GetMergeOrderList();
          if (lstProcess.Count < 2)
          {
            Globals.Log.Assert(false, "Wizard.SC.Kill", "2407");
            return;
          }
          if (lstProcess.OriginalIndex != 0)
          {
            Globals.Log.Assert(false, "Wizard.SC.Kill", "2412");
            return;
          }

          // When the user made a contact other than the search key the original, the found marks
          // are swapped so the key now counts as a found duplicate and the new original does not.
          if (Wizard.fp.nMode != EWizardMode.SimilarContactsSelCustom)
          {
            if (lstProcess.SearchByIndex < 0)
              Globals.Log.Assert(false, "Wizard.SC.Kill", "2415");
            else if (lstProcess.SearchByIndex != lstProcess.OriginalIndex)
              Stats_OriginalChanged(lstProcess[lstProcess.SearchByIndex].EntryID, lstProcess[lstProcess.OriginalIndex].EntryID);
          }

          Wizard.fp.Progress_ProcessCur = 0;
          // One step per contact merged into the original.
          Wizard.fp.Progress_ProcessMax = lstProcess.Count - 1;

          frmProgress.OnChange();
          frmProgress.DoEvents(0);

          if (Wizard.fp.Progress_bCancelling)
            return;

          if (Wizard.fp.sc.oSearchByContact != null)
          {
            Globals.ReleaseCOM(Wizard.fp.sc.oSearchByContact);
            Wizard.fp.sc.oSearchByContact = null;
          }

          sSearchByEntryID = lstProcess[0].EntryID;
          sSearchByStoreID = lstProcess[0].StoreID;
          //Load default Objects
          try
          {
            rdoOriginal = Wizard.fp.RdoSession.GetMessageFromID(sSearchByEntryID, sSearchByStoreID);
          }
          catch (Exception e)
          {
            Globals.Log.Error("Wizard.SC.Kill", e, "Cant open Original(" + lstProcess[0].EntryID + "), skipping merge...");
            return;
          }

          //Merge
          for (int i = 1; i < lstProcess.Count; i++)
          {
            EMergeItemsExDuplicateResult eDuplicateResult;
            string sConfilctingPropKeys = null;
            sEntryID = lstProcess[i].EntryID;
            sStoreID = lstProcess[i].StoreID;

            try
            {
              rdoContact = Wizard.fp.RdoSession.GetMessageFromID(sEntryID, sStoreID);
            }
            catch (Exception e)
            {
              Globals.Log.Error("Wizard.SC.Kill", e, "Cant open Duplicate(" + lstProcess[i].EntryID + "), skipping item...");
              continue;
            }

            // Passing mergeOptions makes MergeEx use the similar-contacts merge instead of the
            // profile merge.
            eMergeResult = Wizard.Tools.MergeEx(
              rdoItemType.olContactItem,
              mergeExOptions,
              ref rdoOriginal,
              ref rdoContact,
              sSearchByEntryID,
              sSearchByStoreID,
              sEntryID,
              sStoreID,
              bOneFolder,
              di,
              ref rdoBackupFolder,
              ref rdoBackupedOriginal,
              ref bOriginalInBackupFolder,
              out eDuplicateResult,
              out sConfilctingPropKeys,
              mergeOptions);


            switch (eMergeResult)
            {
            // Any error stops the whole merge; contacts already merged stay merged.
            case EMergeItemsExResult.CriticalBackupError:
            case EMergeItemsExResult.CriticalError:
            case EMergeItemsExResult.Error:
              return;
            case EMergeItemsExResult.Conflict:
              Globals.Log.Assert(false, "Wizard.SC.Kill", "2700");
              Stats_Set(sEntryID, Wizard.TFP.EStatSC.Conflict);
              break;
            case EMergeItemsExResult.OriginalUnchanged:
            case EMergeItemsExResult.OriginalChanged:
              // Contacts from ManualMerge are not in the entry list, so only the counters used for
              // the backup decision are updated.
              if (Wizard.fp.nMode == EWizardMode.SimilarContactsSelCustom)
              {
                if (eMergeResult == EMergeItemsExResult.OriginalChanged)
                  bAnyDupeDeleted = true;
                if (eDuplicateResult == EMergeItemsExDuplicateResult.Deleted)
                  cDupesDeleted++;
              }
              else
              {
                if (eMergeResult == EMergeItemsExResult.OriginalChanged)
                {
                  // The original's contents changed, so on the first change its cached copy in the
                  // compare library is dropped.
                  bool bNotInSetYet = !bAnyDupeDeleted;
                  bAnyDupeDeleted = true;
                  Stats_Set(sEntryID, Wizard.TFP.EStatSC.Merged);
                  if (bNotInSetYet)
                  {
                    if (!Globals.CompareLib.SimilarSearch_IsNull)
                      Globals.CompareLib.SimilarSearch_RemoveFromCache(sSearchByEntryID, true);
                  }
                }

                if (eDuplicateResult != EMergeItemsExDuplicateResult.Deleted)
                {
                  Globals.Log.Assert(eDuplicateResult == EMergeItemsExDuplicateResult.Error, "Wizard.SC.Kill", "602");
                }
                else
                {
                  cDupesDeleted++;
                  if (eMergeResult != EMergeItemsExResult.OriginalChanged)
                    Stats_Set(sEntryID, Wizard.TFP.EStatSC.Deleted);

                  // Deleted contacts are removed from the entry list and the cache, so later
                  // search keys neither open nor match them.
                  RemoveFromSearch(sEntryID);
                  if (!Globals.CompareLib.SimilarSearch_IsNull)
                    Globals.CompareLib.SimilarSearch_RemoveFromCache(sEntryID, true);
                }
              }
              break;
            default:
              Globals.Log.Assert(false, "Wizard.SC.Kill", "635");
              return;
            }//switch (eMergeResult)

            //3: progress
            Wizard.fp.Progress_ProcessCur++;
            frmProgress.OnChange();
            frmProgress.DoEvents(0);

            if (Wizard.fp.Progress_bCancelling)
              break;

            Globals.ReleaseCOM(rdoContact);
            rdoContact = null;
          } //for (int i = 1; i < lstProcess.Count; i++)
        } //try { } catch
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.SC.Kill", e);
        } //try { } catch
        finally
        {
          // bAnyDupeDeleted is set when any merge changed the original and is passed as
          // bOriginalModified, so a changed original keeps its backup.
          if (rdoBackupedOriginal != null)
          {
            Tools.DeleteBackupedOriginal(
              ref rdoBackupedOriginal,
              sSearchByStoreID,
              di,
              mergeExOptions.BackupFolder,
              bAnyDupeDeleted,
              cDupesDeleted > 0,
              bOriginalInBackupFolder);
          }

          Globals.ReleaseCOM(rdoOriginal);
          Globals.ReleaseCOM(rdoContact);
          Globals.ReleaseCOM(rdoBackupedOriginal);
          Globals.ReleaseCOM(rdoBackupFolder);
          Globals.ReleaseCOM(di.oDeletedItems);
        }
      } //public static void Kill



      /// <summary>
      /// Records the current group in the found groups unless an identical group was recorded
      /// before, in which case the group is logged, emptied and its found marks dropped. Returns
      /// true only when a new group was added; a group of fewer than two is ignored.
      /// </summary>
      private static bool ApplyGroup(bool bSkipSameGroup = true)
      {
        if (Wizard.fp.sc.oFoundSimilars.Count < 2)
          return false;

        string sGroupKey = "";
        string[] arEntries = Wizard.fp.sc.oFoundSimilars.GetEntries();
        bool bSameGroup = bSkipSameGroup ? Wizard.fp.oFoundGroups.GroupExistsSC(arEntries, sGroupKey) : false;
        if (!bSameGroup)
          Wizard.fp.oFoundGroups.AddGroupSC(arEntries, sGroupKey);
        else
        {
          Globals.Log.Info("Wizard.SC.ApplyGroup", "Skipping same group(count = " + Wizard.fp.sc.oFoundSimilars.Count.ToString() + ")");
          // The members of a skipped group are listed only at the full log level, sorted for
          // display first.
          if (Globals.Options.LogLevel >= JaldaRel.IO.Log.ELevel.Full)
          {
            Wizard.fp.sc.oFoundSimilars.Sort( PreviewContactList.ESortOrder.Display);
            for (int i = 0; i < Wizard.fp.sc.oFoundSimilars.Count; i++)
              Globals.Log.Info3("Wizard.SC.ApplyGroup", "\t\t" + Wizard.fp.sc.oFoundSimilars[i].DisplayName);
          }

          Wizard.fp.sc.oFoundSimilars.Clear();
          Stats_ApplyPrevSearch(false);
        }

        return !bSameGroup;
      } //private static bool ApplyGroup()

      public static void RemoveFromCache(string sEntryID)
      {
        if (!Globals.CompareLib.SimilarSearch_IsNull)
          Globals.CompareLib.SimilarSearch_RemoveFromCache(sEntryID, true);
      } //public static void RemoveFromCache

      #region privates
      /// <summary>
      /// Closes the compare-library similar search and releases the search key. The entry list and
      /// stats stay, so Stats_Recalc and Kill can still use them.
      /// </summary>
      public static void SearchDone()
      {
        Globals.CompareLib.SimilarSearch_Delete();
        if (Wizard.fp.sc.oSearchByContact != null)
        {
          Globals.ReleaseCOM(Wizard.fp.sc.oSearchByContact);
          Wizard.fp.sc.oSearchByContact = null;
        }
        Wizard.fp.sc.iSearchByContact = -1;
        Wizard.fp.sc.iSearchByContact_FirstNonEmpty = -1;
      } //public static void SearchDone


      /// <summary>
      /// Recounts the SC stats from the per-entry flags before dropping the arrays that hold them.
      /// </summary>
      public static void KillDone()
      {
        Stats_Recalc();

        Wizard.fp.sc.arSearchEntries = null;
        Wizard.fp.sc.arSearchEntriesStats = null;
        Wizard.fp.sc.mapSearchEntries = null;
      }


      /// <summary>
      /// Blanks an entry instead of removing it, so every other index stays valid in
      /// mapSearchEntries and arSearchEntriesStats.
      /// </summary>
      private static void RemoveFromSearch(int i)
      {
        string sEntryID = Wizard.fp.sc.arSearchEntries[i];
        Wizard.fp.sc.arSearchEntries[i] = "";
        if (!String.IsNullOrEmpty(sEntryID))
          Wizard.fp.sc.mapSearchEntries.Remove(sEntryID);
      }


      /// <summary>
      /// Returns -1 for unknown or removed EntryIDs; debug builds assert that the map and the array
      /// agree.
      /// </summary>
      private static int GetIndex(string sEntryID)
      {
        int index = -1;
        if (Wizard.fp.sc.mapSearchEntries.TryGetValue(sEntryID, out index))
        {
          if (Globals.IsDebug)
            Globals.Log.Assert(sEntryID == Wizard.fp.sc.arSearchEntries[index], dbgMODULENAME, "2978");
        }

        return index;
      }


      private static void RemoveFromSearch(string sEntryID)
      {
        int index = GetIndex(sEntryID);
        if (index >= 0)
        {
          Wizard.fp.sc.arSearchEntries[index] = "";
          Wizard.fp.sc.mapSearchEntries.Remove(sEntryID);
        }
      }



      /// <summary>
      /// Adds a flag to a contact's stats; unknown or removed contacts are ignored.
      /// </summary>
      private static void Stats_Set(string sEntryID, Wizard.TFP.EStatSC nStat)
      {
        int index = GetIndex(sEntryID);
        if (index >= 0)
        {
          Wizard.fp.sc.arSearchEntriesStats[index] |= nStat;
        }
      }


      /// <summary>
      /// The search-by contact is added without a FoundInLastSearch mark, while group members carry
      /// one. When another member becomes the original, the mark moves from the new original to the
      /// old search key, so only non-original members stay counted; the asserts log states that
      /// break this.
      /// </summary>
      private static void Stats_OriginalChanged(string sOldEntryID, string sNewEntryID)
      {
        int indexOld = GetIndex(sOldEntryID);
        int indexNew = GetIndex(sNewEntryID);

        if (indexOld >= 0 && indexNew >= 0)
        {
          Wizard.TFP.EStatSC eStatOld = Wizard.fp.sc.arSearchEntriesStats[indexOld];
          if ((eStatOld & Wizard.TFP.EStatSC.FoundInLastSearch) != 0)
            Globals.Log.Assert(false, dbgMODULENAME, "stats2999a");
          else
            eStatOld |= Wizard.TFP.EStatSC.FoundInLastSearch;
          Wizard.fp.sc.arSearchEntriesStats[indexOld] = eStatOld;

          Wizard.TFP.EStatSC eStatNew = Wizard.fp.sc.arSearchEntriesStats[indexNew];
          if ((eStatNew & Wizard.TFP.EStatSC.FoundInLastSearch) == 0)
            Globals.Log.Assert(false, dbgMODULENAME, "stats2999b");
          else
            eStatNew -= Wizard.TFP.EStatSC.FoundInLastSearch;
          Wizard.fp.sc.arSearchEntriesStats[indexNew] = eStatNew;
        }
      }


      /// <summary>
      /// True when any contact has a stats flag set.
      /// </summary>
      private static bool Stats_IsAnyFound()
      {
        bool bRet = false;
        int c = Wizard.fp.sc.arSearchEntriesStats == null ? 0 : Wizard.fp.sc.arSearchEntriesStats.Length;
        for (int i = 0; i < c; i++)
        {
          if (Wizard.fp.sc.arSearchEntriesStats[i] > 0)
          {
            bRet = true;
            break;
          }
        }

        return bRet;
      }

      /// <summary>
      /// Counts each contact with any flag as found, and gives it at most one outcome, in the order
      /// Merged, then Deleted, then Conflict. For example, Found|Merged|Conflict adds one to found
      /// and one to merged.
      /// </summary>
      private static void Stats_Recalc()
      {
        if (Wizard.fp.sc.arSearchEntriesStats == null)
          return;

        Wizard.fp.StatsSC_cFound = 0;
        Wizard.fp.StatsSC_cMerged = 0;
        Wizard.fp.StatsSC_cDeleted = 0;
        Wizard.fp.StatsSC_cConflicts = 0;
        for (int i = Wizard.fp.sc.arSearchEntriesStats.Length - 1; i >= 0; i--)
        {
          Wizard.TFP.EStatSC eStat = Wizard.fp.sc.arSearchEntriesStats[i];
          Wizard.fp.StatsSC_cFound += (((int)eStat) > 0) ? 1 : 0;
          if ((eStat & Wizard.TFP.EStatSC.Merged) > 0)
            Wizard.fp.StatsSC_cMerged++;
          else if ((eStat & Wizard.TFP.EStatSC.Deleted) > 0)
            Wizard.fp.StatsSC_cDeleted++;
          else if ((eStat & Wizard.TFP.EStatSC.Conflict) > 0)
            Wizard.fp.StatsSC_cConflicts++;
        }
      }


      /// <summary>
      /// Clears FoundInLastSearch on every contact that has it and, when bOK, sets Found in its
      /// place; the subtraction is done only after checking that the bit is set.
      /// </summary>
      private static void Stats_ApplyPrevSearch(bool bOK)
      {
        if (Wizard.fp.sc.arSearchEntriesStats == null)
          return;

        for (int i = Wizard.fp.sc.arSearchEntriesStats.Length - 1; i >= 0; i--)
        {
          Wizard.TFP.EStatSC eStat = Wizard.fp.sc.arSearchEntriesStats[i];

          if ((eStat & Wizard.TFP.EStatSC.FoundInLastSearch) > 0)
          {
            eStat -= Wizard.TFP.EStatSC.FoundInLastSearch;
            if (bOK)
              eStat |= Wizard.TFP.EStatSC.Found;

            Wizard.fp.sc.arSearchEntriesStats[i] = eStat;
          }
        }
      }
      #endregion privates
    } //static class SC
    #endregion SimilarContacts


    #region Tools
    /// <summary>
    /// Per-store cache of where deleted items go. DeleteItemInit fills it on first use and resets
    /// it when an item from another store comes along; owners release oDeletedItems when done.
    /// </summary>
    public class TDeleteItem
    {
      public EDeleteItemMethod nMethod;
      public RDOFolder oDeletedItems;
      public string sStoreID = "";
    } //public class TDeleteItem

    public static class Tools
    {
      const string dbgMODULENAME = "Wizard.Tools";

      /// <summary>
      /// Compares only the parent's EntryID, not the store; any failure is logged and gives false.
      /// </summary>
      public static bool IsItemInFolder(RDOContactItem oItem, string sFolderEntryID)
      {
        bool bRet = false;
        RDOFolder oParent = null;
        try
        {
          oParent = (RDOFolder)oItem.Parent;
          bRet = sFolderEntryID == oParent.EntryID;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.Tools.IsItemInFolder", e);
        }

        Globals.ReleaseCOM(oParent);
        return bRet;
      } //public static bool IsItemInFolder

      public static bool IsSameFolder(RDOFolder oFolder1, RDOFolder oFolder2)
      {
        return oFolder1.EntryID == oFolder2.EntryID && oFolder1.StoreID == oFolder2.StoreID;
      } //public static bool IsSameFolder

      /// <summary>
      /// Returns the moved item, which replaces the source reference in callers, or null after
      /// logging a failure.
      /// </summary>
      public static RDOMail MoveItem(RDOMail rdoItem, RDOFolder rdoDstFolder)
      {
        try
        {
          return rdoItem.Move(rdoDstFolder);
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.Tools.MoveItem", e);
          return null;
        }
      } //public static RDOMail MoveItem

      /// <summary>
      /// A move within the same folder and store returns the source ID without calling the compare
      /// library; otherwise the new EntryID is combined with the target store. Failures return
      /// false with dstID null.
      /// </summary>
      public static bool MoveItemCL(RDOSession rdoSession, EntryStoreID srcID, string srcFolderID, EntryStoreID dstFolderID, out EntryStoreID dstID)
      {
        dstID = null;
        try
        {
          if (srcFolderID == dstFolderID.EntryID && srcID.StoreID == dstFolderID.StoreID)
          {
            dstID = srcID;
            return true;
          }

          string sNewEntryID;
          if (!Globals.CompareLib.ItemMove(rdoSession, srcID.EntryID, srcFolderID, srcID.StoreID, dstFolderID.EntryID, dstFolderID.StoreID, out sNewEntryID))
            return false;

          dstID = new EntryStoreID(sNewEntryID, dstFolderID.StoreID);
          return true;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.Tools.MoveItem", e);
          return false;
        }
        finally
        {
          Globals.ReleaseCOM(rdoSession, false);
        }
      } //public static bool MoveItemCL

      /// <summary>
      /// Merges one duplicate into the original. Without conflict merging, it first detects
      /// conflicts and returns before changing anything. On the first duplicate of a group the
      /// original is backed up, to Deleted Items and then possibly moved to the backup folder.
      /// After a successful merge the original is saved; a failed save or merge reopens it to drop
      /// unsaved changes. The duplicate is deleted only when nothing failed.
      /// </summary>
      public static EMergeItemsExResult MergeEx(
        rdoItemType nItemType,
        TMergeExOptions options,
        ref RDOMail oOriginal,
        ref RDOMail oDuplicate,
        string sOriginalEntryID,
        string sOriginalStoreID,
        string sDuplicateEntryID,
        string sDuplicateStoreID,
        bool bOneFolder,
        TDeleteItem di,
        ref RDOFolder oBackupFolder,
        ref RDOMail oBackupedOriginal,
        ref bool bOriginalInBackupFolder,
        out EMergeItemsExDuplicateResult eDuplicateResult,
        out string sConflictingPropKeys,
        TSimilarContactsMergeOptions oSimilarContactsOptions = null)
      {
        EMergeItemsExResult eResult;
        EMergeItemsResult eMerge;
        bool bSaveFailed = false;
        RDOFolder oOriginalFolder = null;
        RDOFolder oDuplicateFolder = null;

        eResult = EMergeItemsExResult.Error;
        eDuplicateResult = EMergeItemsExDuplicateResult.None;
        sConflictingPropKeys = null;

        try
        {
          if (oSimilarContactsOptions != null)
            Globals.Log.Assert(nItemType == rdoItemType.olContactItem && options.MergeConflicts, "Wizard.Tools.MergeItemsEx", "SimilarContactsMerge");

          if (!options.MergeConflicts)
          {
            // Detect-only pass: a conflict returns Conflict and an error returns Error, both
            // before any backup or change.
            EMergeItemsResult eDetect = MergeDR.Merge(oOriginal, oDuplicate, EMergeItemsMode.DetectOnly, nItemType, out sConflictingPropKeys);
            switch (eDetect)
            {
              case EMergeItemsResult.mirOK:
                break;
              case EMergeItemsResult.mirConflict:
                return EMergeItemsExResult.Conflict;
              default:
                Globals.Log.Assert(eDetect == EMergeItemsResult.mirError, "Wizard.Tools.MergeItemsEx", "571");
                return EMergeItemsExResult.Error;
            }
          }

          //backup original
          if (oBackupedOriginal == null)
          {
            if (Wizard.fp.Debug_bLeaveDuplicates)
            {
              Globals.Log.Info("Wizard.Tools.MergeItemsEx", "DebugMode: oOriginal.Backup skipped");
            }
            else
            {
              oBackupedOriginal = Backup2DI(oOriginal, sOriginalStoreID, di);
              if (oBackupedOriginal == null)
              {
                Globals.Log.Error("Wizard.Tools.MergeItemsEx", (int)EResult.eResultGeneral, "Cant backup original, skipping group...");
                return EMergeItemsExResult.CriticalBackupError;
              }

              // For the Duplicate Issues option, the backup is moved into the backup folder that
              // matches the original's folder. The backup folder is re-resolved for each call when
              // several folders are involved.
              if (options.BackupFolder == EMergeBackupFolder.DuplicateIssuses)
              {
                if (bOneFolder)
                  oOriginalFolder = Wizard.fp.oFolder;
                else
                {
                  oOriginalFolder = (RDOFolder)oOriginal.Parent;
                  if (oBackupFolder != null)
                  {
                    Globals.ReleaseCOM(oBackupFolder);
                    oBackupFolder = null;
                  }
                }

                if (oBackupFolder == null)
                {
                  oBackupFolder = GetBackupFolder(oOriginalFolder);
                  if (oBackupFolder == null)
                  {
                    Globals.Log.Error("Wizard.Tools.MergeItemsEx", (int)EResult.eResultGeneral, "Cant get/create backup folder, skipping group...");
                    return EMergeItemsExResult.CriticalBackupError;
                  }
                }

                // When the backup folder is the original's own folder, the backup stays where it
                // is and the flag tells DeleteBackupedOriginal so.
                if (IsSameFolder(oBackupFolder, oOriginalFolder))
                  bOriginalInBackupFolder = true;
                else
                {
                  RDOMail oMoved = MoveItem(oBackupedOriginal, oBackupFolder);
                  Globals.ReleaseCOM(oBackupedOriginal);
                  oBackupedOriginal = oMoved;
                }
              }
            }
          } //if (oBackupedOriginal == null)

          //merge
          if (oSimilarContactsOptions != null)
            eMerge = MergeDR.MergeSimilars((RDOContactItem)oOriginal, (RDOContactItem)oDuplicate, oSimilarContactsOptions);
          else
            eMerge = MergeDR.Merge(oOriginal, oDuplicate, options.MergeConflicts ? EMergeItemsMode.MergeConflicts : EMergeItemsMode.Merge, nItemType, out sConflictingPropKeys);

          if (eMerge == EMergeItemsResult.mirOK)
          {
            if (Wizard.fp.Debug_bLeaveDuplicates)
            {
              Globals.Log.Info("Wizard.Tools.MergeItemsEx", "DebugMode: oOriginal.Save skipped");
            }
            else
            {
              try
              {
                oOriginal.Save();
              }
              catch (Exception e)
              {
                Globals.Log.Error("Wizard.Tools.MergeItemsEx", e, "oOriginal.Save failed; oDuplicate will not be deleted");
                bSaveFailed = true;
              }
            }
          }

          //reopen original to drop unsaved changes
          if (bSaveFailed || eMerge == EMergeItemsResult.mirError)
          {
            Globals.ReleaseCOM(oOriginal);
            oOriginal = null;
            try
            {
              oOriginal = Wizard.fp.RdoSession.GetMessageFromID(sOriginalEntryID, sOriginalStoreID);
            }
            catch (Exception e)
            {
              Globals.Log.Error("Wizard.Tools.MergeItemsEx", e, "Cant reopen Original(" + sOriginalEntryID + "), skipping group...");
              return EMergeItemsExResult.CriticalError;
            }
          }

          if (bSaveFailed)
            eResult = EMergeItemsExResult.Error;
          else
          {
            // mirNone maps to OriginalUnchanged and mirOK to OriginalChanged; a conflict here is
            // not expected after the detect pass.
            switch (eMerge)
            {
              case EMergeItemsResult.mirError:
                eResult = EMergeItemsExResult.Error;
                break;
              case EMergeItemsResult.mirConflict:
                Globals.Log.Assert(false, "Wizard.Tools.MergeItemsEx", "269");
                eResult = EMergeItemsExResult.Conflict;
                break;
              case EMergeItemsResult.mirNone:
                eResult = EMergeItemsExResult.OriginalUnchanged;
                break;
              case EMergeItemsResult.mirOK:
                eResult = EMergeItemsExResult.OriginalChanged;
                break;
              default:
                Globals.Log.Assert(false, "Wizard.Tools.MergeItemsEx", "279");
                eResult = EMergeItemsExResult.Error;
                break;
            }
          }

          //delete duplicate
          if (options.DeleteDuplicate)
          {
            // The duplicate is removed only when the merge changed nothing or its changes were
            // saved; this keeps a duplicate whose data did not reach the original.
            if (eMerge == EMergeItemsResult.mirNone || (eMerge == EMergeItemsResult.mirOK && !bSaveFailed))
            {
              bool bDeleteFailed = false;
              if (Wizard.fp.Debug_bLeaveDuplicates)
              {
                Globals.Log.Info("Wizard.Tools.MergeItemsEx", "DebugMode: oDuplicate.Delete skipped");
              }
              else if (options.BackupFolder == EMergeBackupFolder.DeletedItems)
              {
                bDeleteFailed = !DeleteItem(oDuplicate, sDuplicateStoreID, di);
              }
              else
              {
                Globals.Log.Assert(options.BackupFolder == EMergeBackupFolder.DuplicateIssuses, "Wizard.Tools.MergeItemsEx", "328");
                // Removal follows the backup option: to Deleted Items, or moved into the backup
                // folder. An item already in that folder is deleted instead.
                oDuplicateFolder = bOneFolder ? Wizard.fp.oFolder : (RDOFolder)oDuplicate.Parent;
                if (IsSameFolder(oBackupFolder, oDuplicateFolder))
                  bDeleteFailed = !DeleteItem(oDuplicate, sDuplicateStoreID, di);
                else
                {
                  RDOMail oMoved = MoveItem(oDuplicate, oBackupFolder);
                  Globals.ReleaseCOM(oDuplicate);
                  oDuplicate = oMoved;
                  bDeleteFailed = oDuplicate == null;
                }
              }

              eDuplicateResult = bDeleteFailed ? EMergeItemsExDuplicateResult.Error : EMergeItemsExDuplicateResult.Deleted;
            }
          } //if (options.DeleteDuplicate)

          return eResult;
        }
        finally
        {
          // With one folder the object is the shared fp.oFolder, which must stay open, so only
          // per-item parents are released.
          if (oOriginalFolder != null)
          {
            if (!bOneFolder)
              Globals.ReleaseCOM(oOriginalFolder);
            oOriginalFolder = null;
          }
          if (oDuplicateFolder != null)
          {
            if (!bOneFolder)
              Globals.ReleaseCOM(oDuplicateFolder);
            oDuplicateFolder = null;
          }
        }
      } //public static EMergeItemsExResult MergeEx

      /// <summary>
      /// Removes an item by moving it to the backup folder for its source folder. An item already
      /// in that folder is sent to Deleted Items. The backup folder is re-resolved for each call
      /// when several folders are involved, and is otherwise cached in the ref argument.
      /// </summary>
      public static bool DeleteItem2BackupFolderOrDI(RDOMail oItem, ref RDOFolder oBackupFolder, string sItemStoreID, TDeleteItem di, bool bOneFolder = true)
      {
        RDOFolder oItemFolder = null;
        try
        {
          if (bOneFolder)
            oItemFolder = Wizard.fp.oFolder;
          else
          {
            oItemFolder = (RDOFolder)oItem.Parent;
            if (oBackupFolder != null)
            {
              Globals.ReleaseCOM(oBackupFolder);
              oBackupFolder = null;
            }
          }

          if (oBackupFolder == null)
          {
            oBackupFolder = GetBackupFolder(oItemFolder);
            if (oBackupFolder == null)
            {
              Globals.Log.Error("Wizard.Tools.DeleteItem2BackupFolderOrDI", (int)EResult.eResultGeneral, "Cant get/create backup folder, skipping group...");
              return false;
            }
          }

          if (IsSameFolder(oBackupFolder, oItemFolder))
            return DeleteItem(oItem, sItemStoreID, di);

          RDOMail oMoved = MoveItem(oItem, oBackupFolder);
          if (oMoved == null)
            return false;

          Globals.ReleaseCOM(oMoved);
          return true;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.Tools.DeleteItem2BackupFolderOrDI", e);
          return false;
        }
        finally
        {
          if (!bOneFolder)
            Globals.ReleaseCOM(oItemFolder);
        }
      } //public static bool DeleteItem2BackupFolderOrDI

      /// <summary>
      /// Sends an item to Deleted Items: through the store's own Delete option when that store's
      /// Deleted Items folder was found, or by moving it to the session's Deleted Items otherwise.
      /// Failures are logged and return false.
      /// </summary>
      public static bool DeleteItem(RDOMail oItem, string sItemStoreID, TDeleteItem di)
      {
        DeleteItemInit(di, oItem, sItemStoreID);

        if (di.nMethod == EDeleteItemMethod.dimDefault)
        {
          try
          {
            oItem.Delete(redDeleteFlags.dfMoveToDeletedItems);
          }
          catch (Exception e)
          {
            Globals.Log.Error("Wizard.Tools.DeleteItem", e, "oItem.Delete(dfMoveToDeletedItems) failed");
            return false;
          }
          return true;
        }

        if (di.nMethod == EDeleteItemMethod.dimMove)
        {
          try
          {
            oItem.Move(di.oDeletedItems);
          }
          catch (Exception e)
          {
            Globals.Log.Error("Wizard.Tools.DeleteItem", e, "oItem.Move(oDeletedItems) failed");
            return false;
          }
          return true;
        }

        Globals.Log.Assert(false, "Wizard.Tools.DeleteItem", "851");
        return false;
      } //public static bool DeleteItem

      /// <summary>
      /// Fills or refreshes the cache in di for the item's store. A different store, compared
      /// case-insensitively, resets it. For example, two items from one store share one lookup, and
      /// an item from a second store triggers a new one.
      /// </summary>
      private static void DeleteItemInit(TDeleteItem di, RDOMail oItem, string sItemStoreID)
      {
        if (di.nMethod != EDeleteItemMethod.dimUninitialized && string.Compare(di.sStoreID, sItemStoreID, true) != 0)
        {
          di.nMethod = EDeleteItemMethod.dimUninitialized;
          di.sStoreID = "";
          Globals.ReleaseCOM(di.oDeletedItems);
          di.oDeletedItems = null;
        }

        if (di.nMethod == EDeleteItemMethod.dimUninitialized)
        {
          di.sStoreID = sItemStoreID;
          RDOStore oStore = oItem.Store;
          try
          {
            di.oDeletedItems = oStore.GetDefaultFolder(rdoDefaultFolders.olFolderDeletedItems);
          }
          catch (Exception e)
          {
            Globals.Log.Error("Wizard.Tools.DeleteItemInit", e, "oStore.GetDefaultFolder failed");
            di.oDeletedItems = null;
          }
          Globals.ReleaseCOM(oStore);
          oStore = null;

          if (di.oDeletedItems != null)
          {
            di.nMethod = EDeleteItemMethod.dimDefault;
            return;
          }

          di.nMethod = EDeleteItemMethod.dimMove;
          di.oDeletedItems = Wizard.fp.RdoSession.GetDefaultFolder(rdoDefaultFolders.olFolderDeletedItems);
          if (di.oDeletedItems == null)
            Globals.Log.Error("Wizard.Tools.DeleteItemInit", (int)EResult.eResultGeneral, "oItem.Session.GetDefaultFolder(olFolderDeletedItems) failed");
        }
      } //private static void DeleteItemInit

      /// <summary>
      /// Copies an item into a new item of the same message class in the cached Deleted Items
      /// folder and saves it. A partial copy is deleted on failure, and null is returned.
      /// </summary>
      public static RDOMail Backup2DI(RDOMail oItem, string sItemStoreID, TDeleteItem di)
      {
        RDOMail oBackup = null;
        RDOItems oItems = null;
        string sStep = "";

        DeleteItemInit(di, oItem, sItemStoreID);
        try
        {
          sStep = "create backup";
          oItems = di.oDeletedItems.Items;
          oBackup = oItems.Add(oItem.MessageClass);
          sStep = "copy props";
          oItem.CopyTo(oBackup);
          sStep = "save";
          oBackup.Save();
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.Tools.Backup2DI", e, sStep);
          if (oBackup != null)
          {
            try
            {
              sStep = "delete";
              oBackup.Delete(Type.Missing);
            }
            catch (Exception e2)
            {
              Globals.Log.Error("Wizard.Tools.Backup2DI", e2, sStep);
            }

            Globals.ReleaseCOM(oBackup);
            oBackup = null;
          }
        }

        Globals.ReleaseCOM(oItems);
        return oBackup;
      } //public static RDOMail Backup2DI

      /// <summary>
      /// Decides the fate of the backup of the original once a group is done: a modified original
      /// keeps its backup. Otherwise the backup is deleted, when it is in Deleted Items or in the
      /// original's own folder. When no duplicate was removed, it is first moved to Deleted Items
      /// and then deleted. In the remaining case it is kept. For example, an unmodified original
      /// with the Duplicate Issues option and no deletions gives mode 2.
      /// </summary>
      public static void DeleteBackupedOriginal(
        ref RDOMail oBackupedOriginal,
        string sBackupedOriginalStoreID,
        TDeleteItem di,
        EMergeBackupFolder eBackupFolder,
        bool bOriginalModified,
        bool bAnyDuplicateDeleted,
        bool bOriginalInBackupFolder)
      {
        int nDeleteMode = 0; //0 - keep, 1 - delete, 2 - move to Deleted Items and delete

        if (oBackupedOriginal == null)
          return;

        if (bOriginalModified)
          nDeleteMode = 0;
        else if (eBackupFolder == EMergeBackupFolder.DeletedItems)
          nDeleteMode = 1;
        else if (bOriginalInBackupFolder)
          nDeleteMode = 1;
        else if (!bAnyDuplicateDeleted)
          nDeleteMode = 2;
        else
          nDeleteMode = 0;

        if (nDeleteMode > 0)
        {
          try
          {
            if (nDeleteMode == 2)
            {
              RDOMail oMoved = null;
              DeleteItemInit(di, oBackupedOriginal, sBackupedOriginalStoreID);
              oMoved = oBackupedOriginal.Move(di.oDeletedItems);
              Globals.ReleaseCOM(oBackupedOriginal);
              oBackupedOriginal = null;
              oBackupedOriginal = oMoved;
              oMoved = null;
            }

            oBackupedOriginal.Delete(Type.Missing);
          }
          catch (Exception e)
          {
            Globals.Log.Error("Wizard.Tools.DeleteBackupedOriginal", e, "oBackupOriginal.Delete failed");
          }
        }
      } //public static void DeleteBackupedOriginal

      /// <summary>
      /// Finds or creates the folder path IPM root, then "Duplicate Issues", then "Backup", then a
      /// folder named after the source folder, in the source folder's store. The leaf folder's type
      /// follows the source folder's default item type. Any failure returns null.
      /// </summary>
      public static RDOFolder GetBackupFolder(RDOFolder oSrcFolder)
      {
        const string sThisComputerOnly = " (This computer only)";

        RDOStore oStore = null;
        RDOFolder oParentFolder = null;
        RDOFolders oFolders = null;
        RDOFolder oFolder = null;
        try
        {
          string sName = "Duplicate Issues";
          oStore = oSrcFolder.Store;
          oParentFolder = oStore.IPMRootFolder;
          oFolders = oParentFolder.Folders;
          oFolder = oFolders.Item(sName);
          if (oFolder == null)
            oFolder = oFolders.Add(sName, rdoDefaultFolders.olFolderDrafts);

          sName = "Backup";
          Globals.ReleaseCOM(oFolders);
          oFolders = null;
          Globals.ReleaseCOM(oParentFolder);
          oParentFolder = null;
          oParentFolder = oFolder;
          oFolder = null;
          oFolders = oParentFolder.Folders;
          oFolder = oFolders.Item(sName);
          if (oFolder == null)
            oFolder = oFolders.Add(sName, rdoDefaultFolders.olFolderDrafts);

          sName = oSrcFolder.Name;
          // On Outlook version 15 or later with IMAP stores, the " (This computer only)" suffix is
          // stripped; for example, "Contacts (This computer only)" becomes "Contacts".
          if (Globals.OutlookVersion >= 15
            && oStore.StoreKind == TxStoreKind.skIMAP
            && sName.EndsWith(sThisComputerOnly)
            && sName.Length > sThisComputerOnly.Length)
          {
            sName = sName.Substring(0, sName.Length - sThisComputerOnly.Length);
          }

          Globals.ReleaseCOM(oFolders);
          oFolders = null;
          Globals.ReleaseCOM(oParentFolder);
          oParentFolder = null;
          oParentFolder = oFolder;
          oFolder = null;
          oFolders = oParentFolder.Folders;
          oFolder = oParentFolder.Folders.Item(sName);
          if (oFolder == null)
          {
            rdoDefaultFolders eFolderType;
            switch ((rdoItemType)oSrcFolder.DefaultItemType)
            {
              case rdoItemType.olAppointmentItem:
                eFolderType = rdoDefaultFolders.olFolderCalendar;
                break;
              case rdoItemType.olContactItem:
                eFolderType = rdoDefaultFolders.olFolderContacts;
                break;
              case rdoItemType.olDistributionListItem:
                eFolderType = rdoDefaultFolders.olFolderContacts;
                break;
              case rdoItemType.olJournalItem:
                eFolderType = rdoDefaultFolders.olFolderJournal;
                break;
              case rdoItemType.olMailItem:
                eFolderType = rdoDefaultFolders.olFolderDrafts;
                break;
              case rdoItemType.olNoteItem:
                eFolderType = rdoDefaultFolders.olFolderNotes;
                break;
              case rdoItemType.olPostItem:
                eFolderType = rdoDefaultFolders.olFolderDrafts;
                break;
              case rdoItemType.olTaskItem:
                eFolderType = rdoDefaultFolders.olFolderTasks;
                break;
              default:
                eFolderType = rdoDefaultFolders.olFolderDrafts;
                Globals.Log.Error("Wizard.Tools.GetBackupFolder", oSrcFolder.DefaultItemType, "Unknown default item type");
                break;
            }

            oFolder = oFolders.Add(sName, eFolderType);
          }
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.Tools.GetBackupFolder", e);
          Globals.ReleaseCOM(oFolder);
          oFolder = null;
        }

        Globals.ReleaseCOM(oFolders);
        Globals.ReleaseCOM(oParentFolder);
        Globals.ReleaseCOM(oStore);
        return oFolder;
      } //public static RDOFolder GetBackupFolder

      /// <summary>
      /// Posts search statistics through GoogleAnalytics only after the last profile search; list
      /// and junk counts are included only for contact profiles.
      /// </summary>
      public static void PostSearchStats()
      {
        int cDLMembersDuplicates = 0;
        int cDLMembersDeleted = 0;
        int cJunksFound = 0;

        if (Wizard.fp.oProfile.ItemType == rdoItemType.olContactItem)
        {
          if (Wizard.fp.oProfile.SearchDL)
          {
            cDLMembersDuplicates = Wizard.fp.StatsDL_cMembersDuplicates;
            cDLMembersDeleted = Wizard.fp.StatsDL_cMembersDeleted;
          }

          cJunksFound = Wizard.fp.StatsJC_Found;
        }

        if (Wizard.DR.IsLastSearch())
          GoogleAnalytics.PostSearchEvent(Wizard.fp.oProfile.ItemType, Wizard.fp.Stats.Duplicates, cDLMembersDuplicates, cDLMembersDeleted, cJunksFound, true);
      } //public static void PostSearchStats

      public static void PostProcessStats()
      {
        if (Wizard.DR.IsLastSearch())
        {
          // A restricted build that changed nothing posts nothing.
          if (Globals.Lib.GetRest() != (int)RESTLib.ERestCode.rcNone
            && Wizard.fp.Stats.Deleted == 0 && Wizard.fp.Stats.Merged == 0 && Wizard.fp.Stats.Conflicts == 0)
            return;

          // Conflict-merge runs post a separate event without a conflict count.
          if (Wizard.fp.nMode != EWizardMode.MergeConflicts)
          {
            GoogleAnalytics.PostProcessEvent(Wizard.fp.oProfile.ItemType, Wizard.fp.Stats.Deleted, Wizard.fp.Stats.Merged, Wizard.fp.Stats.Conflicts, true);
            return;
          }

          Globals.Log.Assert(Wizard.fp.StatsSC_cConflicts == 0, dbgMODULENAME, "3426");
          GoogleAnalytics.PostProcessConflictsEvent(Wizard.fp.oProfile.ItemType, Wizard.fp.Stats.Deleted, Wizard.fp.Stats.Merged, true);
        }
      } //public static void PostProcessStats

      public static void PostJunksSearchStats()
      {
        GoogleAnalytics.PostJunksSearchEvent(Wizard.fp.StatsJC_Found, true);
      }

      public static void PostJunksProcessStats()
      {
        if (Globals.Lib.GetRest() != (int)RESTLib.ERestCode.rcNone
          && Wizard.fp.StatsJC_Deleted == 0 && Wizard.fp.StatsJC_Edited == 0)
          return;

        GoogleAnalytics.PostJunksProcessEvent(Wizard.fp.StatsJC_Deleted, Wizard.fp.StatsJC_Edited, true);
      }

      public static void PostSimilarStats()
      {
        GoogleAnalytics.PostSimilarsEvent(Wizard.fp.StatsSC_cFound, Wizard.fp.StatsSC_cDeleted, Wizard.fp.StatsSC_cMerged, Wizard.fp.StatsSC_cConflicts, true);
      }

      /// <summary>
      /// Sleeps in 1 ms steps while pumping messages, until Environment.TickCount reaches the end
      /// tick; at least one step runs even for 0 ms.
      /// </summary>
      public static void SleepWithDoEvents(int ms)
      {
        int iEndTick = Environment.TickCount + ms;
        do
        {
          Thread.Sleep(1);
          Application.DoEvents();
        } while (Environment.TickCount < iEndTick);
      } //public static void SleepWithDoEvents

      public static bool DeleteItemHard(RDOMail rdoItem)
      {
        try
        {
          // Deletes permanently, without going through Deleted Items, and therefore without a
          // backup.
          rdoItem.Delete(redDeleteFlags.dfHardDelete);
          return true;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.Tools.DeleteItemHard", e);
          return false;
        }
      } //public static bool DeleteItemHard

      public static bool MarkWithFlag(RDOMail rdoItem, rdoFlagIcon? flagIcon2003 = null)
      {
        try
        {
          bool bDirty = false;
          // The item is saved only when something actually changed.
          if (rdoItem.FlagStatus != (int)OlFlagStatusX.olFlagMarked)
          {
            rdoItem.FlagStatus = (int)OlFlagStatusX.olFlagMarked;
            bDirty = true;
          }

          // The flag icon is changed only when one is given and differs from the current one.
          if (flagIcon2003 != null && rdoItem.FlagIcon != (int)flagIcon2003.Value)
          {
            rdoItem.FlagIcon = (int)flagIcon2003.Value;
            bDirty = true;
          }

          if (bDirty)
            rdoItem.Save();

          return true;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.Tools.MarkWithFlag", e);
          return false;
        }
      } //public static bool MarkWithFlag

      public static bool MarkWithCategories(RDOMail rdoItem, CCategories mark)
      {
        try
        {
          bool bDirty = false;
          // Only a change to the category list leads to a write and a save.
          string sCategories = MarkWithCategories_Merge(rdoItem.Categories ?? string.Empty, mark, out bDirty);
          if (bDirty)
          {
            rdoItem.Categories = sCategories;
            rdoItem.Save();
          }

          return true;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.Tools.MarkWithCategories", e);
          return false;
        }
      } //public static bool MarkWithCategories

      /// <summary>
      /// Adds the marked categories to an existing list. An empty previous list becomes the mark
      /// list itself and counts as changed. Otherwise the old list, split on the list separator,
      /// comma or semicolon, is normalised and sorted; the union with the mark list is sorted too,
      /// and the two strings are compared. For example, "B;A" with mark C gives "A", "B", "C" and
      /// changed. Errors return the previous value unchanged.
      /// </summary>
      public static string MarkWithCategories_Merge(string prevValue, CCategories mark, out bool dirty)
      {
        dirty = false;
        try
        {
          string sSeparator = CCategories.ListSeparator;
          if (mark == null || mark.Count == 0)
          {
            Globals.Log.Assert(false, "Wizard.Tools.MarkWithCategories_Merge", "mark");
            return prevValue;
          }

          // The mark list is sorted in place, once, if it is not already.
          if (!mark.Sorted)
            mark.Sort(true);

          if (string.IsNullOrEmpty(prevValue))
          {
            dirty = true;
            return mark.ToStringEx(sSeparator);
          }

          CCategories prevCategories = new CCategories();
          CCategories newCategories = new CCategories();
          prevCategories.AddParse(prevValue, new string[] { sSeparator, ",", ";" });
          prevCategories.Sort(true);
          prevValue = prevCategories.ToStringEx(sSeparator);

          newCategories.Add(prevCategories);
          newCategories.Add(mark);
          newCategories.Sort(true);
          string sNewValue = newCategories.ToStringEx(sSeparator);
          dirty = newCategories.Compare(prevValue, sNewValue) != 0;

          return sNewValue;
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.Tools.MarkWithCategories_Merge", e);
          return prevValue;
        }
      } //public static string MarkWithCategories_Merge

      /// <summary>
      /// Assigning FlagStatus to itself and saving renews the modification time without changing
      /// any visible field.
      /// </summary>
      public static void FreshLMT(RDOMail rdoOriginal)
      {
        try
        {
          rdoOriginal.FlagStatus = rdoOriginal.FlagStatus;
          rdoOriginal.Save();
        }
        catch (Exception e)
        {
          Globals.Log.Error("Wizard.Tools.FreshLMT", e);
        }
      } //public static void FreshLMT

      /// <summary>
      /// Merge settings: whether conflicts are merged, where the backup of the original goes, and
      /// whether MergeEx deletes the duplicate. Built only through the presets below.
      /// </summary>
      public class TMergeExOptions
      {
        public static TMergeExOptions DK
        {
          // DK: merge conflicts, back up to Deleted Items, never delete the duplicate in MergeEx.
          get { return new TMergeExOptions(true, EMergeBackupFolder.DeletedItems, false); }
        }

        public static TMergeExOptions Custom
        {
          // ManualMerge: merge conflicts, back up to Deleted Items, delete merged duplicates.
          get { return new TMergeExOptions(true, EMergeBackupFolder.DeletedItems, null); }
        }

        /// <summary>
        /// DR: backup to Duplicate Issues when conflicts are merged, Deleted Items otherwise;
        /// duplicates are deleted.
        /// </summary>
        public static TMergeExOptions DR(bool mergeConflicts)
        {
          return new TMergeExOptions(mergeConflicts, null, null);
        }

        public bool MergeConflicts { get; private set; }
        public EMergeBackupFolder BackupFolder { get; private set; }
        public bool DeleteDuplicate { get; private set; }

        private TMergeExOptions(bool mergeConflicts, EMergeBackupFolder? backupFolder = null, bool? deleteDuplicate = null)
        {
          MergeConflicts = mergeConflicts;
          // A missing backup choice follows the conflict setting, and a missing delete choice
          // defaults to true.
          BackupFolder = backupFolder != null
            ? backupFolder.Value
            : (mergeConflicts ? EMergeBackupFolder.DuplicateIssuses : EMergeBackupFolder.DeletedItems);
          DeleteDuplicate = deleteDuplicate != null ? deleteDuplicate.Value : true;
        }
      } //public class TMergeExOptions

      public enum EMergeBackupFolder
      {
        DeletedItems = 0,
        DuplicateIssuses = 1
      }
    } //static class Tools

    /// <summary>
    /// dimUninitialized marks an empty cache; dimDefault deletes through the item's store; dimMove
    /// moves to the session's Deleted Items.
    /// </summary>
    public enum EDeleteItemMethod
    {
      dimUninitialized = 0,
      dimDefault = 1,
      dimMove = 2
    }

    /// <summary>
    /// None means no deletion was attempted, which happens when deletion is off or the merge
    /// failed.
    /// </summary>
    public enum EMergeItemsExDuplicateResult
    {
      Error = -1,
      None = 0,
      Deleted = 1
    }

    /// <summary>
    /// Negative values are failures: the critical ones end a group and Error skips one duplicate.
    /// Zero and one are the two successful merge outcomes, and Conflict leaves both items
    /// untouched.
    /// </summary>
    public enum EMergeItemsExResult
    {
      CriticalBackupError = -3,
      CriticalError = -2,
      Error = -1,
      OriginalUnchanged = 0,
      OriginalChanged = 1,
      Conflict = 2
    }
    #endregion Tools
  } //class Wizard
} //namespace DuplicateRemover
