using System;
using System.Globalization;
using JaldaRel.IO;
using Redemption;

namespace DuplicateRemover
{
    static partial class MergeDR
    {
        private const string dbgMODULENAME = "MergeDR";

        //*************************************************
        // merge logging
        //*************************************************

        /// <summary>
        /// Level at which the lines of a merge log go to Globals.Log: Min for real merges (written
        /// at the default log level), Full for previews (written only when the log is at Full).
        /// None keeps the lines out of the log file; g_sLastMergeLog still gets them.
        /// </summary>
        private static Log.ELevel m_nMergeLogLevel = Log.ELevel.Min;

        /// <summary>
        /// Header line of the merge in progress. It is written with the first body line
        /// (m_bMergeLogBody), or joined with the result when the merge logged nothing else.
        /// </summary>
        private static string m_sMergeLogHeader;

        private const string MERGELOG_INDENT = "    ";

        /// <summary>
        /// Opens the log of one merge: Item1 is the original that receives the data, Item2 the
        /// duplicate. g_sLastMergeLog starts again with the header of this merge.
        /// </summary>
        private static void MergeLogStart(object Item1, object Item2, EMergeItemsMode nMode)
        {
            m_bMergeLogBody = false;
            m_sMergeLogHeader = "Merge(" + nMode.ToString() + "): original " + MergeLogItem2Str(Item1) + " <- duplicate " + MergeLogItem2Str(Item2);
            g_sLastMergeLog = m_sMergeLogHeader;
        }

        /// <summary>
        /// Closes the log of one merge with the final mode and result.
        /// </summary>
        private static void MergeLogEnd(EMergeItemsMode nMode, EMergeItemsResult res)
        {
            string sEnd = "Result(" + nMode.ToString() + ") = " + res.ToString();
            if (m_bMergeLogBody)
            {
                MergeLogWrite(sEnd, false);
            }
            else
            {
                // nothing was logged between start and end: one line for the whole merge
                g_sLastMergeLog = "";
                MergeLogWrite((m_sMergeLogHeader != null ? m_sMergeLogHeader + ": " : "") + sEnd, false);
            }
            m_bMergeLogBody = false;
            m_sMergeLogHeader = null;
        }

        private static void MergeLogComments(string s)
        {
            MergeLogWrite("// " + SafeString(s), true);
        }

        /// <summary>
        /// Logs what the merge did with one field. v1 is the original's value (for mlaSet the value
        /// taken), v2 the duplicate's (for mlaReplace the new value), v3 the result of mlaMerge /
        /// mlaConflict. Values not given (trailing nulls) are left out; strings are quoted unless
        /// a mlfDontQuoteVn flag says otherwise. Values with line breaks, or mlfForceMultiline,
        /// put each value on its own line.
        /// </summary>
        private static void MergeLogAction(string sAction, EMergeLogAction nAction, object v1 = null, object v2 = null, object v3 = null, string sComment = null, EMergeLogActionFlags nFlags = EMergeLogActionFlags.mlfDefault)
        {
            string sVerb;
            string[] arLabels;
            switch (nAction)
            {
                case EMergeLogAction.mlaSet:
                    sVerb = "Set";
                    arLabels = new string[] { "", "", "" };
                    break;
                case EMergeLogAction.mlaReplace:
                    sVerb = "Replace";
                    arLabels = new string[] { "old=", "new=", "" };
                    break;
                case EMergeLogAction.mlaLeave:
                    sVerb = "Leave";
                    arLabels = new string[] { "original=", "duplicate=", "" };
                    break;
                case EMergeLogAction.mlaMerge:
                    sVerb = "Merge";
                    arLabels = new string[] { "original=", "duplicate=", "merged=" };
                    break;
                case EMergeLogAction.mlaConflict:
                    sVerb = "Conflict";
                    arLabels = new string[] { "original=", "duplicate=", "result=" };
                    break;
                default:
                    sVerb = "Action(" + nAction.ToString() + ")";
                    arLabels = new string[] { "", "", "" };
                    break;
            }

            object[] arValues = new object[] { v1, v2, v3 };
            EMergeLogActionFlags[] arNoQuote = new EMergeLogActionFlags[] { EMergeLogActionFlags.mlfDontQuoteV1, EMergeLogActionFlags.mlfDontQuoteV2, EMergeLogActionFlags.mlfDontQuoteV3 };
            // a null before a given value is shown as empty, trailing nulls are left out
            int nCount = arValues.Length;
            while (nCount > 0 && arValues[nCount - 1] == null)
                nCount--;

            string[] arParts = new string[nCount];
            bool bMultiline = (nFlags & EMergeLogActionFlags.mlfForceMultiline) == EMergeLogActionFlags.mlfForceMultiline;
            for (int i = 0; i < nCount; i++)
            {
                string s = MergeLogValue2Str(arValues[i], (nFlags & arNoQuote[i]) != arNoQuote[i]);
                if (s.IndexOf('\n') >= 0)
                    bMultiline = true;
                arParts[i] = arLabels[i] + s;
            }

            string sLine = SafeString(sAction).Trim() + ": " + sVerb;
            if (bMultiline)
            {
                if (!IsEmptyString(sComment))
                    sLine += " (" + sComment + ")";
                for (int i = 0; i < nCount; i++)
                    sLine += "\r\n" + MERGELOG_INDENT + arParts[i].Replace("\r\n", "\n").Replace("\n", "\r\n" + MERGELOG_INDENT);
            }
            else
            {
                if (nCount > 0)
                    sLine += " " + String.Join(", ", arParts);
                if (!IsEmptyString(sComment))
                    sLine += " (" + sComment + ")";
            }
            MergeLogWrite(sLine, true);
        }

        /// <summary>
        /// Adds one line to g_sLastMergeLog and writes it to Globals.Log at m_nMergeLogLevel. A
        /// body line first writes the pending header of the merge.
        /// </summary>
        private static void MergeLogWrite(string sLine, bool bBody)
        {
            if (bBody && !m_bMergeLogBody)
            {
                m_bMergeLogBody = true;
                if (m_sMergeLogHeader != null)
                    MergeLogWriteLog(m_sMergeLogHeader);
            }
            if (bBody)
                sLine = MERGELOG_INDENT + sLine.Replace("\r\n", "\r\n" + MERGELOG_INDENT);
            g_sLastMergeLog = IsEmptyString(g_sLastMergeLog) ? sLine : g_sLastMergeLog + "\r\n" + sLine;
            MergeLogWriteLog(sLine);
        }

        private static void MergeLogWriteLog(string sLine)
        {
            string sFrom = dbgMODULENAME + ".MergeLog";
            switch (m_nMergeLogLevel)
            {
                case Log.ELevel.Min:
                    Globals.Log.Info1(sFrom, sLine);
                    break;
                case Log.ELevel.Average:
                    Globals.Log.Info2(sFrom, sLine);
                    break;
                case Log.ELevel.Full:
                    Globals.Log.Info3(sFrom, sLine);
                    break;
                default:
                    // None: the merge log stays out of the log file
                    break;
            }
        }

        private static string MergeLogValue2Str(object v, bool bQuote)
        {
            if (v is DateTime)
                return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (v == null || v is string)
            {
                // strings (and a missing value in front of a given one) are quoted
                string s = SafeString((string)v);
                return bQuote ? "\"" + s + "\"" : s;
            }
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Names a merged item in the log: the subject (display name of a preview contact) and its
        /// entry id.
        /// </summary>
        private static string MergeLogItem2Str(object oItem)
        {
            try
            {
                if (oItem == null)
                    return "(null)";
                PreviewContact oPreview = oItem as PreviewContact;
                if (oPreview != null)
                    return "\"" + oPreview.DisplayName + "\" [" + SafeString(oPreview.EntryID) + "]";
                RDOMail oMail = oItem as RDOMail;
                if (oMail != null)
                    return "\"" + SafeString(oMail.Subject) + "\" [" + SafeString(oMail.EntryID) + "]";
                return oItem.ToString();
            }
            catch (Exception e)
            {
                Globals.Log.Error(dbgMODULENAME + ".MergeLogItem2Str", e);
                return "(error)";
            }
        }

        //*************************************************
        // string helpers
        //*************************************************

        /// <summary>
        /// null becomes "", so the result can be used with .Length and .Trim().
        /// </summary>
        private static string SafeString(string s)
        {
            return (s == null) ? string.Empty : s;
        }

        /// <summary>
        /// Trims the characters of sChars from both ends; null gives "".
        /// </summary>
        private static string SafeTrimEx(string s, string sChars)
        {
            return SafeString(s).Trim(SafeString(sChars).ToCharArray());
        }

        /// <summary>
        /// Like Substring(nStart, nLength), but clipped to the string: never throws, null gives "".
        /// </summary>
        private static string SafeSubstring(string s, int nStart, int nLength)
        {
            s = SafeString(s);
            if (nStart < 0)
                nStart = 0;
            if (nStart >= s.Length || nLength <= 0)
                return "";
            if (nLength > s.Length - nStart)
                nLength = s.Length - nStart;
            return s.Substring(nStart, nLength);
        }

        // OlSensitivity values
        private static string Sensitivity2Str(int n)
        {
            switch (n)
            {
                case 0:
                    return "Normal";
                case 1:
                    return "Personal";
                case 2:
                    return "Private";
                case 3:
                    return "Confidential";
            }
            return "UnknownSensitivity(" + n.ToString() + ")";
        }

        // OlImportance values
        private static string Importance2Str(int n)
        {
            switch (n)
            {
                case (int)rdoImportance.olImportanceLow:
                    return "Low";
                case (int)rdoImportance.olImportanceNormal:
                    return "Normal";
                case (int)rdoImportance.olImportanceHigh:
                    return "High";
            }
            return "UnknownImportance(" + n.ToString() + ")";
        }

        /// <summary>
        /// Gender as shown to the user and in the merge log; an unspecified gender is "", so it
        /// counts as an empty field (Globals.Gender2Str is this one).
        /// </summary>
        public static string Gender2Str(rdoGender g)
        {
            switch (g)
            {
                case rdoGender.olUnspecified:
                    return "";
                case rdoGender.rdoFemale:
                    return "Female";
                case rdoGender.rdoMale:
                    return "Male";
            }
            return "UnknownGender(" + ((int)g).ToString() + ")";
        }

        /// <summary>
        /// Calendar label name without its "elb" prefix, e.g. elbMustAttend gives "MustAttend".
        /// </summary>
        private static string EventLabel2Str(OlEventLabelX n)
        {
            if (Enum.IsDefined(typeof(OlEventLabelX), n))
                return n.ToString().Substring("elb".Length);
            return "UnknownLabel(" + ((int)n).ToString() + ")";
        }

        private static string RecurrenceType2Str(rdoRecurrenceType t)
        {
            switch (t)
            {
                case rdoRecurrenceType.rdoRecursDaily:
                    return "Daily";
                case rdoRecurrenceType.rdoRecursWeekly:
                    return "Weekly";
                case rdoRecurrenceType.rdoRecursMonthly:
                    return "Monthly";
                case rdoRecurrenceType.rdoRecursMonthNth:
                    return "MonthNth";
                case rdoRecurrenceType.rdoRecursYearly:
                    return "Yearly";
                case rdoRecurrenceType.rdoRecursYearNth:
                    return "YearNth";
            }
            return "UnknownRecurrence(" + ((int)t).ToString() + ")";
        }

        /// <summary>
        /// Name of a recipient type; the numbers mean different things per item type (Outlook's
        /// OlMeetingRecipientType, OlTaskRecipientType, OlJournalRecipientType, OlMailRecipientType).
        /// </summary>
        private static string RecipientType2Str(int n, rdoItemType nItemType)
        {
            switch (nItemType)
            {
                case rdoItemType.olAppointmentItem:
                    switch (n)
                    {
                        case 0:
                            return "Organizer";
                        case 1:
                            return "Required";
                        case 2:
                            return "Optional";
                        case 3:
                            return "Resource";
                    }
                    break;
                case rdoItemType.olTaskItem:
                    switch (n)
                    {
                        case 2:
                            return "Update";
                        case 3:
                            return "FinalStatus";
                    }
                    break;
                case rdoItemType.olJournalItem:
                    if (n == 1)
                        return "AssociatedContact";
                    break;
                default:
                    switch (n)
                    {
                        case (int)rdoMailRecipientType.olOriginator:
                            return "Originator";
                        case 1:
                            return "To";
                        case 2:
                            return "CC";
                        case 3:
                            return "BCC";
                    }
                    break;
            }
            return "Type" + n.ToString();
        }

        /// <summary>
        /// All recipients of the item for the log: "Type=Name &lt;Address&gt;; ...".
        /// </summary>
        private static string Recipients2Str(RDOMail oItem, rdoItemType nItemType)
        {
            string sResult = "";
            RDORecipients oRecipients = null;
            try
            {
                oRecipients = oItem.Recipients;
                for (int i = 1; i <= oRecipients.Count; i++)
                {
                    RDORecipient oRecipient = oRecipients.Item(i);
                    string sName = SafeString(oRecipient.Name);
                    string sAddress = SafeString(oRecipient.Address);
                    sResult += (sResult.Length > 0 ? "; " : "") + RecipientType2Str(oRecipient.Type, nItemType) + "=" + sName +
                        ((sAddress.Length > 0 && StrComp(sName, sAddress, true) != 0) ? " <" + sAddress + ">" : "");
                    Globals.ReleaseCOM(oRecipient, true);
                }
            }
            catch (Exception e)
            {
                Globals.Log.Error(dbgMODULENAME + ".Recipients2Str", e);
            }
            finally
            {
                Globals.ReleaseCOM(oRecipients, true);
            }
            return sResult;
        }

        /// <summary>
        /// True when the two dates are less than a day apart (the same day seen from different
        /// time zones, as happens with all-day birthdays and anniversaries).
        /// </summary>
        private static bool IsApproxDates(DateTime dt1, DateTime dt2)
        {
            return Math.Abs((dt1 - dt2).TotalHours) < 24;
        }

        /// <summary>
        /// Rounds to the nearest midnight: before noon to the same date, from noon on to the next.
        /// </summary>
        private static DateTime RoundToNearestDate(DateTime dt)
        {
            return (dt.TimeOfDay.TotalHours < 12) ? dt.Date : dt.Date.AddDays(1);
        }

        /// <summary>
        /// Short form used by the contact preview: with the defaults it merges like the
        /// (sceTextCompare, false, false, true) calls of the Outlook merge, with sCleanTrash like
        /// their (…, true, false, false) calls: items are trimmed and empty items dropped.
        /// bIgnoreCase = false makes a plain text compare case-sensitive (sceBinaryCompare); the
        /// other modes keep their own rule, so the preview merges as the Outlook merge does.
        /// </summary>
        private static bool MergePropStrList(ref string sItems, string sItems2, string sSeparator, EStrCompEx nCompare = EStrCompEx.sceTextCompare, bool sCleanTrash = false, bool bIgnoreCase = true)
        {
            if (!bIgnoreCase && nCompare == EStrCompEx.sceTextCompare)
                nCompare = EStrCompEx.sceBinaryCompare;
            sItems = SafeString(sItems);
            return MergePropStrList(ref sItems, SafeString(sItems2), sSeparator, nCompare, sCleanTrash, false, !sCleanTrash);
        }

        /// <summary>
        /// Reads (bRead, returns the value, never null) or writes (returns sValue) one phone number
        /// of the contact.
        /// </summary>
        private static string MergePropContactPhones_ReadWrite_(RDOContactItem oItem, EContactPhoneProp nProp, bool bRead, string sValue)
        {
            switch (nProp)
            {
                case EContactPhoneProp.cppAssistant:
                    if (bRead) sValue = oItem.AssistantTelephoneNumber; else oItem.AssistantTelephoneNumber = sValue;
                    break;
                case EContactPhoneProp.cppBusiness:
                    if (bRead) sValue = oItem.BusinessTelephoneNumber; else oItem.BusinessTelephoneNumber = sValue;
                    break;
                case EContactPhoneProp.cppBusiness2:
                    if (bRead) sValue = oItem.Business2TelephoneNumber; else oItem.Business2TelephoneNumber = sValue;
                    break;
                case EContactPhoneProp.cppBusinessFax:
                    if (bRead) sValue = oItem.BusinessFaxNumber; else oItem.BusinessFaxNumber = sValue;
                    break;
                case EContactPhoneProp.cppCallback:
                    if (bRead) sValue = oItem.CallbackTelephoneNumber; else oItem.CallbackTelephoneNumber = sValue;
                    break;
                case EContactPhoneProp.cppCar:
                    if (bRead) sValue = oItem.CarTelephoneNumber; else oItem.CarTelephoneNumber = sValue;
                    break;
                case EContactPhoneProp.cppCompany:
                    if (bRead) sValue = oItem.CompanyMainTelephoneNumber; else oItem.CompanyMainTelephoneNumber = sValue;
                    break;
                case EContactPhoneProp.cppHome:
                    if (bRead) sValue = oItem.HomeTelephoneNumber; else oItem.HomeTelephoneNumber = sValue;
                    break;
                case EContactPhoneProp.cppHome2:
                    if (bRead) sValue = oItem.Home2TelephoneNumber; else oItem.Home2TelephoneNumber = sValue;
                    break;
                case EContactPhoneProp.cppHomeFax:
                    if (bRead) sValue = oItem.HomeFaxNumber; else oItem.HomeFaxNumber = sValue;
                    break;
                case EContactPhoneProp.cppISDN:
                    if (bRead) sValue = oItem.ISDNNumber; else oItem.ISDNNumber = sValue;
                    break;
                case EContactPhoneProp.cppMobile:
                    if (bRead) sValue = oItem.MobileTelephoneNumber; else oItem.MobileTelephoneNumber = sValue;
                    break;
                case EContactPhoneProp.cppOther:
                    if (bRead) sValue = oItem.OtherTelephoneNumber; else oItem.OtherTelephoneNumber = sValue;
                    break;
                case EContactPhoneProp.cppOtherFax:
                    if (bRead) sValue = oItem.OtherFaxNumber; else oItem.OtherFaxNumber = sValue;
                    break;
                case EContactPhoneProp.cppPager:
                    if (bRead) sValue = oItem.PagerNumber; else oItem.PagerNumber = sValue;
                    break;
                case EContactPhoneProp.cppPrimary:
                    if (bRead) sValue = oItem.PrimaryTelephoneNumber; else oItem.PrimaryTelephoneNumber = sValue;
                    break;
                case EContactPhoneProp.cppRadio:
                    if (bRead) sValue = oItem.RadioTelephoneNumber; else oItem.RadioTelephoneNumber = sValue;
                    break;
                case EContactPhoneProp.cppTelex:
                    if (bRead) sValue = oItem.TelexNumber; else oItem.TelexNumber = sValue;
                    break;
                case EContactPhoneProp.cppTTYTDD:
                    if (bRead) sValue = oItem.TTYTDDTelephoneNumber; else oItem.TTYTDDTelephoneNumber = sValue;
                    break;
                default:
                    throw new Exception("Invalid Phone(" + nProp.ToString() + ")");
            }
            return bRead ? SafeString(sValue) : sValue;
        }

        //*************************************************
        // contact props
        //*************************************************

        /// <summary>
        /// One postal address of a contact (PreviewContact.TAddress with an s-prefix), plus the
        /// merge's marks: _bDirty = must be written back, _nSrcProp = kind of address it came from.
        /// </summary>
        class TContactAddress
        {
            public string sCity = "";
            public string sCountry = "";
            public string sPostalCode = "";
            public string sPostOfficeBox = "";
            public string sState = "";
            public string sStreet = "";
            public string sFullAddress = "";

            public bool _bDirty = false;
            public EContactAddressProp _nSrcProp = EContactAddressProp.capINVALID;

            public TContactAddress()
            {
            }

            public TContactAddress(TContactAddress o)
            {
                sCity = o.sCity;
                sCountry = o.sCountry;
                sPostalCode = o.sPostalCode;
                sPostOfficeBox = o.sPostOfficeBox;
                sState = o.sState;
                sStreet = o.sStreet;
                sFullAddress = o.sFullAddress;
                _bDirty = o._bDirty;
                _nSrcProp = o._nSrcProp;
            }
        }

        /// <summary>
        /// One e-mail slot (1..3) of a contact; _bMerged marks a slot filled by the merge.
        /// </summary>
        class TContactEmail
        {
            public string sEmailAddress = "";
            public string sEmailAddressType = "";
            public string sEmailDisplayName = "";
            public string sEmailEntryID = "";

            public bool _bMerged = false;
        }

        /// <summary>
        /// IContactProps over a preview copy (the other half is in MergeDR.Types.cs).
        /// </summary>
        partial class PreviewContactProps : IContactProps
        {
            private PreviewContact m_c;

            public PreviewContactProps(PreviewContact c)
            {
                m_c = c;
            }

            public void Done()
            {
                m_c = null;
            }

            string IContactProps.ReadPhone(MergeDR.EContactPhoneProp nPhone)
            {
                string s;
                switch (nPhone)
                {
                    case EContactPhoneProp.cppAssistant:
                        s = m_c.AssistantTelephoneNumber;
                        break;
                    case EContactPhoneProp.cppBusiness:
                        s = m_c.BusinessTelephoneNumber;
                        break;
                    case EContactPhoneProp.cppBusiness2:
                        s = m_c.Business2TelephoneNumber;
                        break;
                    case EContactPhoneProp.cppBusinessFax:
                        s = m_c.BusinessFaxNumber;
                        break;
                    case EContactPhoneProp.cppCallback:
                        s = m_c.CallbackTelephoneNumber;
                        break;
                    case EContactPhoneProp.cppCar:
                        s = m_c.CarTelephoneNumber;
                        break;
                    case EContactPhoneProp.cppCompany:
                        s = m_c.CompanyMainTelephoneNumber;
                        break;
                    case EContactPhoneProp.cppHome:
                        s = m_c.HomeTelephoneNumber;
                        break;
                    case EContactPhoneProp.cppHome2:
                        s = m_c.Home2TelephoneNumber;
                        break;
                    case EContactPhoneProp.cppHomeFax:
                        s = m_c.HomeFaxNumber;
                        break;
                    case EContactPhoneProp.cppISDN:
                        s = m_c.ISDNNumber;
                        break;
                    case EContactPhoneProp.cppMobile:
                        s = m_c.MobileTelephoneNumber;
                        break;
                    case EContactPhoneProp.cppOther:
                        s = m_c.OtherTelephoneNumber;
                        break;
                    case EContactPhoneProp.cppOtherFax:
                        s = m_c.OtherFaxNumber;
                        break;
                    case EContactPhoneProp.cppPager:
                        s = m_c.PagerNumber;
                        break;
                    case EContactPhoneProp.cppPrimary:
                        s = m_c.PrimaryTelephoneNumber;
                        break;
                    case EContactPhoneProp.cppRadio:
                        s = m_c.RadioTelephoneNumber;
                        break;
                    case EContactPhoneProp.cppTelex:
                        s = m_c.TelexNumber;
                        break;
                    case EContactPhoneProp.cppTTYTDD:
                        s = m_c.TTYTDDTelephoneNumber;
                        break;
                    default:
                        throw new Exception("Invalid Phone(" + nPhone.ToString() + ")");
                }
                return SafeString(s);
            }
        }

        /// <summary>
        /// IContactProps over an Outlook contact, the twin of PreviewContactProps; it reads and
        /// writes the item itself (the caller saves it).
        /// </summary>
        class RdoContactProps : IContactProps
        {
            private RDOContactItem m_c;

            public RdoContactProps(RDOContactItem c)
            {
                m_c = c;
            }

            /// <summary>
            /// Drops the reference; the item belongs to the caller, which releases it.
            /// </summary>
            public void Done()
            {
                m_c = null;
            }

            string IContactProps.ReadPhone(EContactPhoneProp nPhone)
            {
                return MergePropContactPhones_Read(m_c, nPhone);
            }

            void IContactProps.WritePhone(EContactPhoneProp nPhone, string value)
            {
                MergePropContactPhones_Write(m_c, nPhone, value);
            }

            TContactAddress IContactProps.ReadAddress(EContactAddressProp nAddress)
            {
                TContactAddress v = new TContactAddress();
                MergePropContactAddresses_Read(m_c, nAddress, v);
                return v;
            }

            /// <summary>
            /// Writes the full address always, the parts only when the address has any, so a
            /// full-text-only address is not cleared by empty parts.
            /// </summary>
            void IContactProps.WriteAddress(EContactAddressProp nAddress, TContactAddress v)
            {
                bool bSubProps = !IsEmptyString(v.sCity) || !IsEmptyString(v.sCountry) || !IsEmptyString(v.sPostalCode) ||
                    !IsEmptyString(v.sPostOfficeBox) || !IsEmptyString(v.sState) || !IsEmptyString(v.sStreet);
                MergePropContactAddresses_Write(m_c, nAddress, v, true, bSubProps);
            }

            /// <summary>
            /// E-mail slots are numbered 1 to 3, as in PreviewContactProps.
            /// </summary>
            TContactEmail IContactProps.ReadEmail(int iEmail)
            {
                TContactEmail v = new TContactEmail();
                switch (iEmail)
                {
                    case 1:
                        v.sEmailAddress = SafeString(m_c.Email1Address);
                        v.sEmailAddressType = SafeString(m_c.Email1AddressType);
                        v.sEmailDisplayName = SafeString(m_c.Email1DisplayName);
                        break;
                    case 2:
                        v.sEmailAddress = SafeString(m_c.Email2Address);
                        v.sEmailAddressType = SafeString(m_c.Email2AddressType);
                        v.sEmailDisplayName = SafeString(m_c.Email2DisplayName);
                        break;
                    case 3:
                        v.sEmailAddress = SafeString(m_c.Email3Address);
                        v.sEmailAddressType = SafeString(m_c.Email3AddressType);
                        v.sEmailDisplayName = SafeString(m_c.Email3DisplayName);
                        break;
                    default:
                        throw new Exception("Invalid EmailIndex(" + iEmail.ToString() + ")");
                }
                return v;
            }

            /// <summary>
            /// Type first, then the address, then its display name, so the address is taken in
            /// the type it was read with.
            /// </summary>
            void IContactProps.WriteEmail(int iEmail, TContactEmail v)
            {
                switch (iEmail)
                {
                    case 1:
                        m_c.Email1AddressType = v.sEmailAddressType;
                        m_c.Email1Address = v.sEmailAddress;
                        m_c.Email1DisplayName = v.sEmailDisplayName;
                        break;
                    case 2:
                        m_c.Email2AddressType = v.sEmailAddressType;
                        m_c.Email2Address = v.sEmailAddress;
                        m_c.Email2DisplayName = v.sEmailDisplayName;
                        break;
                    case 3:
                        m_c.Email3AddressType = v.sEmailAddressType;
                        m_c.Email3Address = v.sEmailAddress;
                        m_c.Email3DisplayName = v.sEmailDisplayName;
                        break;
                    default:
                        throw new Exception("Invalid EmailIndex(" + iEmail.ToString() + ")");
                }
            }

            String IContactProps.Title
            {
                get
                {
                    return m_c.Title;
                }
                set
                {
                    m_c.Title = value;
                }
            }
        }
    }
}
