/*
 * Classifies a Redemption contact item as a kind of junk contact from which of its fields hold a
 * value. Create_ reads the item's fields in a fixed order. Each non-blank value goes through
 * FilledProps_Add into the filled-property list, and FilledProps_SetJunkType then re-runs the
 * classification over the whole list. Reading stops as soon as the result becomes NotJunk. Create
 * discards NotJunk results and, when logging is on, replays the classification with the static
 * m_sLog buffer set so that each field and its group flags are written as aligned lines. Surviving
 * instances carry editable first/last name, email, company and phone values whose original copies
 * drive the dirty checks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Redemption;

namespace  DuplicateRemover
{
	class JunkContact
	{
		const String dbgMODULENAME = "JunkContact";
		/// <summary>
		/// Optional external sink: when set, Create forces the per-contact field dump even below
		/// full log level and appends each finished dump here as well as to Globals.Log.
		/// </summary>
		public static StringBuilder g_sLog = null;
		/// <summary>
		/// Shared scratch buffer: FilledProps_SetJunkType writes per-field lines only while this is
		/// non-null, so Create sets it just before the replay and nulls it after logging, keeping
		/// the per-field calls in Create_ silent.
		/// </summary>
		static String m_sLog;
		//-------------------------------------------------------------------------
		// TPropValue nColumn
		//-------------------------------------------------------------------------
		enum EPropColumn
		{
			/// <summary>
			/// NonUnique fields never count toward the two-field limit of OtherPossibleJunk; every
			/// other column does, and Emails and Phones also feed the EmailOnly and PhoneOnly
			/// groups.
			/// </summary>
			NonUnique = 0,
			Unique = 1,
			Addresses = 2,
			Emails = 3,
			Phones = 4
		}
		/// <summary>
		/// One non-blank, trimmed field value; sLIDName is both the lookup key used by
		/// FilledProps_Find and the localisation key used for display.
		/// </summary>
		class TPropValue
		{
			public EPropColumn nColumn;
			public String sLIDName;
			public String sValue;
		};
		//-------------------------------------------------------------------------
		// JunkContact decl
		//-------------------------------------------------------------------------
		EJunkContactType m_nType;
		String m_sEntryID;
		String m_sStoreID;
		/// <summary>
		/// Flags owned by callers; this class only initialises and exposes them.
		/// </summary>
		bool m_bProcessed;
		bool m_bMarked4Delete;
		bool m_bMarked4DeleteSaved;

		/// <summary>
		/// Each editable value is paired with an Undirty copy taken in InitEditableProps; the
		/// Is*Dirty methods compare the two by string value.
		/// </summary>
		String m_sFirstName;
		String m_sFirstNameUndirty;
		String m_sLastName;
		String m_sLastNameUndirty;
		String m_sEmail;
		String m_sEmailUndirty;
		String m_sCompany;
		String m_sCompanyUndirty;
		String m_sPhone;
		String m_sPhoneUndirty;

		/// <summary>
		/// Filled fields in the order Create_ read them; that order decides which email and phone
		/// FilledProps_FindFirst returns and which value Fields treats as the first of a set of
		/// duplicates.
		/// </summary>
		List<TPropValue> m_lstFilledProps;
		/// <summary>
		/// Starts as EmptyJunk and marked for deletion, so an item with no filled fields needs no
		/// further change; editable strings stay null until InitEditableProps runs.
		/// </summary>
		private JunkContact(String sEntryID, String sStoreID)
		{
			this.m_nType = EJunkContactType.EmptyJunk;
			this.m_bProcessed = false;

			this.m_bMarked4Delete = true;
			this.m_bMarked4DeleteSaved = true;

			this.m_sEntryID = sEntryID;
			this.m_sStoreID = sStoreID;

			this.m_sFirstName = null;
			this.m_sFirstNameUndirty = null;
			this.m_sLastName = null;
			this.m_sLastNameUndirty = null;
			this.m_sEmail = null;
			this.m_sEmailUndirty = null;
			this.m_sCompany = null;
			this.m_sCompanyUndirty = null;
			this.m_sPhone = null;
			this.m_sPhoneUndirty = null;

			this.m_lstFilledProps = new List<TPropValue>();
		}
		/// <summary>
		/// Create already maps NotJunk and failures to null, so this is in effect a non-null test
		/// on a freshly built instance that is then discarded.
		/// </summary>
		public static bool IsJunk(RDOContactItem oItem, String sStoreID)
		{
			JunkContact oCnt = Create(oItem, sStoreID);
			return oCnt != null && oCnt.m_nType != EJunkContactType.NotJunk;
		}
		/// <summary>
		/// Returns null both when the contact is not junk and when reading failed; the exception is
		/// logged rather than rethrown.
		/// </summary>
		public static JunkContact Create(RDOContactItem oItem, String sStoreID)
		{
			JunkContact oRet = null;
			try
			{
				// problems with InternetCodepage
				// Codepage 1257 => 18%, 50=1257 => 79%, 50=0 => 57.8%
				int nInternetCodepage = oItem.InternetCodepage;
				// The item's own codepage is saved above and written back once reading and logging
				// finish.
				oItem.InternetCodepage = 0; // idiotizmas, bet be kokios pagalbos

				oRet = Create_(oItem, sStoreID);

				// atspausdinam accounti
				if (oRet != null && (g_sLog != null || Globals.Options.LogLevel == JaldaRel.IO.Log.ELevel.Full))
				{
					// Starting the buffer with the subject header makes the
					// FilledProps_SetJunkType call below append one line per field after it.
					m_sLog = "(Subject = \"" + oItem.Subject + "\") --------------\n";
					if (oRet.m_lstFilledProps.Count == 0)
						m_sLog += "All Fields Are Empties\n";
					else
					{
						// This call runs only to produce log text; it recomputes the same type
						// Create_ already stored, because the list is unchanged.
						oRet.FilledProps_SetJunkType();

						// trunked variable line positions
						String[] arrLines = m_sLog.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
						// Finds the right-most column at which any line carries the two-backslash
						// Groups marker; the subject header and the RESULT line have no marker and
						// are left untouched.
						int nMaxLeftPartLen = 0;
						for (int i = 0; i <= arrLines.GetUpperBound(0); i++)
						{
							int nPos = arrLines[i].LastIndexOf("\\\\"); // reikia blogiausio atvejo
							if (nMaxLeftPartLen < nPos)
								nMaxLeftPartLen = nPos;
						}
						m_sLog = "";
						for (int i = 0; i <= arrLines.GetUpperBound(0); i++)
						{
							int nPos = arrLines[i].LastIndexOf("\\\\"); // reikia blogiausio atvejo
							// Lines whose marker is already at the widest column are copied as
							// they are; shorter ones get spaces inserted just before the marker.
							if (nPos != -1 && nPos < nMaxLeftPartLen)
							{
								String sLeft = arrLines[i].Substring(0, nPos);
								String sRight = arrLines[i].Substring(nPos);
								// For example, with markers at 30 and 42 the first line gets 12
								// spaces before its marker, so both Groups columns start at 42.
								String sRightPadded = sRight.PadLeft(sRight.Length + (nMaxLeftPartLen - nPos));
								m_sLog += sLeft + sRightPadded;
							}
							else
								m_sLog += arrLines[i];
							m_sLog += "\n";
						}
					}

					// The final type is appended after alignment, so it never takes part in the
					// padding.
					m_sLog += "RESULT = " + oRet.m_nType.ToString() + "\n";

					Globals.Log.Info("CheckJunkContact", m_sLog);

					// ar bedriai koks "Form" naudoja
					if (g_sLog != null)
						g_sLog.AppendLine(m_sLog);

					m_sLog = null;
				}

				oItem.InternetCodepage = nInternetCodepage;
			}
			catch (Exception ex)
			{
				Globals.Log.Error(dbgMODULENAME + ".Create", ex);
			}

			// Only junk results escape; a NotJunk instance is built but dropped here.
			return oRet != null && oRet.m_nType != EJunkContactType.NotJunk ? oRet : null;
		}
		/// <summary>
		/// Reads fields group by group, giving each a column. Every FilledProps_Add re-classifies,
		/// and a false result means the contact is already NotJunk, so the partly filled instance
		/// is returned at once. Because a NotJunk result needs at least two fields outside the
		/// NonUnique column, reading stops at the first point where that holds and the named groups
		/// no longer match. Those early returns skip InitEditableProps, but Create discards such
		/// instances.
		/// </summary>
		private static JunkContact Create_(RDOContactItem oItem, String sStoreID)
		{
			JunkContact oRet = null;

			try
			{
				oRet = new JunkContact(oItem.EntryID, sStoreID);

				// This first batch, including company name, counts as Unique, so any two of them
				// already rule out OtherPossibleJunk.
				EPropColumn nColumn = EPropColumn.Unique;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_ACCOUNT", (String)oItem.Fields[Props.PR_ACCOUNT]))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_ANNIVERSARY", Date2Str(oItem.Anniversary)))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_ASSISTANTNAME", oItem.AssistantName))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_BILLINGINFORMATION", oItem.BillingInformation))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_BIRTHDAY", Date2Str(oItem.Birthday)))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_BUSINESSHOMEPAGE", oItem.BusinessHomePage))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_CHILDREN", oItem.Children))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_COMPANYNAME", oItem.CompanyName))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_CUSTOMERID", oItem.CustomerID))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_FOLLOWUPFLAG_", oItem.FlagRequest))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_FTPSITE", oItem.FTPSite))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_GOVERNMENTIDNUMBER", oItem.GovernmentIDNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_IMADDRESS", oItem.IMAddress))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_JOBTITLE", oItem.JobTitle))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_MANAGERNAME", oItem.ManagerName))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_NICKNAME", oItem.NickName))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_ORGANIZATIONALIDNUMBER", oItem.OrganizationalIDNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_PERSONALHOMEPAGE", oItem.PersonalHomePage))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_SPOUSE", oItem.Spouse))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_USER1", oItem.User1))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_USER2", oItem.User2))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_USER3", oItem.User3))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_USER4", oItem.User4))
					return oRet;
				{
					String sPropValue = oItem.WebPage;
					// A web page equal, ignoring case, to the business or personal home page is
					// blanked so the same address is not counted twice; FilledProps_Add then skips
					// the empty string.
					if (!String.IsNullOrEmpty(sPropValue))
					{
						String sBizWeb = oItem.BusinessHomePage;
						String sPrivWeb = oItem.PersonalHomePage;
						if ((!String.IsNullOrEmpty(sBizWeb) && String.Compare(sPropValue, sBizWeb, true) == 0) || 
							(!String.IsNullOrEmpty(sPrivWeb) && String.Compare(sPropValue, sPrivWeb, true) == 0))
							sPropValue = "";
					}
					if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_WEBPAGE", sPropValue))
						return oRet;
				}
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_DEPARTMENT", oItem.Department))
					return oRet;

				// First and last names must be read before FilledProps_AddFullName, which checks
				// for them to decide whether the full name stays Unique.
				nColumn = EPropColumn.Unique;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_FIRSTNAME", oItem.FirstName))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_LASTNAME", oItem.LastName))
					return oRet;

				// Title, middle name and suffix are also read before the full name, because
				// splitting the full name strips them first.
				nColumn = EPropColumn.NonUnique;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_TITLE", oItem.Title))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_MIDDLENAME", oItem.MiddleName))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_SUFFIX", oItem.Suffix))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_INITIALS", oItem.Initials))
					return oRet;
				if (!oRet.FilledProps_AddFullName(oItem.FullName))
					return oRet;

				nColumn = EPropColumn.Addresses;
				// jei is Outlooko neuzpildo poprocedurinio adreso - parasom OutlookBar variantu
				String sAddress = SafeTrim(oItem.BusinessAddress);
				if (sAddress.Length == 0)
					sAddress = BuildFullAddress(oItem.BusinessAddressStreet, oItem.BusinessAddressPostalCode, oItem.BusinessAddressCity, oItem.BusinessAddressState, oItem.BusinessAddressCountry, oItem.BusinessAddressPostOfficeBox);
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_BUSINESSADDRESS", sAddress))
					return oRet;

				nColumn = EPropColumn.Addresses;
				sAddress = SafeTrim(oItem.HomeAddress);
				if (sAddress.Length == 0)
					sAddress = BuildFullAddress(oItem.HomeAddressStreet, oItem.HomeAddressPostalCode, oItem.HomeAddressCity, oItem.HomeAddressState, oItem.HomeAddressCountry, oItem.HomeAddressPostOfficeBox);
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_HOMEADDRESS", sAddress))
					return oRet;

				nColumn = EPropColumn.Addresses;
				sAddress = SafeTrim(oItem.OtherAddress);
				if (sAddress.Length == 0)
					sAddress = BuildFullAddress(oItem.OtherAddressStreet, oItem.OtherAddressPostalCode, oItem.OtherAddressCity, oItem.OtherAddressState, oItem.OtherAddressCountry, oItem.OtherAddressPostOfficeBox);
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_OTHERADDRESS", sAddress))
					return oRet;

				// The mailing address is added only when non-empty and different, ignoring case,
				// from each address already stored; absent addresses compare as empty strings and
				// so never block it.
				bool bAdd = false;
				nColumn = EPropColumn.Addresses;
				sAddress = SafeTrim(oItem.MailingAddress);
				if (sAddress.Length == 0)
					sAddress = BuildFullAddress(oItem.MailingAddressStreet, oItem.MailingAddressPostalCode, oItem.MailingAddressCity, oItem.MailingAddressState, oItem.MailingAddressCountry, oItem.MailingAddressPostOfficeBox);
				if (sAddress.Length != 0)
				{
					bAdd =
						String.Compare(sAddress, oRet.FilledProps_SafeGetValue("LID_PROPC_BUSINESSADDRESS"), true) != 0 &&
						String.Compare(sAddress, oRet.FilledProps_SafeGetValue("LID_PROPC_HOMEADDRESS"), true) != 0 &&
						String.Compare(sAddress, oRet.FilledProps_SafeGetValue("LID_PROPC_OTHERADDRESS"), true) != 0;
				}
				if (bAdd && !oRet.FilledProps_Add(nColumn, "LID_PROPC_MAILINGADDRESS", sAddress))
					return oRet;

				// Email slots are read in order 1, 2, 3; EmailIndex relies on their names to pick
				// a slot.
				nColumn = EPropColumn.Emails;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_EMAIL1ADDRESS", Globals.GetContactSmtpEmailAddress(oItem, 1)))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_EMAIL2ADDRESS", Globals.GetContactSmtpEmailAddress(oItem, 2)))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_EMAIL3ADDRESS", Globals.GetContactSmtpEmailAddress(oItem, 3)))
					return oRet;

				nColumn = EPropColumn.Phones;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_ASSISTANTTELEPHONENUMBER", oItem.AssistantTelephoneNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_BUSINESSFAXNUMBER", oItem.BusinessFaxNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_BUSINESSTELEPHONENUMBER", oItem.BusinessTelephoneNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_BUSINESS2TELEPHONENUMBER", oItem.Business2TelephoneNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_CALLBACKTELEPHONENUMBER", oItem.CallbackTelephoneNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_CARTELEPHONENUMBER", oItem.CarTelephoneNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_COMPANYMAINTELEPHONENUMBER", oItem.CompanyMainTelephoneNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_HOMEFAXNUMBER", oItem.HomeFaxNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_HOMETELEPHONENUMBER", oItem.HomeTelephoneNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_HOME2TELEPHONENUMBER", oItem.Home2TelephoneNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_ISDNNUMBER", oItem.ISDNNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_MOBILETELEPHONENUMBER", oItem.MobileTelephoneNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_OTHERFAXNUMBER", oItem.OtherFaxNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_OTHERTELEPHONENUMBER", oItem.OtherTelephoneNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_PAGERNUMBER", oItem.PagerNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_PRIMARYTELEPHONENUMBER", oItem.PrimaryTelephoneNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_RADIOTELEPHONENUMBER", oItem.RadioTelephoneNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_TELEXNUMBER", oItem.TelexNumber))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_TTYTDDTELEPHONENUMBER", oItem.TTYTDDTelephoneNumber))
					return oRet;

				nColumn = EPropColumn.NonUnique;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_CATEGORIES", oItem.Categories))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_COMPUTERNETWORKNAME", oItem.ComputerNetworkName))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_GENDER", Globals.Gender2Str(oItem.Gender)))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_HOBBY", oItem.Hobby))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_INTERNETFREEBUSYADDRESS", oItem.InternetFreeBusyAddress))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_LANGUAGE", oItem.Language))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_LOCATION_", (String)oItem.Fields[Props.PR_LOCATION]))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_MILEAGE", oItem.Mileage))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_BODY", oItem.Body))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_OFFICELOCATION", oItem.OfficeLocation))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_PROFESSION", oItem.Profession))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_REFERREDBY", oItem.ReferredBy))
					return oRet;
				// The reminder contributes two fields only when set, a localised yes plus its
				// time.
				if (oItem.ReminderSet)
				{
					if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_REMINDER_", Globals.Lang["LID_YES"]))
						return oRet;
					if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_REMINDERTIME_", Date2Str(oItem.ReminderTime)))
						return oRet;
				}
				// Subject and FileAs come last and are excluded from the name, phone and email
				// filters in FilledProps_SetJunkType, though they still count toward
				// OnlyOneOtherField and OtherPossibleJunk.
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_SUBJECT", oItem.Subject))
					return oRet;
				if (!oRet.FilledProps_Add(nColumn, "LID_PROPC_FILEAS", oItem.FileAs))
					return oRet;

				// editable part
				oRet.InitEditableProps();
			}
			catch (Exception ex)
			{
				Globals.Log.Error(dbgMODULENAME + ".Create_", ex);
				// A failure part-way through yields null, never a half-classified instance.
				oRet = null;
			}

			return oRet;
		}
		private static String SafeTrim(String s)
		{
			// Maps null to an empty string so that callers can test Length directly.
			return s == null ? "" : s.Trim();
		}
		/// <summary>
		/// Builds street, then postal code, city and state separated by spaces, then country, then
		/// post-office box, each block on its own line and blank parts skipped. For example, street
		/// "1 Main St", postal "12345", city "Springfield", country "US" gives "1 Main St\r\n12345
		/// Springfield\r\nUS"; with no street it starts "12345 Springfield". All blanks give "".
		/// </summary>
		private static String BuildFullAddress(String sStreet, String sPostalCode, String sCity, String sState, String sCountry, String sPostOfficeBox)
		{
			String sRet = "";
			String sDelim = "";

			sStreet = SafeTrim(sStreet);
			sPostalCode = SafeTrim(sPostalCode);
			sCity = SafeTrim(sCity);
			sState = SafeTrim(sState);
			sCountry = SafeTrim(sCountry);
			sPostOfficeBox = SafeTrim(sPostOfficeBox);

			sRet = sStreet;
			sDelim = sRet.Length > 0 ? "\r\n" : "";

			if (sPostalCode.Length > 0)
			{
				sRet += sDelim + sPostalCode;
				sDelim = " ";
			}
			if (sCity.Length > 0)
			{
				sRet += sDelim + sCity;
				sDelim = " ";
			}
			if (sState.Length > 0)
				sRet += sDelim + sState;

			// A line break is used only when something precedes the part, so the result never
			// starts with a break.
			sDelim = sRet.Length > 0 ? "\r\n" : "";
			if (sCountry.Length > 0)
				sRet += sDelim + sCountry;

			sDelim = sRet.Length > 0 ? "\r\n" : "";
			if (sPostOfficeBox.Length > 0)
				sRet += sDelim + sPostOfficeBox;

			if (sRet.Length > 0)
				sDelim = "";

			return sRet;
		}
		/// <summary>
		/// Blank or whitespace-only values are ignored and return true so reading continues;
		/// otherwise the trimmed value is stored, the type recomputed, and true is returned while
		/// the contact is still some kind of junk.
		/// </summary>
		bool FilledProps_Add(EPropColumn nColumn, String sLIDPropName, String sPropValue)
		{
			if (String.IsNullOrEmpty(sPropValue))
				return true;
			sPropValue = sPropValue.Trim();
			if (sPropValue.Length == 0)
				return true;

			TPropValue o = new TPropValue();
			o.nColumn = nColumn;
			o.sLIDName = sLIDPropName;
			o.sValue = sPropValue;
			this.m_lstFilledProps.Add(o);

			FilledProps_SetJunkType();
			return this.m_nType != EJunkContactType.NotJunk;
		}
		/// <summary>
		/// Adds the trimmed full name as Unique, then demotes it to NonUnique when a first or last
		/// name is already filled or when it cannot be split into first and last parts. A full name
		/// that splits cleanly, even a single word such as "Cher", stays Unique and can make the
		/// contact NameOnly.
		/// </summary>
		bool FilledProps_AddFullName(String sPropValue)
		{
			if (String.IsNullOrEmpty(sPropValue))
				return true;
			sPropValue = sPropValue.Trim();
			if (sPropValue.Length == 0)
				return true;

			TPropValue o = new TPropValue();
			o.nColumn = EPropColumn.Unique;
			o.sLIDName = "LID_PROPC_FULLNAME";
			o.sValue = sPropValue;
			m_lstFilledProps.Add(o);

			// ismairinam full name
			//   jei nera vardo ir pavardes, tada full name tampa unikalus
			//   jei ka nors is minetu yra - full name netampa unikalus
			//+++ iskart bendru atveju nustatom klase
			if (FilledProps_Find("LID_PROPC_FIRSTNAME") != null || FilledProps_Find("LID_PROPC_LASTNAME") != null)
				o.nColumn = EPropColumn.NonUnique;
			else
			{
				String sFirst, sLast;
				if (!FilledProps_GetFirstLastFromFullName(out sFirst, out sLast))
					o.nColumn = EPropColumn.NonUnique;
			}
			//--- iskart bendru atveju nustatom klase

			FilledProps_SetJunkType();
			return this.m_nType != EJunkContactType.NotJunk;
		}
		/// <summary>
		/// Recomputes m_nType from the whole list on each call. Each group flag is three-state:
		/// null means no relevant field has been seen yet, true means every field so far fits the
		/// group, and false means the group is ruled out. The first true flag, in the order
		/// NameOnly, PhoneOnly, EmailOnly, OnlyOneOtherField, OtherPossibleJunk, decides the type.
		/// An empty list gives EmptyJunk, and anything else is NotJunk.
		/// </summary>
		void FilledProps_SetJunkType()
		{
			// NULL - da1t nepatikrinta, bet vienas privalo but patikrintas
			bool? bNameOnly = null;
			// Set when a name field has the Unique column; NameOnly is chosen only with it, so a
			// lone title falls through to a later group.
			bool bHasUniqueNameField = false;

			bool? bPhoneOnly = null;
			String sPhone1 = null;

			bool? bEmailOnly = null;
			String sEmail1 = null;

			// sOtherField1 holds the first other value; bHasNonSubjectOtherField records whether a
			// field other than Subject or FileAs has been counted yet.
			bool? bOnlyOneOtherField = null;
			String sOtherField1 = null;
			bool bHasNonSubjectOtherField = false;

			bool? bOtherPossibleJunk = null;

			// Counts fields outside the NonUnique column; two or more rule out OtherPossibleJunk
			// for good.
			int nJunkFiledsCount = 0;

			int i;
			for (i = 0; i < m_lstFilledProps.Count; i++)
			{
				// 0.1 ar empty field
				bool bIsPropUsed4OtherFiledsCnt = true;

				String sLID = m_lstFilledProps[i].sLIDName;
				// Field values are logged cut to 50 characters plus "..." with line breaks turned
				// into spaces so that each field stays on one log line.
				if (m_sLog != null)
				{
					String s = m_lstFilledProps[i].sValue;
					if (s.Length > 50)
						s = s.Substring(0, 50) + "...";
					if (s.IndexOf('\n') != -1)
						s = s.Replace('\n', ' ').Replace('\r', ' ');
					m_sLog +=
						"[" + m_lstFilledProps[i].nColumn.ToString() + "." + Globals.Lang[sLID] + "] = \"" +
						s + "\""; // kad truputi tolyn pastumtu
				}

				// Subject and FileAs neither set nor clear the name, phone and email flags, so a
				// name-only contact with a subject is still NameOnly.
				if (sLID != "LID_PROPC_SUBJECT" && sLID != "LID_PROPC_FILEAS") // subjektas ir LID_PROPC_FILEAS is programos neprasome, o atsiranda sutvarkius broken kontaktus
				{
					// 1.1 NameOnly filter
					if (sLID == "LID_PROPC_FIRSTNAME"
						|| sLID == "LID_PROPC_LASTNAME"
						|| sLID == "LID_PROPC_TITLE"
						|| sLID == "LID_PROPC_MIDDLENAME"
						|| sLID == "LID_PROPC_SUFFIX"
						|| sLID == "LID_PROPC_INITIALS"
						|| sLID == "LID_PROPC_FULLNAME"
						)
					{
						// Once any non-name field has cleared the flag, later name fields cannot
						// set it again.
						if (bNameOnly != false)
						{
							bNameOnly = true;
							if (m_lstFilledProps[i].nColumn == EPropColumn.Unique)
								bHasUniqueNameField = true;
						}
						bIsPropUsed4OtherFiledsCnt = false;
					}
					else
						bNameOnly = false;

					// 1.2 PhoneOnly filter
					if (m_lstFilledProps[i].nColumn == EPropColumn.Phones)
					{
						// All phones must equal the first one, ignoring case; for example two
						// different numbers clear PhoneOnly, while the same number in two slots
						// keeps it.
						if (bPhoneOnly == null)
						{
							bPhoneOnly = true;
							sPhone1 = m_lstFilledProps[i].sValue;
						}
						else if (bPhoneOnly == true)
							if (String.Compare(sPhone1, m_lstFilledProps[i].sValue, true) == 0)
								bPhoneOnly = true;
							else
								bPhoneOnly = false;
						bIsPropUsed4OtherFiledsCnt = false;
					}
					else
						bPhoneOnly = false;

					// 1.3 EmailOnly filter
					if (m_lstFilledProps[i].nColumn == EPropColumn.Emails)
					{
						// The first email address is kept and later addresses are compared with
						// it, ignoring case.
						if (bEmailOnly == null)
						{
							bEmailOnly = true;
							sEmail1 = m_lstFilledProps[i].sValue;
						}
						else if (String.Compare(sEmail1, m_lstFilledProps[i].sValue, true) == 0)
							bEmailOnly = true;
						else
							bEmailOnly = false;
						bIsPropUsed4OtherFiledsCnt = false;
					}
					else
						bEmailOnly = false;
				}

				// 1.4 OnlyOneOtherField filter
				if (!bIsPropUsed4OtherFiledsCnt)
					bOnlyOneOtherField = false;
				else if (bOnlyOneOtherField == null)
				{
					// The group allows one real field plus Subject and FileAs, all sharing the
					// same value ignoring case; for example CompanyName "Acme" with Subject "acme"
					// matches, while two different real fields do not, even if their values are
					// equal.
					bOnlyOneOtherField = true;
					sOtherField1 = m_lstFilledProps[i].sValue;
					bHasNonSubjectOtherField =
						sLID != "LID_PROPC_SUBJECT" &&
						sLID != "LID_PROPC_FILEAS";
				}
				else if (bOnlyOneOtherField == true)
				{
					if (sLID != "LID_PROPC_SUBJECT" &&
						sLID != "LID_PROPC_FILEAS")
					{
						if (bHasNonSubjectOtherField)
							bOnlyOneOtherField = false;
						else
							bHasNonSubjectOtherField = true; // leidziam turet kazkokia reiksme tam, kad kazkas nepatektu impftable
					}
					if (bOnlyOneOtherField == true)
						if (String.Compare(sOtherField1, m_lstFilledProps[i].sValue, true) != 0)
							bOnlyOneOtherField = false;
						else
							bOnlyOneOtherField = true;
				}

				// 1.5 OtherPossibleJunk filter
				if (m_lstFilledProps[i].nColumn == EPropColumn.NonUnique)
				{
					// NonUnique fields alone make the group true, but they never push the count.
					if (bOtherPossibleJunk == null)
						bOtherPossibleJunk = true;
				}
				else
				{
					// For example Categories, Gender and one business phone give a count of 1 and
					// stay OtherPossibleJunk; a second phone or an address makes it 2 and clears
					// the group.
					nJunkFiledsCount++;
					if (nJunkFiledsCount >= 2)
						bOtherPossibleJunk = false;
					else if (bOtherPossibleJunk == null)
						bOtherPossibleJunk = true;
				}

				// The Groups marker written here is what Create aligns; a trailing "?" on NameOnly
				// means no Unique name field backs it.
				if (m_sLog != null)
				{
					String sGroups = "";
					if (bNameOnly == true)
						sGroups += (sGroups.Length > 0 ? "; " : "") + "NameOnly" + (!bHasUniqueNameField ? "?" : "");
					if (bPhoneOnly == true)
						sGroups += (sGroups.Length > 0 ? "; " : "") + "PhoneOnly";
					if (bEmailOnly == true)
						sGroups += (sGroups.Length > 0 ? "; " : "") + "EmailOnly";
					if (bOnlyOneOtherField == true)
						sGroups += (sGroups.Length > 0 ? "; " : "") + "OnlyOneOtherField";
					if (bOtherPossibleJunk == true)
						sGroups += (sGroups.Length > 0 ? "; " : "") + "OtherPossibleJunk";
					if (sGroups.Length == 0)
						sGroups = "NONE";
					m_sLog += " \\\\Groups = " + sGroups;
					m_sLog += "\n";
				}
			}

			// Every NotJunk result has at least two fields outside the NonUnique column, since
			// fewer leave OtherPossibleJunk true or the list empty.
			if (bNameOnly == true && bHasUniqueNameField)
				this.m_nType = EJunkContactType.NameOnly;
			else if (bPhoneOnly == true)
				this.m_nType = EJunkContactType.PhoneOnly;
			else if (bEmailOnly == true)
				this.m_nType = EJunkContactType.EmailOnly;
			else if (bOnlyOneOtherField == true)
				this.m_nType = EJunkContactType.OnlyOneOtherField;
			else if (bOtherPossibleJunk == true)
				this.m_nType = EJunkContactType.OtherPossibleJunk;
			else if (m_lstFilledProps.Count == 0)
				this.m_nType = EJunkContactType.EmptyJunk;
			else
				this.m_nType = EJunkContactType.NotJunk; // NotJunk
		}
		/// <summary>
		/// Gives null for one fixed ToBinary value, which FilledProps_Add then skips. Otherwise it
		/// returns a culture-formatted short date when the time is exactly midnight and the full
		/// date and time in all other cases.
		/// </summary>
		private static String Date2Str(DateTime dtPropValue)
		{
			if (dtPropValue.ToBinary() == 1420062624000000000L)
				return null;
			if (dtPropValue.Hour == 0 && dtPropValue.Minute == 0 && dtPropValue.Second == 0 && dtPropValue.Millisecond == 0)
				return dtPropValue.ToShortDateString();
			else
				return dtPropValue.ToString();
		}
		public EJunkContactType JunkType { get { return m_nType; } }
		public String EntryID { get { return this.m_sEntryID; } }
		public String StoreID { get { return this.m_sStoreID; } }
		/// <summary>
		/// Both deletion flags start true in the constructor.
		/// </summary>
		public bool Marked4Delete
		{
			get { return m_bMarked4Delete; }
			set { m_bMarked4Delete = value; }
		}
		public bool Marked4DeleteSaved
		{
			get { return m_bMarked4DeleteSaved; }
			set { m_bMarked4DeleteSaved = value; }
		}
		public bool Processed
		{
			get { return m_bProcessed; }
			set { m_bProcessed = value; }
		}
		/// <summary>
		/// Strings compare by value here; because the setters turn null into "", clearing a field
		/// that was originally empty does not count as a change.
		/// </summary>
		public bool IsDirty() { return IsFirstNameDirty() || IsLastNameDirty() || IsEmailDirty() || IsCompanyDirty() || IsPhoneDirty(); }
		public bool IsFirstNameDirty() { return m_sFirstName != m_sFirstNameUndirty; }
		public bool IsLastNameDirty() { return m_sLastName != m_sLastNameUndirty; }
		public bool IsEmailDirty() { return m_sEmail != m_sEmailUndirty; }
		public bool IsCompanyDirty() { return m_sCompany != m_sCompanyUndirty; }
		public bool IsPhoneDirty() { return m_sPhone != m_sPhoneUndirty; }
		public String FirstNameOriginal { get { return m_sFirstNameUndirty; } }
		public String LastNameOriginal { get { return m_sLastNameUndirty; } }
		public String EmailOriginal { get { return m_sEmailUndirty; } }
		public String CompanyOriginal { get { return m_sCompanyUndirty; } }
		public String PhoneOriginal { get { return m_sPhoneUndirty; } }
		public String FirstName
		{
			get { return this.m_sFirstName; }
			set { this.m_sFirstName = value == null ? "" : value; }
		}
		public String LastName
		{
			get { return this.m_sLastName; }
			set { this.m_sLastName = value == null ? "" : value; }
		}
		public String Email
		{
			get { return this.m_sEmail; }
			set { this.m_sEmail = value == null ? "" : value; }
		}
		/// <summary>
		/// Picks the email slot to edit, preferring 1, then 2, then 3, whatever the list order:
		/// slot 1 ends the scan, slot 2 replaces only a recorded 3, and slot 3 is taken only when
		/// nothing is recorded. With no email it falls back to 1.
		/// </summary>
		public int EmailIndex
		{
			get
			{
				int? nPropNumberRet = null;
				for (int i = 0; i < m_lstFilledProps.Count; i++)
				{
					String sLID = m_lstFilledProps[i].sLIDName;
					if (sLID == "LID_PROPC_EMAIL1ADDRESS")
					{
						nPropNumberRet = 1;
						break;
					}
					else if (sLID == "LID_PROPC_EMAIL2ADDRESS")
					{
						if (nPropNumberRet != null && nPropNumberRet != 3)
							continue;
						nPropNumberRet = 2;
					}
					else if (sLID == "LID_PROPC_EMAIL3ADDRESS")
					{
						if (nPropNumberRet != null)
							continue;
						nPropNumberRet = 3;
					}
				}
				return nPropNumberRet != null ? nPropNumberRet.Value : 1;
			}
		}
		public String Company
		{
			get { return this.m_sCompany; }
			set { this.m_sCompany = value == null ? "" : value; }
		}
		public String Phone
		{
			get { return this.m_sPhone; }
			set { this.m_sPhone = value == null ? "" : value; }
		}
		/// <summary>
		/// The LID of the first phone read, or the business telephone LID when the contact has no
		/// phone.
		/// </summary>
		public String PhoneLID
		{
			get
			{
				TPropValue oFound = FilledProps_FindFirst(EPropColumn.Phones);
				return oFound == null ? "LID_PROPC_BUSINESSTELEPHONENUMBER" : oFound.sLIDName;
			}
		}
		/// <summary>
		/// For the two groups whose fields usually repeat one value, repeated values are dropped so
		/// the summary shows each value once.
		/// </summary>
		public String Fields()
		{
			// OnlyOneOtherField, OtherPossibleJunk reiskia, kad likes tik vienas laukas
			// 'UnknownJunk' reiksia, kad nearaityti lauku yra tuscias
			// taigi, vis tiek reiks patikrinineti
			bool bSkipDuplicateValues = false;
			if (this.JunkType == EJunkContactType.OnlyOneOtherField || this.JunkType == EJunkContactType.OtherPossibleJunk)
				bSkipDuplicateValues = true; // temp

			return Fields(false, bSkipDuplicateValues);
		}
		/// <summary>
		/// Builds a "; "-joined summary, optionally prefixing each value with its localised field
		/// name. Values that repeat an earlier one, ignoring case, are skipped only when names are
		/// hidden; for example Subject "Acme" and CompanyName "acme" give just "Acme". Line breaks
		/// become spaces and the body is cut to 61 characters plus "...".
		/// </summary>
		public String Fields(bool bPropNames, bool bSkipDuplicateValues)
		{
			String sRet = "";
			if (this.m_lstFilledProps.Count == 0)
				sRet = Globals.Lang["EMPTY_JUNK_SUMMARY"];
			else
			{
				for (int i = 0; i < this.m_lstFilledProps.Count; i++)
				{
					TPropValue o = this.m_lstFilledProps[i];
					String sPropVal = o.sValue;

					if (bSkipDuplicateValues && !bPropNames)
					{
						bool bIsDup = false;
						for (int k = 0; k < i; k++)
						{
							if (String.Compare(sPropVal, this.m_lstFilledProps[k].sValue, true) == 0)
							{
								bIsDup = true;
								break;
							}
						}
						if (bIsDup)
							continue;
					}

					sPropVal = sPropVal.Replace("\r\n", " ").Replace('\n', ' ');
					if (o.sLIDName == "LID_PROPC_BODY" && sPropVal.Length > 61)
						sPropVal = sPropVal.Substring(0, 61) + "...";
					sRet += (sRet.Length > 0 ? "; " : "") + (bPropNames ? Globals.Lang[o.sLIDName] + ":" : "") + sPropVal;
				}
			}
			return sRet;
		}
		/// <summary>
		/// Editable types are NameOnly, PhoneOnly and EmailOnly; NotJunk also passes this check.
		/// </summary>
		public bool IsEditable()
		{
			// temp. Tik klases, kurioms bus parasytos 'm_sEmailUndirty', 'm_sPhoneUndirty'
			return
				this.JunkType != EJunkContactType.OnlyOneOtherField &&
				this.JunkType != EJunkContactType.OtherPossibleJunk &&
				this.JunkType != EJunkContactType.EmptyJunk;
		}
		/// <summary>
		/// Snapshots the editable values from the list. Email and phone take the first field of
		/// their column, so Create_'s read order decides them, and each original copy is set to the
		/// same value.
		/// </summary>
		private void InitEditableProps()
		{
			TPropValue oFirst = FilledProps_Find("LID_PROPC_FIRSTNAME");
			this.m_sFirstName = oFirst == null ? "" : oFirst.sValue;
			this.m_sFirstNameUndirty = this.m_sFirstName;

			TPropValue oLast = FilledProps_Find("LID_PROPC_LASTNAME");
			this.m_sLastName = oLast == null ? "" : oLast.sValue;
			this.m_sLastNameUndirty = this.m_sLastName;

			// When neither name field is filled, the split of the full name goes straight into the
			// editable fields while the original copies stay empty, so those names report dirty
			// right after a successful split.
			if (this.m_sFirstName.Length == 0 && this.m_sLastName.Length == 0)
				FilledProps_GetFirstLastFromFullName(out this.m_sFirstName, out this.m_sLastName);

			TPropValue oEmail = FilledProps_FindFirst(EPropColumn.Emails);
			this.m_sEmail = oEmail == null ? "" : oEmail.sValue;
			this.m_sEmailUndirty = this.m_sEmail;

			TPropValue oCompany = FilledProps_Find("LID_PROPC_COMPANYNAME");
			this.m_sCompany = oCompany == null ? "" : oCompany.sValue;
			this.m_sCompanyUndirty = this.m_sCompany;

			TPropValue oPhone = FilledProps_FindFirst(EPropColumn.Phones);
			this.m_sPhone = oPhone == null ? "" : oPhone.sValue;
			this.m_sPhoneUndirty = this.m_sPhone;
		}
		/// <summary>
		/// Collects full name, title, middle name and suffix from the list and splits the full
		/// name; it returns false when there is no full name or when no part remains.
		/// </summary>
		private bool FilledProps_GetFirstLastFromFullName(out String sFirst, out String sLast)
		{
			sFirst = "";
			sLast = "";

			TPropValue oFullName = FilledProps_Find("LID_PROPC_FULLNAME");
			if (oFullName == null)
				return false;
			TPropValue oTitle = FilledProps_Find("LID_PROPC_TITLE");
			TPropValue oSuffix = FilledProps_Find("LID_PROPC_SUFFIX");
			TPropValue oMiddleName = FilledProps_Find("LID_PROPC_MIDDLENAME");

			return GetFirstLastFromFullName(
				out sFirst, out sLast,
				oFullName == null ? "" : oFullName.sValue,
				oTitle == null ? "" : oTitle.sValue,
				oMiddleName == null ? "" : oMiddleName.sValue,
				oSuffix == null ? "" : oSuffix.sValue);
		}
		/// <summary>
		/// Strips the title as a prefix, the suffix as a trailing part and the middle name wherever
		/// it is, then splits the rest at its first space. For example "Dr. John Q Smith Jr." with
		/// title "Dr.", middle "Q" and suffix "Jr." becomes "John Q Smith"; the inner " Q " at
		/// index 4 gives first "John" and last "Smith". Without a middle name, "John Smith Jones"
		/// gives "John" and "Smith Jones".
		/// </summary>
		private static bool GetFirstLastFromFullName(out String sFirst, out String sLast, String sFullName, String sTitle, String sMiddleName, String sSuffix)
		{
			sFirst = "";
			sLast = "";
			try
			{
				if (String.IsNullOrEmpty(sFullName))
					return false;
				String sArea = sFullName;

				// A full name made only of the title, suffix or middle name yields nothing usable,
				// so each such case returns false at once.
				if (!String.IsNullOrEmpty(sTitle))
				{
					if (String.Compare(sArea, sTitle, true) == 0)
						return false;
					if (sArea.StartsWith(sTitle + " ", StringComparison.OrdinalIgnoreCase))
						sArea = sArea.Substring(sTitle.Length + 1).TrimStart();
				}
				if (!String.IsNullOrEmpty(sSuffix))
				{
					if (String.Compare(sArea, sSuffix, true) == 0)
						return false;
					if (sArea.EndsWith(" " + sSuffix, StringComparison.OrdinalIgnoreCase))
						sArea = sArea.Substring(0, sArea.Length - sSuffix.Length - 1).TrimEnd();
				}
				if (!String.IsNullOrEmpty(sMiddleName))
				{
					if (String.Compare(sArea, sMiddleName, true) == 0)
						return false;
					if (sArea.StartsWith(sMiddleName + " ", StringComparison.OrdinalIgnoreCase))
						sArea = sArea.Substring(sMiddleName.Length + 1);
					else if (sArea.EndsWith(" " + sMiddleName, StringComparison.OrdinalIgnoreCase))
						sArea = sArea.Substring(0, sArea.Length - sMiddleName.Length - 1);
					else
					{
						// An inner middle name splits the name itself: text before it becomes the
						// first name and text after it the last name, and emptying sArea skips the
						// space split below.
						int nPos = sArea.IndexOf(" " + sMiddleName + " ", StringComparison.OrdinalIgnoreCase);
						if (nPos != -1)
						{
							sFirst = sArea.Substring(0, nPos).TrimEnd();
							sLast = sArea.Substring(nPos + sMiddleName.Length + 2).TrimStart();
							sArea = "";
						}
					}
				}
				// With no space the whole remainder becomes the first name and the last name stays
				// empty.
				if (sArea.Length > 0)
				{
					int nPos = sArea.IndexOf(' ');
					if (nPos == -1)
						sFirst = sArea;
					else
					{
						sFirst = sArea.Substring(0, nPos).TrimEnd();
						sLast = sArea.Substring(nPos + 1).TrimStart();
					}
				}
			}
			catch (Exception ex)
			{
				Globals.Log.Error(dbgMODULENAME + ".GetFirstLastFromFullName", ex,
					"FullName   =" + sFullName + "\n" +
					"Title      =" + sTitle + "\n" +
					"MiddleName =" + sMiddleName + "\n" +
					"Suffix     =" + sSuffix);
			}

			// On an exception whatever parts were already set decide the result.
			return sFirst.Length > 0 || sLast.Length > 0;
		}
		/// <summary>
		/// Returns the first entry with that LID, or null.
		/// </summary>
		private TPropValue FilledProps_Find(String sLID)
		{
			for (int i = 0; i < m_lstFilledProps.Count; i++)
				if (sLID == m_lstFilledProps[i].sLIDName)
					return m_lstFilledProps[i];
			return null;
		}
		private TPropValue FilledProps_FindFirst(EPropColumn nColumn)
		{
			for (int i = 0; i < m_lstFilledProps.Count; i++)
				if (nColumn == m_lstFilledProps[i].nColumn)
					return m_lstFilledProps[i];
			return null;
		}
		/// <summary>
		/// Missing entries read as an empty string, which a non-empty address never equals.
		/// </summary>
		private String FilledProps_SafeGetValue(String sLID)
		{
			TPropValue o = FilledProps_Find(sLID);
			return o == null || o.sValue == null ? "" : o.sValue;
		}
		/// <summary>
		/// Builds sample instances without touching a store. The editable list holds single-field
		/// name, phone, company and email contacts with editable values snapshotted. The read-only
		/// list holds NonUnique-only and FileAs-based contacts, whose editable strings stay null,
		/// and ends with an empty contact.
		/// </summary>
		public static List<JunkContact> Debug_GetDemoList(bool bReadonlyList)
		{
			List<JunkContact> oRet = new List<JunkContact>();

			JunkContact o;
			int nID = 1;

			if (!bReadonlyList)
			{
				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_FIRSTNAME", "Johnathan");
				o.FilledProps_SetJunkType();
				o.InitEditableProps();
				oRet.Add(o);

				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_FIRSTNAME", "John");
				o.FilledProps_SetJunkType();
				o.InitEditableProps();
				oRet.Add(o);

				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_LASTNAME", "Smith");
				o.FilledProps_SetJunkType();
				o.InitEditableProps();
				oRet.Add(o);

				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_FIRSTNAME", "Jonas");
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_LASTNAME", "Jonaitis");
				o.FilledProps_SetJunkType();
				o.InitEditableProps();
				oRet.Add(o);

				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_FIRSTNAME", "Petras");
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_LASTNAME", "Petraitis");
				o.FilledProps_SetJunkType();
				o.InitEditableProps();
				oRet.Add(o);

				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_FIRSTNAME", "Johnie");
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_LASTNAME", "Walker");
				o.FilledProps_SetJunkType();
				o.InitEditableProps();
				oRet.Add(o);


				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_FIRSTNAME", "Jack");
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_LASTNAME", "Daniels");
				o.FilledProps_SetJunkType();
				o.InitEditableProps();
				oRet.Add(o);


				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Phones, "LID_PROPC_HOMEFAXNUMBER", "Phone");
				o.FilledProps_SetJunkType();
				o.InitEditableProps();
				oRet.Add(o);

				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_COMPANYNAME", "Samplesoft");
				o.FilledProps_SetJunkType();
				o.InitEditableProps();
				oRet.Add(o);

				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Emails, "LID_PROPC_EMAIL2ADDRESS", "info@samplesoft.example");
				o.FilledProps_SetJunkType();
				o.InitEditableProps();
				oRet.Add(o);
			}

			// Each of these mixes at most one field outside the NonUnique column, so they classify
			// as OtherPossibleJunk.
			if (bReadonlyList)
			{
				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.NonUnique, "LID_PROPC_CATEGORIES", "Blue Category");
				o.FilledProps_Add(EPropColumn.NonUnique, "LID_PROPC_MAILINGADDRESS", "New York");
				o.FilledProps_Add(EPropColumn.NonUnique, "LID_PROPC_GENDER", Globals.Gender2Str(rdoGender.rdoMale));
				o.FilledProps_SetJunkType();
				oRet.Add(o);

				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_FILEAS", "John Smith");
				o.FilledProps_Add(EPropColumn.NonUnique, "LID_PROPC_GENDER", Globals.Gender2Str(rdoGender.rdoMale));
				o.FilledProps_Add(EPropColumn.NonUnique, "LID_PROPC_COMPUTERNETWORKNAME", "Workgroup");
				o.FilledProps_SetJunkType();
				oRet.Add(o);


				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_FILEAS", "John Smith1");
				o.FilledProps_Add(EPropColumn.NonUnique, "LID_PROPC_GENDER", Globals.Gender2Str(rdoGender.rdoMale));
				o.FilledProps_Add(EPropColumn.NonUnique, "LID_PROPC_COMPUTERNETWORKNAME", "Workgroup");
				o.FilledProps_SetJunkType();
				oRet.Add(o);

				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_FILEAS", "John Smith2");
				o.FilledProps_Add(EPropColumn.NonUnique, "LID_PROPC_GENDER", Globals.Gender2Str(rdoGender.rdoMale));
				o.FilledProps_Add(EPropColumn.NonUnique, "LID_PROPC_COMPUTERNETWORKNAME", "Workgroup");
				o.FilledProps_SetJunkType();
				oRet.Add(o);


				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_FILEAS", "John Smith3");
				o.FilledProps_Add(EPropColumn.NonUnique, "LID_PROPC_GENDER", Globals.Gender2Str(rdoGender.rdoMale));
				o.FilledProps_Add(EPropColumn.NonUnique, "LID_PROPC_COMPUTERNETWORKNAME", "Workgroup");
				o.FilledProps_SetJunkType();
				oRet.Add(o);

				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_FILEAS", "John Smith4");
				o.FilledProps_Add(EPropColumn.NonUnique, "LID_PROPC_GENDER", Globals.Gender2Str(rdoGender.rdoMale));
				o.FilledProps_Add(EPropColumn.NonUnique, "LID_PROPC_COMPUTERNETWORKNAME", "Workgroup");
				o.FilledProps_SetJunkType();
				oRet.Add(o);


				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_Add(EPropColumn.Unique, "LID_PROPC_FILEAS", "John Smith5");
				o.FilledProps_Add(EPropColumn.NonUnique, "LID_PROPC_GENDER", Globals.Gender2Str(rdoGender.rdoMale));
				o.FilledProps_Add(EPropColumn.NonUnique, "LID_PROPC_COMPUTERNETWORKNAME", "Workgroup");
				o.FilledProps_SetJunkType();
				oRet.Add(o);

				// With no fields the recomputation gives EmptyJunk, matching the constructor
				// default.
				o = new JunkContact("EntryID" + nID.ToString(), "StoreID");
				nID++;
				o.FilledProps_SetJunkType();
				oRet.Add(o);
			}


			return oRet;
		}
	}
}
