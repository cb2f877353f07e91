/*
 * Tallies per-folder outcome counts for scan results: originals and duplicates by
 * EFoundItemResult, and distribution lists by processed state and duplicate members. DKStats keeps
 * one DKStats4Folder per folder key in list order plus a dictionary for lookup. Refresh rebuilds
 * the counts from a CFoundGroupsCollection or a single CFoundGroups, routing each original,
 * duplicate and list to the stats of its folder, and GetSummaryStats and GetSummaryDuplicates fold
 * them into one figure. Errors during a refresh are logged and swallowed, so the counts may be
 * partial afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using Redemption;

namespace DuplicateRemover
{
    class DKStats4Items
    {
        public int Total;
        public int Processed;
        public int Dismissed;
        public int Errors;
        public int Modified;
        /// <summary>
        /// Derived rather than stored: Total 10 with 6 processed, 1 dismissed and 2 errors gives 1
        /// skipped. Items whose result adds nothing to Processed, Dismissed or Errors, such as
        /// None, land here; Modified is not part of the sum.
        /// </summary>
        public int Skipped { get { return Total - Processed - Dismissed - Errors; } }

        public DKStats4Items()
        {
            Clear();
        }
        public void Clear() 
        {
            Total = Processed = Dismissed = Errors = Modified = 0; 
        }
        /// <summary>
        /// Adds other field by field into this instance; other is not changed.
        /// </summary>
        public void Add(DKStats4Items other) 
        {
            Total += other.Total;
            Processed += other.Processed;
            Dismissed += other.Dismissed;
            Errors += other.Errors;
            Modified += other.Modified;
        }
    }

    class DKStats4DLs
    {
        public int Total;
        public int DuplicateMemebers;
        public int Processed;
        public int DeletedMemebers;

        public DKStats4DLs()
        {
            Clear();
        }
        public void Clear()
        {
            Total = Processed = DuplicateMemebers = DeletedMemebers = 0;
        }
        public void Add(DKStats4DLs other)
        {
            Total += other.Total;
            Processed += other.Processed;
            DuplicateMemebers += other.DuplicateMemebers;
            DeletedMemebers += other.DeletedMemebers;
        }
    }

    /// <summary>
    /// Groups the original, duplicate and list counters for one folder; folder is null when the
    /// object is a summary built by GetSummaryStats.
    /// </summary>
    class DKStats4Folder
    {
        public CFoundFolder folder { get; private set;}
        public DKStats4Items originals { get; private set; }
        public DKStats4Items duplicates { get; private set; }
        public DKStats4DLs DLs { get; private set; }

        public DKStats4Folder(CFoundFolder folder)
        {
            this.folder = folder;
            originals = new DKStats4Items();
            duplicates = new DKStats4Items();
            DLs = new DKStats4DLs();
        }
        public void Add(DKStats4Folder other)
        {
            this.originals.Add(other.originals);
            this.duplicates.Add(other.duplicates);
            this.DLs.Add(other.DLs);
        }
        public void Clear()
        {
            this.originals.Clear();
            this.duplicates.Clear();
            this.DLs.Clear();
        }
    }

	// Here stats for COne (or multifolder) COneGroups list
    class DKStats
    {
        private const string MODULENAME = "DKStats";
        private List<DKStats4Folder> m_lst;
        private Dictionary<string, DKStats4Folder> m_map;


        public int Count { get { return m_lst.Count; } }
        public DKStats4Folder this[int i] { get { return m_lst[i]; } }
        public DKStats() 
        { 
            m_lst = new List<DKStats4Folder>(); 
            m_map = new Dictionary<string, DKStats4Folder>(); 
        }
        public void Clear() 
        { 
            m_lst.Clear();
            m_map.Clear();
        }

        /// <summary>
        /// Callers only reach this after Find returned null for the key, so the list and dictionary
        /// stay one-to-one.
        /// </summary>
        private DKStats4Folder Add(CFoundFolder folder)
        {
            var newStats = new DKStats4Folder(folder);
            m_lst.Add(newStats);
            m_map[folder.Key] = newStats;
            return newStats;
        }

        /// <summary>
        /// Returns null, not an exception, when no stats exist for keyFolder.
        /// </summary>
        public DKStats4Folder Find(string keyFolder)
        {
            DKStats4Folder stats;
            if (!m_map.TryGetValue(keyFolder, out stats))
            {
                return null;
            }
            return stats;
        }

        /// <summary>
        /// With one folder the stored object itself is returned, so changes to it alter these
        /// stats; with several, a new object with folder null holds the sums, e.g. 3 and 4
        /// duplicates become 7.
        /// </summary>
        public DKStats4Folder GetSummaryStats()
        {
            if (m_lst.Count == 0)
            {
                return null;
            }
            else if (m_lst.Count == 1)
            {
                return m_lst[0];
            }
            else 
            {
                DKStats4Folder newStats = new DKStats4Folder(null);
                foreach (var stats in m_lst)
                {
                    newStats.Add(stats);
                }
                return newStats;
            }
        }
        public int GetSummaryDuplicates()
        {
            int cDLDupMembers = 0;
            return GetSummaryDuplicates(out cDLDupMembers);
        }
        /// <summary>
        /// Returns the total duplicate items over all folders and puts the total duplicate list
        /// members in cDLDupMembers; both are 0 when nothing has been refreshed.
        /// </summary>
        public int GetSummaryDuplicates(out int cDLDupMembers)
        {
            if (m_lst.Count == 0)
            {
                cDLDupMembers = 0;
                return 0;
            }
            else if (m_lst.Count == 1)
            {
                cDLDupMembers = m_lst[0].DLs.DuplicateMemebers;
                return m_lst[0].duplicates.Total;
            }
            else
            {
                int ret = 0;
                cDLDupMembers = 0;
                foreach (var stats in m_lst)
                {
                    ret += stats.duplicates.Total;
                    cDLDupMembers += stats.DLs.DuplicateMemebers;
                }
                return ret;
            }
        }

        public void Refresh(CFoundGroupsCollection colGroups)
        {
            try
            {
                // Everything is cleared first, so folders no longer in colGroups disappear;
                // calling Refresh(CFoundGroups) directly only resets the folders of that one
                // result.
                this.Clear(); // cleanup our stats
                for (int i = 0; i < colGroups.Count; ++i)
                {
                    Refresh(colGroups[i]);
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error("DKStats.Refresh", e);
            }
        }

        public void Refresh(CFoundGroups groups)
        {  
            try
            {
                // A single-folder result sends every item and list to the stats of Folder(0)
                // without checking each item's own folder key.
                if (!groups.IsMultiFolder)
                {
                    var folder = groups.Folder(0);

                    var stats = Find(folder.Key);
                    if (stats != null)
                    {
                        // Existing stats are reset rather than replaced, keeping the folder's
                        // place in the list.
                        stats.Clear();
                    }
                    else
                    {
                        stats = Add(folder);
                    }
                    // Each group contributes one original and all of its duplicates.
                    for (int i = 0; i < groups.Count; ++i)
                    {
                        CFoundGroup oGroup = groups[i];
                        AddOriginalStats(stats, oGroup.Original);
                        for (int j = 0; j < oGroup.Duplicates.Count; ++j)
                        {
                            AddDuplicateStats(stats, oGroup.Duplicates[j]);
                        }
                    }

                    for (int i = 0; i < groups.DLs.Count; ++i)
                    {
                        CFoundDL oDL = groups.DLs[i];
                        AddDLStats(stats, oDL);
                    }
                }
                else // more than one folder
                {
                    // First create empty stats for all folders (order of creation is eq. to order of folders)
                    for (int i = 0; i < groups.FolderCount; ++i)
                    {
                        var folder = groups.Folder(i);
                        var stats = Find(folder.Key);
                        if (stats != null)
                        {
                            stats.Clear();
                        }
                        else
                        {
                            stats = Add(folder);
                        }
                    }

                    // Because every folder already has stats, a missing key below means an item
                    // points to a folder not in groups; the assert records it and only that item
                    // is skipped, via continue.
                    for (int i = 0; i < groups.Count; ++i)
                    {
                        CFoundGroup oGroup = groups[i];
                        DKStats4Folder stats = null;
                        {
                            stats = Find(oGroup.Original.FolderKey);
                            if (stats == null)
                            {
                                Globals.Log.Assert(false, MODULENAME + ".Refresh", "OriginalFolder");
                                continue;
                            }
                        }
                        AddOriginalStats(stats, oGroup.Original);
                        for (int j = 0; j < oGroup.Duplicates.Count; ++j)
                        {
                            CFoundItem oItem = oGroup.Duplicates[j];
                            {
                                // stats is reassigned per duplicate, so each duplicate counts in
                                // its own folder, which may differ from the original's; continue
                                // here skips just that duplicate.
                                stats = Find(oItem.FolderKey);
                                if (stats == null)
                                {
                                    Globals.Log.Assert(false, MODULENAME + ".Refresh", "DuplicateFolder");
                                    continue;
                                }
                            }
                            AddDuplicateStats(stats, oItem);
                        }
                    }

                    for (int i = 0; i < groups.DLs.Count; ++i)
                    {
                        CFoundDL oDL = groups.DLs[i];
                        DKStats4Folder stats = null;
                        {
                            // Lists are routed by FolderKey, built from their folder entry ID and
                            // store ID.
                            stats = Find(oDL.FolderKey);
                            if (stats == null)
                            {
                                Globals.Log.Assert(false, MODULENAME + ".Refresh", "DLFolder");
                                continue;
                            }
                        }
                        AddDLStats(stats, oDL);
                    }
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error("DKStats.Refresh", e);
            }
        }


        /// <summary>
        /// Originals count as processed only with ProcessedAsOriginal; Processed, Conflict and
        /// Skipped are asserted as impossible here and counted only in Total, and the five error
        /// results all add to Errors.
        /// </summary>
        private void AddOriginalStats(DKStats4Folder stats, CFoundItem original)
        {
            stats.originals.Modified += original.ModifyCount;
            stats.originals.Total++;

            switch (original.Result)
            {
                case EFoundItemResult.ErrorBackup:
                case EFoundItemResult.ErrorMerge:
                case EFoundItemResult.ErrorFatal:
                case EFoundItemResult.ErrorOpen:
                case EFoundItemResult.Error:
                    stats.originals.Errors++;
                    break;
                case EFoundItemResult.Processed:
                    Globals.Log.Assert(false, MODULENAME + ".AddOriginalStats", "1");
                    break;
                case EFoundItemResult.ProcessedAsOriginal:
                    stats.originals.Processed++;
                    break;
                case EFoundItemResult.Dismissed:
                    stats.originals.Dismissed++;
                    break;
                case EFoundItemResult.Conflict:
                case EFoundItemResult.Skipped:
                    Globals.Log.Assert(false, MODULENAME + ".AddOriginalStats", "2");
                    break;
                case EFoundItemResult.None:
                    break;
                default:
                    Globals.Log.Assert(false, MODULENAME + ".AddOriginalStats", "3");
                    break;
            }
        }
        /// <summary>
        /// Mirror of AddOriginalStats with the roles swapped: a duplicate counts as processed only
        /// with Processed, and ProcessedAsOriginal is the asserted case.
        /// </summary>
        private void AddDuplicateStats(DKStats4Folder stats, CFoundItem duplicate)
        {
            stats.duplicates.Modified += duplicate.ModifyCount;
            stats.duplicates.Total++;

            switch (duplicate.Result)
            {
                case EFoundItemResult.ErrorBackup:
                case EFoundItemResult.ErrorMerge:
                case EFoundItemResult.ErrorFatal:
                case EFoundItemResult.ErrorOpen:
                case EFoundItemResult.Error:
                    stats.duplicates.Errors++;
                    break;
                case EFoundItemResult.Processed:
                    stats.duplicates.Processed++;
                    break;
                case EFoundItemResult.ProcessedAsOriginal:
                    Globals.Log.Assert(false, MODULENAME + ".AddDuplicateStats", "1");
                    break;
                case EFoundItemResult.Dismissed:
                    stats.duplicates.Dismissed++;
                    break;
                case EFoundItemResult.Conflict:
                case EFoundItemResult.Skipped:
                    Globals.Log.Assert(false, MODULENAME + ".AddDuplicateStats", "2");
                    break;
                case EFoundItemResult.None:
                    break;
                default:
                    Globals.Log.Assert(false, MODULENAME + ".AddDuplicateStats", "3");
                    break;
            }
        }

        /// <summary>
        /// Expects MemberDups to be set. A processed list with 3 duplicate members adds 1 to Total
        /// and Processed and 3 to both DuplicateMemebers and DeletedMemebers; unprocessed, it adds
        /// 1 to Total and 3 to DuplicateMemebers only.
        /// </summary>
        private void AddDLStats(DKStats4Folder stats, CFoundDL dl)
        {
            stats.DLs.Total++;
            stats.DLs.Processed += (dl.Processed ? 1 : 0);
            stats.DLs.DuplicateMemebers += dl.MemberDups.Count;
            stats.DLs.DeletedMemebers += (dl.Processed ? dl.MemberDups.Count : 0);
        }
    }
}
