/*
 * Holds a wizard's choices across its pages and turns them into a CProfile. One constructor starts
 * from defaults and the folders selected in the explorer; the other takes over the settings of an
 * existing profile. The pages then change the public properties, and ToProfile writes them into a
 * fresh profile. ItemType must be set before ToProfile is called.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace DuplicateRemover.FormWizard3Classes {
  internal class CData {

    #region const
    private const string MODULENAME = "FormWizard3.CData";
    #endregion


    public CData(string sessionName, EntryStoreID activeFolder, List<EntryStoreID> selectedFolders) {
      SessionName = sessionName;
      ActiveExplorerFolderID = activeFolder;
      // Null means no item type has been chosen yet.
      ItemType = null;
      SearchDL = true;
      SearchSeparatly = true;
      SelectedFolders = null;
      // A null or empty folder list leaves SelectedFolders null, and SelectedFoldersCount reports
      // 0 for that case. Paths and names start empty here, since only entry and store IDs are at
      // hand.
      if (selectedFolders != null && selectedFolders.Count > 0) {
        SelectedFolders = new CtlOutlookFolders.FolderInfo[selectedFolders.Count];
        for (var i = 0; i < selectedFolders.Count; i++) {
          SelectedFolders[i] = new CtlOutlookFolders.FolderInfo(selectedFolders[i].EntryID, selectedFolders[i].StoreID, "", "");
        }
      }
      CompareAlgorithm = ECompareAlgorithm.Similar;
      SelectedProps = EPropsSelected.DefaultDK;
      SelectedProps_ItemType = null;
      SelectedProps_CustomList = null;
      OD = EProfileOriginalDefinition.MostFilled;
      OD_ItemType = null;
      OD_FieldValue = new CProfileFieldValue();
      Action = EProfileAction.DeleteSoft;
      Action_ItemType = null;
      ActionSettings = new CProfileActionSettings();
      DayRange = null;
      MergeItems = true;
      ShowBeforeProcessing = true;
    }

    public CData(string sessionName, EntryStoreID activeFolder, CProfile profile) {
      SessionName = sessionName;
      ActiveExplorerFolderID = activeFolder;
      ItemType = profile.ItemType;
      SearchDL = profile.SearchDL;
      SearchSeparatly = profile.SearchSeparately;
      SelectedFolders = null;
      // profile.Folders must not be null; an empty list leaves SelectedFolders null, as in the
      // other constructor.
      if (profile.Folders.Count > 0) {
        SelectedFolders = new CtlOutlookFolders.FolderInfo[profile.Folders.Count];
        for (var i = 0; i < profile.Folders.Count; i++) {
          var fld = profile.Folders[i];
          SelectedFolders[i] = new CtlOutlookFolders.FolderInfo(fld.EntryID, fld.StoreID, "", "");
        }
      }
      CompareAlgorithm = profile.CompareAlgorithm;
      // A property set (the templates of the automatic wizard) is taken as the custom list it
      // stands for, which the properties page can show.
      bool bPropset = profile.Searches[0].Selected == EPropsSelected.Propset;
      SelectedProps = bPropset ? EPropsSelected.Custom : profile.Searches[0].Selected;
      SelectedProps_ItemType = profile.ItemType;
      SelectedProps_CustomList = new CCompareProperties();
      // For a property set, the custom list is filled from the set's properties for the profile's
      // item type; otherwise it comes from the search's own custom list. Only the first search is
      // read, so the profile needs at least one.
      SelectedProps_CustomList.CopyFrom(bPropset ? profile.Searches[0].GetSelectedProps(profile.ItemType) : profile.Searches[0].CustomProps);
      OD = profile.OriginalDefinition;
      OD_ItemType = profile.ItemType;
      OD_FieldValue = new CProfileFieldValue();
      OD_FieldValue.CopyFrom(profile.FieldValue);
      Action = profile.Action;
      Action_ItemType = profile.ItemType;
      ActionSettings = new CProfileActionSettings();
      ActionSettings.CopyFrom(profile.ActionSettings);
      MergeItems = profile.MergeItems;
      DayRange = profile.DayRange.HasValue ? new uint?(profile.DayRange.Value) : null;
      ShowBeforeProcessing = profile.ShowBeforeProcessing;
    }

    public string SessionName { get; private set; }
    public EntryStoreID ActiveExplorerFolderID { get; private set; }
    public Redemption.rdoItemType? ItemType { get; set; }
    public bool SearchDL { get; set; }
    public bool SearchSeparatly { get; set; }
    public CtlOutlookFolders.FolderInfo[] SelectedFolders { get; set; }
    /// <summary>
    /// Guards against the null the constructors can leave, so loops over SelectedFolders can use
    /// this count.
    /// </summary>
    public int SelectedFoldersCount { get { if (SelectedFolders != null) { return SelectedFolders.Length; } return 0; } }
    public ECompareAlgorithm CompareAlgorithm { get; set; }
    public EPropsSelected SelectedProps { get; set; }
    public Redemption.rdoItemType? SelectedProps_ItemType { get; set; }
    public CCompareProperties SelectedProps_CustomList { get; set; }
    public EProfileOriginalDefinition OD { get; set; }
    public Redemption.rdoItemType? OD_ItemType { get; set; }
    public CProfileFieldValue OD_FieldValue { get; private set; }
    public EProfileAction Action { get; set; }
    public Redemption.rdoItemType? Action_ItemType { get; set; }
    public CProfileActionSettings ActionSettings { get; private set; }
    public uint? DayRange { get; set; }
    public bool MergeItems { get; set; }
    public bool ShowBeforeProcessing { get; set; }

    public CProfile ToProfile() {
      var ret = new CProfile();
      // ItemType.Value throws InvalidOperationException when no item type has been set, so one
      // must be chosen before this is called.
      ret.ItemType = ItemType.Value;
      ret.SearchSeparately = SearchSeparatly;
      ret.Folders.Clear();
      for (var i = 0; i < SelectedFoldersCount; i++) {
        var fld = SelectedFolders[i];
        // Folder path and name come from whatever the entries hold by now; entries built by the
        // constructors still carry empty strings unless replaced.
        ret.Folders.Add(new CProfileFolder(SessionName, fld.EntryID, fld.StoreID, fld.Path, fld.Name, null));
      }
      ret.Action = this.Action;
      ret.ActionSettings.CopyFrom(this.ActionSettings);
      ret.MergeItems = this.MergeItems;
      // Searches are reset before the first search is filled, so the selection and custom list
      // written below come after the reset; a null custom list leaves whatever the reset gave.
      ret.Searches_Reset2Default();
      ret.Searches[0].Selected = SelectedProps;
      if (SelectedProps_CustomList != null) {
        ret.Searches[0].CustomProps.CopyFrom(SelectedProps_CustomList);
      }
      ret.DayRange = (this.DayRange.HasValue ? new uint?(this.DayRange.Value) : null);
      ret.OriginalDefinition = this.OD;
      ret.FieldValue.CopyFrom(this.OD_FieldValue);
      ret.ShowBeforeProcessing = this.ShowBeforeProcessing;
      ret.SearchDL = SearchDL;
      ret.CompareAlgorithm = CompareAlgorithm;
      // Only ItemType sets the profile's item type; SelectedProps_ItemType, OD_ItemType and
      // Action_ItemType are not written, and the exception list always starts empty.
      ret.Exceptions.Clear();
      return ret;
    }
  }
}//ns
