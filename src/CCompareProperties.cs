/*
 * Keeps an ordered, 1-based collection of CCompareProperty objects whose Key values are unique,
 * with lookup by position or key, removal, insertion and deep copy. Add and Insert both refuse a
 * key that is already present, so every lookup can assume at most one match per key. Position
 * arguments and the index returned by FindIndex start at 1, and FindIndex uses 0 for "not found",
 * which no valid position can be. IsCmpGroupsEx scans the CmpGroup values of all or only selected
 * properties to tell whether they span more than one group, and DebugCheck logs properties whose
 * MAPI identification looks incomplete.
 */
using System;
using System.Collections.Generic;

namespace DuplicateRemover
{
    class CCompareProperties
    {
        private List<CCompareProperty> m_list;

        public CCompareProperties()
        {
            m_list = new List<CCompareProperty>();
        }

        /// <summary>
        /// Rebuilds this list from others: each source property is copied into a new
        /// CCompareProperty and appended through Add, whose default -1 leaves the copied CmpGroup
        /// as it is.
        /// </summary>
        public void CopyFrom(CCompareProperties others)
        {
            m_list.Clear();
            for (int i = 1; i <= others.Count; ++i) // 1-bound !!!
            {
                CCompareProperty oCopy = new CCompareProperty();
                oCopy.CopyFrom(others[i]);
                Add(oCopy);
            }
        }

        public void Clear()
        {
            m_list.Clear();
        }

        public int Count
        {
            get { return m_list.Count; }
        }

        public CCompareProperty this[int nIndex]
        {
            get
            {
                // Index 1 maps to m_list[0]; 0 or Count+1 throw ArgumentOutOfRangeException from
                // the List indexer.
                return m_list[nIndex - 1]; // 1-bound !!!
            }
        }

        /// <summary>
        /// Strict key lookup: unlike Find, a missing key throws instead of returning null.
        /// </summary>
        public CCompareProperty this[string sKey]
        {
            get
            {
                foreach (CCompareProperty oProp in m_list)
                {
                    if (oProp.Key == sKey)
                    {
                        return oProp;
                    }
                }
                throw new Exception("Key(" + sKey + ") not found");
            }
        }

        public CCompareProperty Find(string sKey)
        {
            try
            {
                foreach (CCompareProperty oProp in m_list)
                {
                    if (oProp.Key == sKey)
                    {
                        return oProp;
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the 1-based position of sKey, e.g. the third property gives 3, or 0 when the key
        /// is absent; Remove(string) and RemoveSafe(string) test for that 0.
        /// </summary>
        public int FindIndex(string sKey)
        {
            for (int i = 0; i < m_list.Count; ++i)
            {
                if (m_list[i].Key == sKey)
                {
                    return i + 1; // 1-bound !!!
                }
            }
            return 0;
        }
          
        public void Remove(int nIndex)
        {
            m_list.RemoveAt(nIndex - 1);
        }

        public void Remove(string sKey)
        {
            int iKey = FindIndex(sKey);
            if (iKey == 0)
            {
                throw new Exception("Key(" + sKey + ") not found");
            }
            Remove(iKey);
        }

        // safe versions - exceptions will not propagate

        public void RemoveSafe(int nIndex)
        {
            try
            {
                Remove(nIndex);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike Remove(string), an absent key is a silent no-op here.
        /// </summary>
        public void RemoveSafe(string sKey)
        {
            try
            {
                int iKey = FindIndex(sKey);
                if (iKey != 0)
                {
                    Remove(iKey);
                }
            }
            catch
            {
            }
        }

        // iIndex >= 1
        public bool Insert(CCompareProperty prop, int iIndex)
        {
            // Duplicate keys are refused with false and the list is left unchanged; iIndex 1
            // inserts at the front and Count+1 appends.
            if (Find(prop.Key) != null)
            {
                return false;
            }
            m_list.Insert(iIndex - 1, prop);
            return true;
        }

        // nCmpGroup == -1 means do not set 
        public bool Add(CCompareProperty oProp, int nCmpGroup = -1)
        {
            if (Find(oProp.Key) != null)
            {
                return false;
            }
            // The -1 sentinel keeps whatever CmpGroup the property already carries; any other
            // value overwrites it before the property is stored.
            if (nCmpGroup != -1)
            {
                oProp.CmpGroup = nCmpGroup;
            }
            m_list.Add(oProp);
            return true;
        }

        public CCompareProperty Add(string sPropertyName, bool bDefault, string sKey)
        {
            CCompareProperty prop = null;

            prop = new CCompareProperty();

            prop.Key = sKey;
            prop.Name = sPropertyName;
            prop.Default = bDefault;
            // A duplicate key is logged and reported to the caller as a null return rather than an
            // exception.
            if (!Add(prop))
            {
                Globals.Log.Error("CCompareProperties.Add", 0, "Cant add property", sKey);
                prop = null;
            }

            return prop;
        }

        public void DebugCheck()
        {
            foreach (CCompareProperty oProp in m_list)
            {
                // A zero tag marks a named property, which needs a GUID and either a string ID or
                // a non-zero numeric ID; problems are only logged, nothing is thrown or changed.
                if (oProp.MAPIPropTag == 0)
                {
                    if (oProp.MAPINamedPropGUID.Length == 0)
                    {
                        Globals.Log.Error("CCompareProperties.DebugCheck", 0, "MAPINamedPropGUID is empty", oProp.Key);
                    }
                    if (oProp.MAPINamedPropIDs.Length == 0 && oProp.MAPINamedPropIDn == 0)
                    {
                        Globals.Log.Error("CCompareProperties.DebugCheck", 0, 
                            "MAPINamedPropIDs is empty AND MAPINamedPropIDn == 0", oProp.Key);
                    }
                }
            }
        }

        public bool IsCmpGroups(bool bOnlySelected)
        {
            int iGroupFirst = -1, iGroupLast = -1;
            return IsCmpGroupsEx(bOnlySelected, out iGroupFirst, out iGroupLast);
        }

        /// <summary>
        /// Computes the smallest and largest CmpGroup among the scanned properties and returns true
        /// when they differ. Example: selected groups 2, 0, 2 give first 0 and last 2, so true; all
        /// in group 1 gives 1 and 1, so false. With no property scanned both outputs stay -1 and
        /// the result is false.
        /// </summary>
        public bool IsCmpGroupsEx(bool bOnlySelected, out int iGroupFirst, out int iGroupLast)
        {
            bool bFirst = true;
            iGroupFirst = iGroupLast = -1;

            foreach (CCompareProperty oProp in m_list)
            {
                Globals.Log.Assert(oProp.CmpGroup >= 0, "CCompareProperties.IsCmpGroups", "oProp.CmpGroup >= 0");
                if (bOnlySelected && !oProp.Selected)
                {
                    continue;
                }
                if (bFirst)
                {
                    iGroupFirst = oProp.CmpGroup;
                    iGroupLast = oProp.CmpGroup;
                    bFirst = false;
                }
                else
                {
                    if (iGroupLast < oProp.CmpGroup)
                    {
                        iGroupLast = oProp.CmpGroup;
                    }
                    if (iGroupFirst > oProp.CmpGroup)
                    {
                        iGroupFirst = oProp.CmpGroup;
                    }
                }
            }

            return iGroupFirst != iGroupLast;
        }
    }
}
