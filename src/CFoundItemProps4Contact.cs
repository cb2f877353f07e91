/*
 * Captures a contact item read through Redemption into plain fields and turns them into strings
 * for a duplicates display. Load must run first: it calls the base loader and then copies names,
 * phones, e-mails, three addresses, dates, the flattened body and the photo. GetDisplayValue
 * returns one value for a property key. GetDisplayProps builds an ordered list of non-empty values
 * within a total budget and a separate phone budget. The two Add helpers share those budgets by
 * ref, and every value passes through TrimToSingleLine.
 */
using System;
using System.Collections.Generic;

namespace DuplicateRemover
{
	class CFoundItemProps4Contact : CFoundItemProps
	{
		/// <summary>
		/// Hides the base constant with new so that error log entries from GetDisplayValue are
		/// prefixed with this class's module name.
		/// </summary>
		private new const string MODULENAME = "CFoundItemProps4Contact";

		/// <summary>
		/// Has no backing field and is recomputed from FirstName, LastName and CompanyName on every
		/// read, so it reflects any later change to those fields.
		/// </summary>
		private MergeDR.EContactType ContactType { get { return MergeDR.GetContactType(FirstName, LastName, CompanyName); } }

		/// <summary>
		/// Load copies these straight from the contact without any null check, so any of them may
		/// be null; the display code maps null to an empty string.
		/// </summary>
		public string FullName, Title, FirstName, MiddleName, LastName, Suffix, CompanyName, JobTitle, Department, AssistantPhone, BisinessPhone, BisinessPhone2, BusinessFax, CallbackPhone, CarPhone, CompanyPhone, HomeFax, HomePhone, HomePhone2, ISDN, MobilePhone, OtherFax, OtherPhone, Pager, PrimaryPhone, RadioPhone, Telex, TTYTDDPhone, Email1Address, Email2Address, Email3Address;
		/// <summary>
		/// Decides which of the three addresses GetDisplayProps lists first.
		/// </summary>
		public Redemption.rdoMailingAddress SelectedMailingAddress;
		/// <summary>
		/// Holds the parts of one postal address plus the combined FullAddress; GetDisplayProps
		/// shows only FullAddress.
		/// </summary>
		public class TAddress
		{
			public string City, Country, PostalCode, PostOfficeBox, State, Street, FullAddress;
		}
		/// <summary>
		/// Created up front so the address fields are not null before Load; Load replaces all three
		/// with fresh instances.
		/// </summary>
		public TAddress BusinessAddress = new TAddress();
		public TAddress HomeAddress = new TAddress();
		public TAddress OtherAddress = new TAddress();

		public string BusinessHomePage, PersonalHomePage, IMAddress, OfficeLocation, Profession, NickName, ManagerName, AssistantName, Spouse;
		/// <summary>
		/// Stays null when the contact has no date, and GetDisplayProps skips the date in that
		/// case.
		/// </summary>
		public DateTime? Birthday, Anniversary;
		public string InternetFreeBusyAddress, CustomerID, GovernmentID;
		public Redemption.rdoGender Gender;
		/// <summary>
		/// Filled from the body by TrimToSingleLine with a limit of 256, so it is one line of at
		/// most 256 characters, including the "..." suffix when it is cut.
		/// </summary>
		public string Notes256;

		public bool HasPicture;
		public System.Drawing.Bitmap PhotoPreview;
		public bool HasVisibleAttachment;

		/// <summary>
		/// Sets the item type at construction; Load sets it again right after base.Load, so the
		/// contact type also holds after loading.
		/// </summary>
		public CFoundItemProps4Contact()
		{
			base.ItemType = Redemption.rdoItemType.olContactItem;
		}

		/// <summary>
		/// Joins Title, FirstName, MiddleName, LastName and Suffix in that order with single
		/// spaces, skipping null or empty parts, so there is never a leading or doubled space. For
		/// example, Title "Dr", no first name and LastName "Lee" give "Dr Lee". If all parts are
		/// empty the result is "". Whitespace-only parts are not skipped.
		/// </summary>
		public string FullNameFromParts
		{
			get
			{
				var sRet = string.Empty;
				var sPart = (string)null;
				sPart = this.Title;

				if (!string.IsNullOrEmpty(sPart)) sRet += string.Format("{0}{1}", ((sRet.Length == 0) ? "" : " "), sPart);
				sPart = this.FirstName;
				if (!string.IsNullOrEmpty(sPart)) sRet += string.Format("{0}{1}", ((sRet.Length == 0) ? "" : " "), sPart);
				sPart = this.MiddleName;
				if (!string.IsNullOrEmpty(sPart)) sRet += string.Format("{0}{1}", ((sRet.Length == 0) ? "" : " "), sPart);
				sPart = this.LastName;
				if (!string.IsNullOrEmpty(sPart)) sRet += string.Format("{0}{1}", ((sRet.Length == 0) ? "" : " "), sPart);
				sPart = this.Suffix;
				if (!string.IsNullOrEmpty(sPart)) sRet += string.Format("{0}{1}", ((sRet.Length == 0) ? "" : " "), sPart);
				return sRet;
			}
		}

		/// <summary>
		/// Expects a contact item: the cast to RDOContactItem throws if the item is of another
		/// kind.
		/// </summary>
		protected override void Load(Redemption.RDOMail oRdoItem)
		{
			Redemption.RDOContactItem oRdoContact;
			base.Load(oRdoItem);

			base.ItemType = Redemption.rdoItemType.olContactItem;
			oRdoContact = (Redemption.RDOContactItem)oRdoItem;
			// The display title comes from the preview helper, not from FullName, and so may
			// differ from it.
			base.DisplayTitle = PreviewContact.GetDisplayName(oRdoContact, true);

			FullName = oRdoContact.FullName;
			Title = oRdoContact.Title;
			FirstName = oRdoContact.FirstName;
			MiddleName = oRdoContact.MiddleName;
			LastName = oRdoContact.LastName;
			Suffix = oRdoContact.Suffix;
			CompanyName = oRdoContact.CompanyName;
			JobTitle = oRdoContact.JobTitle;
			Department = oRdoContact.Department;
			AssistantPhone = oRdoContact.AssistantTelephoneNumber;
			BisinessPhone = oRdoContact.BusinessTelephoneNumber;
			BisinessPhone2 = oRdoContact.Business2TelephoneNumber;
			BusinessFax = oRdoContact.BusinessFaxNumber;
			CallbackPhone = oRdoContact.CallbackTelephoneNumber;
			CarPhone = oRdoContact.CarTelephoneNumber;
			CompanyPhone = oRdoContact.CompanyMainTelephoneNumber;
			HomeFax = oRdoContact.HomeFaxNumber;
			HomePhone = oRdoContact.HomeTelephoneNumber;
			HomePhone2 = oRdoContact.Home2TelephoneNumber;
			ISDN = oRdoContact.ISDNNumber;
			MobilePhone = oRdoContact.MobileTelephoneNumber;
			OtherFax = oRdoContact.OtherFaxNumber;
			OtherPhone = oRdoContact.OtherTelephoneNumber;
			Pager = oRdoContact.PagerNumber;
			PrimaryPhone = oRdoContact.PrimaryTelephoneNumber;
			RadioPhone = oRdoContact.RadioTelephoneNumber;
			Telex = oRdoContact.TelexNumber;
			TTYTDDPhone = oRdoContact.TTYTDDTelephoneNumber;
			// E-mail addresses are resolved to SMTP form by a helper taking slot index 1 to 3,
			// rather than copied raw from the item.
			Email1Address = Globals.GetContactSmtpEmailAddress(oRdoContact, 1);
			Email2Address = Globals.GetContactSmtpEmailAddress(oRdoContact, 2);
			Email3Address = Globals.GetContactSmtpEmailAddress(oRdoContact, 3);
			SelectedMailingAddress = oRdoContact.SelectedMailingAddress;

			// A fresh TAddress per address type keeps any part from an earlier load from surviving
			// when the item is loaded again.
			BusinessAddress = new TAddress();
			BusinessAddress.FullAddress = oRdoContact.BusinessAddress;
			BusinessAddress.City = oRdoContact.BusinessAddressCity;
			BusinessAddress.Country = oRdoContact.BusinessAddressCountry;
			BusinessAddress.PostalCode = oRdoContact.BusinessAddressPostalCode;
			BusinessAddress.PostOfficeBox = oRdoContact.BusinessAddressPostOfficeBox;
			BusinessAddress.State = oRdoContact.BusinessAddressState;
			BusinessAddress.Street = oRdoContact.BusinessAddressStreet;
			HomeAddress = new TAddress();
			HomeAddress.FullAddress = oRdoContact.HomeAddress;
			HomeAddress.City = oRdoContact.HomeAddressCity;
			HomeAddress.Country = oRdoContact.HomeAddressCountry;
			HomeAddress.PostalCode = oRdoContact.HomeAddressPostalCode;
			HomeAddress.PostOfficeBox = oRdoContact.HomeAddressPostOfficeBox;
			HomeAddress.State = oRdoContact.HomeAddressState;
			HomeAddress.Street = oRdoContact.HomeAddressStreet;
			OtherAddress = new TAddress();
			OtherAddress.FullAddress = oRdoContact.OtherAddress;
			OtherAddress.City = oRdoContact.OtherAddressCity;
			OtherAddress.Country = oRdoContact.OtherAddressCountry;
			OtherAddress.PostalCode = oRdoContact.OtherAddressPostalCode;
			OtherAddress.PostOfficeBox = oRdoContact.OtherAddressPostOfficeBox;
			OtherAddress.State = oRdoContact.OtherAddressState;
			OtherAddress.Street = oRdoContact.OtherAddressStreet;

			BusinessHomePage = oRdoContact.BusinessHomePage;
			PersonalHomePage = oRdoContact.PersonalHomePage;

			IMAddress = oRdoContact.IMAddress;

			OfficeLocation = oRdoContact.OfficeLocation;
			Profession = oRdoContact.Profession;
			NickName = oRdoContact.NickName;
			ManagerName = oRdoContact.ManagerName;
			AssistantName = oRdoContact.AssistantName;
			Spouse = oRdoContact.Spouse;

			// RdoDate2NDate gives the nullable form that the display code tests against null.
			Birthday = RdoDate2NDate(oRdoContact.Birthday);
			Anniversary = RdoDate2NDate(oRdoContact.Anniversary);

			InternetFreeBusyAddress = oRdoContact.InternetFreeBusyAddress;
			CustomerID = oRdoContact.CustomerID;
			GovernmentID = oRdoContact.GovernmentIDNumber;
			Gender = oRdoContact.Gender;
			// A 300-character body becomes its first 253 characters plus "...", 256 in all.
			Notes256 = TrimToSingleLine(oRdoContact.Body, 256, "...");

			HasPicture = oRdoContact.HasPicture;
			HasVisibleAttachment = Item_HasVisibleAttachment((Redemption.RDOMail)oRdoContact, true);
			// The photo preview is requested with the size limit that CtlContactsDuplicates
			// defines.
			PhotoPreview = Globals.GetContactPhoto(oRdoContact, CtlContactsDuplicates.PhotoCustomMaxSize);
		}

		/// <summary>
		/// Handles only the keys listed here. Any other key, including null, is logged as an error
		/// and returns "". A null field also returns "" through the final ?? operator, so callers
		/// never get null.
		/// </summary>
		public override string GetDisplayValue(string sPropKey)
		{
			var sResult = (string)null;

			switch (sPropKey)
			{
				case "Contact.MiddleName": sResult = this.MiddleName; break;
				case "Contact.LastName": sResult = this.LastName; break;
				case "Contact.Title": sResult = this.Title; break;
				case "Contact.Suffix": sResult = this.Suffix; break;
				case "Contact.Birthday": sResult = NDate2Str(this.Birthday); break;
				case "Contact.Anniversary": sResult = NDate2Str(this.Anniversary); break;
				case "Contact.IMAddress": sResult = this.IMAddress; break;
				case "Contact.NickName": sResult = this.NickName; break;
				case "Contact.CustomerID": sResult = this.CustomerID; break;
				case "Contact.GovernmentIDNumber": sResult = this.GovernmentID; break;
				case "Contact.Gender": sResult = Globals.Gender2Str(this.Gender); break;
				case "Contact.CompanyName": sResult = this.CompanyName; break;
				case "Contact.Department": sResult = this.Department; break;
				case "Contact.OfficeLocation": sResult = this.OfficeLocation; break;
				// Derived from the name fields through ContactTypeAsStr rather than read from a
				// stored field.
				case "Contact.Type": sResult = this.ContactTypeAsStr; break;
				default: Globals.Log.ErrorFormat(MODULENAME + ".GetDisplayValue", 0, "Unsupported key = \"{0}\"", sPropKey ?? string.Empty); break;
			}
			return sResult ?? string.Empty;
		}

		/// <summary>
		/// One displayed row: the property key, the value already flattened to a single line, and
		/// an optional localized label in ValueNote.
		/// </summary>
		public class TPropValue
		{
			/// <summary>
			/// The setter is private, so Key cannot change after construction; this keeps the
			/// cached IsPhone answer valid.
			/// </summary>
			public string Key { get; private set; }
			public string Value;
			public string ValueNote;
			public TPropValue(string Key, string Value, string ValueNote)
			{
				this.Key = Key;
				this.Value = Value;
				this.ValueNote = ValueNote;
				this.m_pbIsPhone = null;
			}
			/// <summary>
			/// Null until IsPhone is first read; it then caches the result of the key switch.
			/// </summary>
			private bool? m_pbIsPhone;
			/// <summary>
			/// True for the 19 phone and fax keys that GetDisplayProps passes to
			/// GetDisplayProps_AddPhone, and false for every other key.
			/// </summary>
			public bool IsPhone
			{
				get
				{
					if (!m_pbIsPhone.HasValue)
					{
						switch (Key)
						{
							case "Contact.BusinessTelephoneNumber":
							case "Contact.Business2TelephoneNumber":
							case "Contact.PrimaryTelephoneNumber":
							case "Contact.MobileTelephoneNumber":
							case "Contact.HomeTelephoneNumber":
							case "Contact.CompanyMainTelephoneNumber":
							case "Contact.OtherTelephoneNumber":
							case "Contact.Home2TelephoneNumber":
							case "Contact.AssistantTelephoneNumber":
							case "Contact.BusinessFaxNumber":
							case "Contact.CallbackTelephoneNumber":
							case "Contact.HomeFaxNumber":
							case "Contact.ISDNNumber":
							case "Contact.OtherFaxNumber":
							case "Contact.PagerNumber":
							case "Contact.RadioTelephoneNumber":
							case "Contact.TelexNumber":
							case "Contact.TTYTDDTelephoneNumber":
							case "Contact.CarTelephoneNumber":
								m_pbIsPhone = true; break;
							default: m_pbIsPhone = false; break;
						}
					}
					return m_pbIsPhone.Value;
				}
			}
		}

		/// <summary>
		/// cProps caps the number of rows and cPhoneProps caps the phone rows. Each helper returns
		/// false once a budget is used up, and the method then stops. For example, with cProps 3,
		/// CompanyName "A", empty JobTitle and Department "B", the budget drops to 1. The first
		/// non-empty phone brings it to 0 and returns false, the &amp;&amp; chain skips the
		/// remaining phones, and the check after the chain returns three rows.
		/// </summary>
		public List<TPropValue> GetDisplayProps(int cProps, int cPhoneProps = 5/*Only 5 phones is okay*/, bool bNotes = true)
		{
			var lst = new List<TPropValue>();

			if (!GetDisplayProps_Add(lst, "Contact.CompanyName", this.CompanyName, string.Empty, ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, "Contact.JobTitle", this.JobTitle, string.Empty, ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, "Contact.Department", this.Department, string.Empty, ref cProps)) return lst;
			// Put the phones before emails as emails are shown compactly in one/two lines of a column
			if (GetDisplayProps_AddPhone(lst, "Contact.BusinessTelephoneNumber", this.BisinessPhone, Globals.Lang["LID_LABELC_BUSINESSTELEPHONENUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.Business2TelephoneNumber", this.BisinessPhone2, Globals.Lang["LID_LABELC_BUSINESS2TELEPHONENUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.PrimaryTelephoneNumber", this.PrimaryPhone, Globals.Lang["LID_LABELC_PRIMARYTELEPHONENUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.MobileTelephoneNumber", this.MobilePhone, Globals.Lang["LID_LABELC_MOBILETELEPHONENUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.HomeTelephoneNumber", this.HomePhone, Globals.Lang["LID_LABELC_HOMETELEPHONENUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.CompanyMainTelephoneNumber", this.CompanyPhone, Globals.Lang["LID_LABELC_COMPANYMAINTELEPHONENUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.OtherTelephoneNumber", this.OtherPhone, Globals.Lang["LID_LABELC_OTHERTELEPHONENUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.Home2TelephoneNumber", this.HomePhone2, Globals.Lang["LID_LABELC_HOME2TELEPHONENUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.AssistantTelephoneNumber", this.AssistantPhone, Globals.Lang["LID_LABELC_ASSISTANTTELEPHONENUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.BusinessFaxNumber", this.BusinessFax, Globals.Lang["LID_LABELC_BUSINESSFAXNUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.CallbackTelephoneNumber", this.CallbackPhone, Globals.Lang["LID_LABELC_CALLBACKTELEPHONENUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.HomeFaxNumber", this.HomeFax, Globals.Lang["LID_LABELC_HOMEFAXNUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.ISDNNumber", this.ISDN, Globals.Lang["LID_LABELC_ISDNNUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.OtherFaxNumber", this.OtherFax, Globals.Lang["LID_LABELC_OTHERFAXNUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.PagerNumber", this.Pager, Globals.Lang["LID_LABELC_PAGERNUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.RadioTelephoneNumber", this.RadioPhone, Globals.Lang["LID_LABELC_RADIOTELEPHONENUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.TelexNumber", this.Telex, Globals.Lang["LID_LABELC_TELEXNUMBER"], ref cProps, ref cPhoneProps) &&
				GetDisplayProps_AddPhone(lst, "Contact.TTYTDDTelephoneNumber", this.TTYTDDPhone, Globals.Lang["LID_LABELC_TTYTDDTELEPHONENUMBER"], ref cProps, ref cPhoneProps))
				GetDisplayProps_AddPhone(lst, "Contact.CarTelephoneNumber", this.CarPhone, Globals.Lang["LID_LABELC_CARTELEPHONENUMBER"], ref cProps, ref cPhoneProps);
			// The car phone result and a spent phone budget do not end the method, because only
			// the total budget is checked here.
			if (cProps <= 0) return lst;
			if (!GetDisplayProps_Add(lst, "Contact.Email1Address", this.Email1Address, string.Empty, ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, "Contact.Email2Address", this.Email2Address, string.Empty, ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, "Contact.Email3Address", this.Email3Address, string.Empty, ref cProps)) return lst;
			// The address selected for mailing goes first: Home gives home, business, other; Other
			// gives other, business, home; any other value gives business, home, other.
			var sKeys = new string[3]; var sValues = new string[3]; var i = 0;
			switch (this.SelectedMailingAddress)
			{
				case Redemption.rdoMailingAddress.olHome:
					sKeys[i] = "Contact.HomeAddress"; sValues[i] = this.HomeAddress.FullAddress; i++;
					sKeys[i] = "Contact.BusinessAddress"; sValues[i] = this.BusinessAddress.FullAddress; i++;
					sKeys[i] = "Contact.OtherAddress"; sValues[i] = this.OtherAddress.FullAddress; i++;
					break;
				case Redemption.rdoMailingAddress.olOther:
					sKeys[i] = "Contact.OtherAddress"; sValues[i] = this.OtherAddress.FullAddress; i++;
					sKeys[i] = "Contact.BusinessAddress"; sValues[i] = this.BusinessAddress.FullAddress; i++;
					sKeys[i] = "Contact.HomeAddress"; sValues[i] = this.HomeAddress.FullAddress; i++;
					break;
				default:
					sKeys[i] = "Contact.BusinessAddress"; sValues[i] = this.BusinessAddress.FullAddress; i++;
					sKeys[i] = "Contact.HomeAddress"; sValues[i] = this.HomeAddress.FullAddress; i++;
					sKeys[i] = "Contact.OtherAddress"; sValues[i] = this.OtherAddress.FullAddress; i++;
					break;
			}
			if (!GetDisplayProps_Add(lst, sKeys[0], sValues[0], string.Empty, ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, sKeys[1], sValues[1], string.Empty, ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, sKeys[2], sValues[2], string.Empty, ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, "Contact.BusinessHomePage", this.BusinessHomePage, string.Empty, ref cProps)) return lst;
			// The result is not returned on, so that the check below can still compare the two
			// home pages.
			GetDisplayProps_Add(lst, "Contact.PersonalHomePage", this.PersonalHomePage, string.Empty, ref cProps); //(No return)
			if (lst.Count >= 2 &&
				(lst[lst.Count - 1].Key == "Contact.PersonalHomePage") &&
				(lst[lst.Count - 2].Key == "Contact.BusinessHomePage") &&
				string.Compare(lst[lst.Count - 1].Value, lst[lst.Count - 2].Value, true) == 0)
			{
				lst.RemoveAt(lst.Count - 1);
				cProps++;
			}
			else if (cProps <= 0)
				return lst;

			if (!GetDisplayProps_Add(lst, "Contact.IMAddress", this.IMAddress, Globals.Lang["LID_LABELC_IMADDRESS"], ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, "Contact.OfficeLocation", this.OfficeLocation, Globals.Lang["LID_LABELC_OFFICELOCATION"], ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, "Contact.Profession", this.Profession, Globals.Lang["LID_LABELC_PROFESSION"], ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, "Contact.NickName", this.NickName, Globals.Lang["LID_LABELC_NICKNAME"], ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, "Contact.ManagerName", this.ManagerName, Globals.Lang["LID_LABELC_MANAGERNAME"], ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, "Contact.AssistantName", this.AssistantName, Globals.Lang["LID_LABELC_ASSISTANTNAME"], ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, "Contact.Spouse", this.Spouse, Globals.Lang["LID_LABELC_SPOUSE"], ref cProps)) return lst;
			// Dates without a value are skipped before any budget is spent.
			if (this.Birthday != null && !GetDisplayProps_Add(lst, "Contact.Birthday", NDate2Str(this.Birthday), Globals.Lang["LID_LABELC_BIRTHDAY"], ref cProps)) return lst;
			if (this.Anniversary != null && !GetDisplayProps_Add(lst, "Contact.Anniversary", NDate2Str(this.Anniversary), Globals.Lang["LID_LABELC_ANNIVERSARY"], ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, "Contact.InternetFreeBusyAddress", this.InternetFreeBusyAddress, string.Empty, ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, "Contact.CustomerID", this.CustomerID, Globals.Lang["LID_LABELC_CUSTOMERID"], ref cProps)) return lst;
			if (!GetDisplayProps_Add(lst, "Contact.GovernmentIDNumber", this.GovernmentID, Globals.Lang["LID_LABELC_GOVERNMENTIDNUMBER"], ref cProps)) return lst;
			// Gender is always passed as text, so whether it is listed depends on Gender2Str
			// returning a non-empty string.
			if (!GetDisplayProps_Add(lst, "Contact.Gender", Globals.Gender2Str(this.Gender), string.Empty, ref cProps)) return lst;
			// The notes row comes last, so its result is not checked.
			if (bNotes) GetDisplayProps_Add(lst, "Contact.Body", this.Notes256, Globals.Lang["LID_LABELC_BODY"], ref cProps); //(No return)
			return lst;
		}

		/// <summary>
		/// Returns false without adding when the budget is already negative. A null, empty or
		/// whitespace-only value adds nothing, spends no budget and returns true. Otherwise the row
		/// is added with the trimmed value, cProps is decreased, and the return value tells whether
		/// any budget is left.
		/// </summary>
		bool GetDisplayProps_Add(List<TPropValue> lst, string sKey, string sValue, string sValueNote, ref int cProps)
		{
			if (cProps < 0) return false;
			sValue = TrimToSingleLine(sValue);
			if (string.IsNullOrEmpty(sValue)) return true;
			lst.Add(new TPropValue(sKey, sValue, sValueNote));
			cProps--; return (cProps > 0);
		}
		/// <summary>
		/// Works like GetDisplayProps_Add but spends from both budgets, and returns false as soon
		/// as either one reaches zero or is negative.
		/// </summary>
		bool GetDisplayProps_AddPhone(List<TPropValue> lst, string sKey, string sValue, string sValueNote, ref int cProps, ref int cPhoneProps)
		{
			if (cProps < 0 || cPhoneProps < 0) return false;
			sValue = TrimToSingleLine(sValue);
			if (string.IsNullOrEmpty(sValue)) return true;
			lst.Add(new TPropValue(sKey, sValue, sValueNote));
			cProps--; cPhoneProps--; return (cProps > 0 && cPhoneProps > 0);
		}
		/// <summary>
		/// Turns null into "" and line breaks into spaces, then trims. nMaxLen 0 or less means no
		/// limit.
		/// </summary>
		string TrimToSingleLine(string sValue, int nMaxLen = 0, string sMaxLenSuffix = "...")
		{
			if (sValue == null) return string.Empty;
			if (sValue.Length == 0) return sValue;
			// The replacements run only when a CR or LF is present.
			if (sValue.IndexOfAny("\r\n".ToCharArray()) >= 0)
			{
				// CRLF is replaced before the lone CR and LF, so one Windows line break becomes a
				// single space rather than two.
				sValue = sValue.Replace("\r\n", " ");
				sValue = sValue.Replace("\r", " ");
				sValue = sValue.Replace("\n", " ");
			}
			sValue = sValue.Trim();

			if (nMaxLen > 0)
			{
				if (sValue.Length > nMaxLen)
				{
					// If the suffix is empty or at least as long as nMaxLen, the value is cut to
					// exactly nMaxLen with no suffix. For example, nMaxLen 2 with "..." keeps just
					// two characters.
					if (sMaxLenSuffix.Length == 0 || nMaxLen - sMaxLenSuffix.Length <= 0)
						sValue = sValue.Substring(0, nMaxLen);
					else
						sValue = sValue.Substring(0, nMaxLen - sMaxLenSuffix.Length) + sMaxLenSuffix;
				}
			}
			return sValue;
		}

		/// <summary>
		/// Returns the localized label for the three known contact types. Any other enum value
		/// produces the untranslated text "UnknownContact(n)", where n is its integer value.
		/// </summary>
		public string ContactTypeAsStr { 
			get
			{
				switch (ContactType)
				{
					case MergeDR.EContactType.ctEmptyContact: return Globals.Lang["LID_CONTACT_TYPE_EMPTY"];
					case MergeDR.EContactType.ctPersonalContact: return Globals.Lang["LID_CONTACT_TYPE_PERSONAL"];
					case MergeDR.EContactType.ctCompanyContact: return Globals.Lang["LID_CONTACT_TYPE_COMPANY"];
					default: return "UnknownContact(" + ((int)ContactType).ToString() + ")";
				}
			}
		}
	}
}
