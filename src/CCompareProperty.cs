using System;

namespace DuplicateRemover
{
    /// <summary>
    /// One compare property of an item type: its key ("Mail.Subject"), display name, how it is read
    /// (a MAPI tag, or a named property by GUID and numeric or string ID) and how it is compared
    /// and merged. The fields handed to CompareLib.dll mirror CCompareLib.TComparyProp.
    /// </summary>
    class CCompareProperty
    {
        private const string dbgMODULENAME = "CCompareProperty";

        /// <summary>
        /// Properties shown and compared side by side: in each pair the first comes before the
        /// second, and a search uses at most one of the two.
        /// </summary>
        private static readonly string[,] s_arPairs = new string[,]
        {
            { "Mail.Subject", "Mail.ConversationTopic" },
            { "Mail.SentOn", "Mail.ApproxSentOn" },
            { "Appointment.Start", "Appointment.ApproxStart" },
            { "Appointment.AllDayEventLike", "Appointment.AllDayEvent" },
        };

        public string Key { get; set; }
        public string Name { get; set; }
        public bool Default { get; set; }
        public bool Selected { get; set; }
        public int CmpGroup { get; set; }
        public ECompareMethod CmpMethod { get; set; }

        public int MAPIPropTag { get; set; }
        public string MAPINamedPropGUID { get; set; }
        public int MAPINamedPropIDn { get; set; }
        public string MAPINamedPropIDs { get; set; }
        public int MAPINamedPropType { get; set; }
        public int MAPIInterface { get; set; }

        public EMapiSubType MapiSubType { get; set; }
        public EOomType OOMType { get; set; }
        public EMergeMode MergeMode { get; set; }
        public EMergeFlags MergeFlags { get; set; }
        public int OrderInMergeForm { get; set; }

        public CCompareProperty()
        {
            Key = string.Empty;
            Name = string.Empty;
            Default = false;
            Selected = false;
            CmpGroup = 0;
            CmpMethod = ECompareMethod.cmDefault;
            MAPIPropTag = 0;
            MAPINamedPropGUID = string.Empty;
            MAPINamedPropIDn = 0;
            MAPINamedPropIDs = string.Empty;
            MAPINamedPropType = 0;
            MAPIInterface = 0;
            MapiSubType = EMapiSubType.mapiNone;
            OOMType = EOomType.oomUndefined;
            MergeMode = EMergeMode.mrgNone;
            MergeFlags = EMergeFlags.mgfDefault;
            OrderInMergeForm = 0;
        }

        public void CopyFrom(CCompareProperty other)
        {
            Key = other.Key;
            Name = other.Name;
            Default = other.Default;
            Selected = other.Selected;
            CmpGroup = other.CmpGroup;
            CmpMethod = other.CmpMethod;
            MAPIPropTag = other.MAPIPropTag;
            MAPINamedPropGUID = other.MAPINamedPropGUID;
            MAPINamedPropIDn = other.MAPINamedPropIDn;
            MAPINamedPropIDs = other.MAPINamedPropIDs;
            MAPINamedPropType = other.MAPINamedPropType;
            MAPIInterface = other.MAPIInterface;
            MapiSubType = other.MapiSubType;
            OOMType = other.OOMType;
            MergeMode = other.MergeMode;
            MergeFlags = other.MergeFlags;
            OrderInMergeForm = other.OrderInMergeForm;
        }

        /// <summary>
        /// The named property ID: a number (0x8208) goes to MAPINamedPropIDn, a string ("Keywords")
        /// to MAPINamedPropIDs; the other one is cleared. Reads back the string if set, else the
        /// number.
        /// </summary>
        public object MAPINamedPropID
        {
            get
            {
                if (!string.IsNullOrEmpty(MAPINamedPropIDs))
                    return MAPINamedPropIDs;
                return MAPINamedPropIDn;
            }
            set
            {
                if (value is string)
                {
                    MAPINamedPropIDs = (string)value;
                    MAPINamedPropIDn = 0;
                }
                else
                {
                    MAPINamedPropIDs = string.Empty;
                    MAPINamedPropIDn = (value == null) ? 0 : Convert.ToInt32(value);
                }
            }
        }

        /// <summary>
        /// Names the MAPI property read, so two keys reading one property (Start and ApproxStart)
        /// give the same value: the tag, or GUID, ID and type of a named property.
        /// </summary>
        public string MAPIPropKey
        {
            get
            {
                if (MAPIPropTag != 0)
                    return "T:" + MAPIPropTag.ToString("X8");
                return "N:" + (MAPINamedPropGUID ?? string.Empty).ToUpperInvariant() + ":"
                    + (!string.IsNullOrEmpty(MAPINamedPropIDs) ? "S:" + MAPINamedPropIDs : MAPINamedPropIDn.ToString("X8"))
                    + ":" + MAPINamedPropType.ToString("X4");
            }
        }

        /// <summary>
        /// The key without its item type prefix: "Appointment.Start" gives "Start".
        /// </summary>
        public string KeyNoPrefix
        {
            get
            {
                if (string.IsNullOrEmpty(Key))
                    return Key;
                int pos = Key.IndexOf('.');
                return (pos < 0) ? Key : Key.Substring(pos + 1);
            }
        }

        /// <summary>
        /// The name for alphabetical sorting, without leading marks such as "(" or "*".
        /// </summary>
        public string Name4Sort
        {
            get
            {
                string s = Name ?? string.Empty;
                int i = 0;
                while (i < s.Length && !char.IsLetterOrDigit(s[i]))
                    i++;
                return s.Substring(i);
            }
        }

        /// <summary>
        /// Reports whether the property is one of a pair and gives the two keys in display order.
        /// </summary>
        public bool GetPair(out string sProp1, out string sProp2)
        {
            for (int i = 0; i < s_arPairs.GetLength(0); i++)
            {
                if (Key == s_arPairs[i, 0] || Key == s_arPairs[i, 1])
                {
                    sProp1 = s_arPairs[i, 0];
                    sProp2 = s_arPairs[i, 1];
                    return true;
                }
            }
            sProp1 = null;
            sProp2 = null;
            return false;
        }

        /// <summary>
        /// True for a non-default property whose pair partner is a default one (Mail.Subject next
        /// to Mail.ConversationTopic): it can stand in for that default, so it is listed with the
        /// defaults.
        /// </summary>
        public bool DefaultLike
        {
            get
            {
                string sProp1, sProp2;
                if (Default || !GetPair(out sProp1, out sProp2))
                    return false;
                try
                {
                    CCompareProperty partner = Props.GetProperty(Key == sProp1 ? sProp2 : sProp1, true);
                    return partner != null && partner.Default;
                }
                catch (Exception ex)
                {
                    Globals.Log.Error(dbgMODULENAME + ".DefaultLike", ex, Key);
                    return false;
                }
            }
        }
    }
}
