/*
 * Holds an in-memory snapshot of one contact's names, phones, e-mails, addresses, photo and
 * modification time, read from a Redemption RDOContactItem, together with similarity and selection
 * fields. The constructor first sets every string field and address to empty values and can then
 * call LoadProps. LoadProps by IDs opens the item through the session and passes it to the
 * overload that reads each text field through SafeString, so no loaded text field is null. Clone
 * makes an independent copy, and the display-name helpers build a label from these fields with
 * fallbacks.
 */
using System;
using System.Drawing;
using Redemption;
using System.Drawing.Imaging;

namespace DuplicateRemover {
	class PreviewContact {
		const String dbgMODULENAME = "PreviewContact";

		/// <summary>
		/// The entry and store IDs let the parameterless LoadProps find the item again; the reading
		/// overload updates both from the item it reads.
		/// </summary>
		String m_EntryID = null;
		String m_StoreID = null;
		/// <summary>
		/// Stays false until a load succeeds; every LoadProps overload clears it first, so a failed
		/// reload reports false even when earlier data is still present.
		/// </summary>
		bool m_bPropsLoaded = false;

		public string FileAs;
		public string Title;
		public string FirstName;
		public string MiddleName;
		public string LastName;
		public string Suffix;
		public string CompanyName;
		public string JobTitle;
		public string Department;

		public string AssistantTelephoneNumber;
		public string BusinessFaxNumber;
		public string BusinessTelephoneNumber;
		public string Business2TelephoneNumber;
		public string CallbackTelephoneNumber;
		public string CarTelephoneNumber;
		public string CompanyMainTelephoneNumber;
		public string HomeFaxNumber;
		public string HomeTelephoneNumber;
		public string Home2TelephoneNumber;
		public string ISDNNumber;
		public string MobileTelephoneNumber;
		public string OtherFaxNumber;
		public string OtherTelephoneNumber;
		public string PagerNumber;
		public string PrimaryTelephoneNumber;
		public string RadioTelephoneNumber;
		public string TelexNumber;
		public string TTYTDDTelephoneNumber;

		public string Email1Address;
		public string Email2Address;
		public string Email3Address;

		/// <summary>
		/// Holds one postal address as plain strings that all start empty; Clone returns a separate
		/// object, so copies can be edited independently.
		/// </summary>
		public class TAddress {
			public string City;
			public string Country;
			public string PostalCode;
			public string PostOfficeBox;
			public string State;
			public string Street;
			public string FullAddress;

			public TAddress() {
				City = "";
				Country = "";
				PostalCode = "";
				PostOfficeBox = "";
				State = "";
				Street = "";
				FullAddress = "";
			}

			public TAddress Clone() {
				TAddress a = new TAddress();
				a.City = City;
				a.Country = Country;
				a.PostalCode = PostalCode;
				a.PostOfficeBox = PostOfficeBox;
				a.State = State;
				a.Street = Street;
				a.FullAddress = FullAddress;
				return a;
			}
		}
		public TAddress HomeAddress;
		public TAddress BusinessAddress;
		public TAddress OtherAddress;

		public string BusinessHomePage;
		public Bitmap Photo;

		public DateTime LMT;
		public Int32 FilledProps;

		public ESimilarType SimilarType;
		public string SimilarReasonLog = "";
		public string SimilarReasonFields = "";

		public bool Selected;

		/// <summary>
		/// Every text field and all three addresses are initialised before LoadProps runs, so
		/// DisplayName's Length checks see non-null values even when bLoadProps is false or the
		/// load fails.
		/// </summary>
		public PreviewContact(String sEntryID = "", String sStoreID = "", bool bLoadProps = false) {
			m_EntryID = sEntryID;
			m_StoreID = sStoreID;
			m_bPropsLoaded = false;
			FileAs = "";
			Title = "";
			FirstName = "";
			MiddleName = "";
			LastName = "";
			Suffix = "";
			CompanyName = "";
			JobTitle = "";
			Department = "";
			AssistantTelephoneNumber = "";
			BusinessFaxNumber = "";
			BusinessTelephoneNumber = "";
			Business2TelephoneNumber = "";
			CallbackTelephoneNumber = "";
			CarTelephoneNumber = "";
			CompanyMainTelephoneNumber = "";
			HomeFaxNumber = "";
			HomeTelephoneNumber = "";
			Home2TelephoneNumber = "";
			ISDNNumber = "";
			MobileTelephoneNumber = "";
			OtherFaxNumber = "";
			OtherTelephoneNumber = "";
			PagerNumber = "";
			PrimaryTelephoneNumber = "";
			RadioTelephoneNumber = "";
			TelexNumber = "";
			TTYTDDTelephoneNumber = "";
			Email1Address = "";
			Email2Address = "";
			Email3Address = "";
			HomeAddress = new TAddress();
			BusinessAddress = new TAddress();
			OtherAddress = new TAddress();
			BusinessHomePage = "";
			if (bLoadProps) {
				LoadProps();
			}
		}

		/// <summary>
		/// Strings are shared because they are immutable, but the photo is cloned and each address
		/// gets its own TAddress, so editing the copy leaves this object untouched. The bare
		/// PreviewContact() call loads nothing, because bLoadProps defaults to false.
		/// </summary>
		public PreviewContact Clone() {
			PreviewContact oCloned = new PreviewContact();
			oCloned.m_EntryID = m_EntryID;
			oCloned.m_StoreID = m_StoreID;
			oCloned.m_bPropsLoaded = m_bPropsLoaded;
			oCloned.Photo = (Photo == null) ? null : (Bitmap)Photo.Clone();
			oCloned.FileAs = FileAs;
			oCloned.Title = Title;
			oCloned.FirstName = FirstName;
			oCloned.MiddleName = MiddleName;
			oCloned.LastName = LastName;
			oCloned.Suffix = Suffix;
			oCloned.CompanyName = CompanyName;
			oCloned.JobTitle = JobTitle;
			oCloned.Department = Department;
			oCloned.AssistantTelephoneNumber = AssistantTelephoneNumber;
			oCloned.BusinessFaxNumber = BusinessFaxNumber;
			oCloned.BusinessTelephoneNumber = BusinessTelephoneNumber;
			oCloned.Business2TelephoneNumber = Business2TelephoneNumber;
			oCloned.CallbackTelephoneNumber = CallbackTelephoneNumber;
			oCloned.CarTelephoneNumber = CarTelephoneNumber;
			oCloned.CompanyMainTelephoneNumber = CompanyMainTelephoneNumber;
			oCloned.HomeFaxNumber = HomeFaxNumber;
			oCloned.HomeTelephoneNumber = HomeTelephoneNumber;
			oCloned.Home2TelephoneNumber = Home2TelephoneNumber;
			oCloned.ISDNNumber = ISDNNumber;
			oCloned.MobileTelephoneNumber = MobileTelephoneNumber;
			oCloned.OtherFaxNumber = OtherFaxNumber;
			oCloned.OtherTelephoneNumber = OtherTelephoneNumber;
			oCloned.PagerNumber = PagerNumber;
			oCloned.PrimaryTelephoneNumber = PrimaryTelephoneNumber;
			oCloned.RadioTelephoneNumber = RadioTelephoneNumber;
			oCloned.TelexNumber = TelexNumber;
			oCloned.TTYTDDTelephoneNumber = TTYTDDTelephoneNumber;
			oCloned.Email1Address = Email1Address;
			oCloned.Email2Address = Email2Address;
			oCloned.Email3Address = Email3Address;
			oCloned.HomeAddress = HomeAddress.Clone();
			oCloned.BusinessAddress = BusinessAddress.Clone();
			oCloned.OtherAddress = OtherAddress.Clone();
			oCloned.BusinessHomePage = BusinessHomePage;
			oCloned.LMT = LMT;
			oCloned.FilledProps = FilledProps;
			oCloned.SimilarType = SimilarType;
			oCloned.SimilarReasonLog = SimilarReasonLog;
			oCloned.SimilarReasonFields = SimilarReasonFields;
			oCloned.Selected = Selected;
			return oCloned;
		}

		public bool IsPropsLoaded {
			get {
				return m_bPropsLoaded;
			}
		}

		public bool LoadProps() {
			return LoadProps(m_EntryID, m_StoreID);
		}

		/// <summary>
		/// Opens the item by entry and store ID through Wizard.fp.RdoSession and reads it with code
		/// page handling on. Any exception, including a cast failure when the item is not an
		/// RDOContactItem, is logged and gives false. The COM reference is released after the try
		/// block whether or not the load succeeded.
		/// </summary>
		public bool LoadProps(String sEntryID, String sStoreID) {
			RDOContactItem oContact = null;

			m_bPropsLoaded = false;
			try {
				oContact = (RDOContactItem)Wizard.fp.RdoSession.GetMessageFromID(sEntryID, sStoreID);
				m_bPropsLoaded = LoadProps(oContact, sStoreID);
			} catch (Exception exc) {
				Globals.Log.Error("PreviewContact.LoadProps(2)", exc);
				m_bPropsLoaded = false;
			}
			Globals.ReleaseCOM(oContact, true);
			return m_bPropsLoaded;
		}

		/// <summary>
		/// Always allows the code page to be changed while reading.
		/// </summary>
		public bool LoadProps(RDOContactItem oContact, String sStoreID) {
			return LoadProps(oContact, sStoreID, true);
		}

		public bool LoadProps(RDOContactItem oContact, String sStoreID, bool bCanModifyCodePage) {
			int iOldCodepage = 0;

			m_bPropsLoaded = false;
			FilledProps = 0;
			// Fields are assigned one after another inside the try, so an exception midway leaves
			// a mix of newly read and earlier values while m_bPropsLoaded stays false.
			try {
				m_EntryID = oContact.EntryID;
				m_StoreID = sStoreID;
				// A non-zero InternetCodepage is saved and set to 0 while the fields are read; if
				// it was already 0, nothing is changed or restored.
				if (bCanModifyCodePage) {
					iOldCodepage = oContact.InternetCodepage;
					if (iOldCodepage != 0) {
						oContact.InternetCodepage = 0;
					}
				}
				Photo = Globals.GetContactPhoto(oContact);

				FileAs = SafeString(oContact.FileAs);
				Title = SafeString(oContact.Title);
				FirstName = SafeString(oContact.FirstName);
				MiddleName = SafeString(oContact.MiddleName);
				LastName = SafeString(oContact.LastName);
				Suffix = SafeString(oContact.Suffix);
				CompanyName = SafeString(oContact.CompanyName);
				JobTitle = SafeString(oContact.JobTitle);
				Department = SafeString(oContact.Department);
				AssistantTelephoneNumber = SafeString(oContact.AssistantTelephoneNumber);
				BusinessFaxNumber = SafeString(oContact.BusinessFaxNumber);
				BusinessTelephoneNumber = SafeString(oContact.BusinessTelephoneNumber);
				Business2TelephoneNumber = SafeString(oContact.Business2TelephoneNumber);
				CallbackTelephoneNumber = SafeString(oContact.CallbackTelephoneNumber);
				CarTelephoneNumber = SafeString(oContact.CarTelephoneNumber);
				CompanyMainTelephoneNumber = SafeString(oContact.CompanyMainTelephoneNumber);
				HomeFaxNumber = SafeString(oContact.HomeFaxNumber);
				HomeTelephoneNumber = SafeString(oContact.HomeTelephoneNumber);
				Home2TelephoneNumber = SafeString(oContact.Home2TelephoneNumber);
				ISDNNumber = SafeString(oContact.ISDNNumber);
				MobileTelephoneNumber = SafeString(oContact.MobileTelephoneNumber);
				OtherFaxNumber = SafeString(oContact.OtherFaxNumber);
				OtherTelephoneNumber = SafeString(oContact.OtherTelephoneNumber);
				PagerNumber = SafeString(oContact.PagerNumber);
				PrimaryTelephoneNumber = SafeString(oContact.PrimaryTelephoneNumber);
				RadioTelephoneNumber = SafeString(oContact.RadioTelephoneNumber);
				TelexNumber = SafeString(oContact.TelexNumber);
				TTYTDDTelephoneNumber = SafeString(oContact.TTYTDDTelephoneNumber);
				// Unlike the other fields, e-mail addresses come from a helper called with slot
				// numbers 1 to 3.
				Email1Address = SafeString(Globals.GetContactSmtpEmailAddress(oContact, 1));
				Email2Address = SafeString(Globals.GetContactSmtpEmailAddress(oContact, 2));
				Email3Address = SafeString(Globals.GetContactSmtpEmailAddress(oContact, 3));

				HomeAddress = new TAddress();
				// FullAddress takes the item's combined address text, while the other parts come
				// from the separate city, country, postal code, post office box, state and street
				// properties.
				HomeAddress.FullAddress = SafeString(oContact.HomeAddress);
				HomeAddress.City = SafeString(oContact.HomeAddressCity);
				HomeAddress.Country = SafeString(oContact.HomeAddressCountry);
				HomeAddress.PostalCode = SafeString(oContact.HomeAddressPostalCode);
				HomeAddress.PostOfficeBox = SafeString(oContact.HomeAddressPostOfficeBox);
				HomeAddress.State = SafeString(oContact.HomeAddressState);
				HomeAddress.Street = SafeString(oContact.HomeAddressStreet);

				BusinessAddress = new TAddress();
				BusinessAddress.FullAddress = SafeString(oContact.BusinessAddress);
				BusinessAddress.City = SafeString(oContact.BusinessAddressCity);
				BusinessAddress.Country = SafeString(oContact.BusinessAddressCountry);
				BusinessAddress.PostalCode = SafeString(oContact.BusinessAddressPostalCode);
				BusinessAddress.PostOfficeBox = SafeString(oContact.BusinessAddressPostOfficeBox);
				BusinessAddress.State = SafeString(oContact.BusinessAddressState);
				BusinessAddress.Street = SafeString(oContact.BusinessAddressStreet);

				OtherAddress = new TAddress();
				OtherAddress.FullAddress = SafeString(oContact.OtherAddress);
				OtherAddress.City = SafeString(oContact.OtherAddressCity);
				OtherAddress.Country = SafeString(oContact.OtherAddressCountry);
				OtherAddress.PostalCode = SafeString(oContact.OtherAddressPostalCode);
				OtherAddress.PostOfficeBox = SafeString(oContact.OtherAddressPostOfficeBox);
				OtherAddress.State = SafeString(oContact.OtherAddressState);
				OtherAddress.Street = SafeString(oContact.OtherAddressStreet);

				BusinessHomePage = SafeString(oContact.BusinessHomePage);

				LMT = oContact.LastModificationTime;

				m_bPropsLoaded = true;
			} catch (Exception exc) {
				Globals.Log.Error("PreviewContact.LoadProps", exc);
				m_bPropsLoaded = false;
			}

			// Puts the saved code page back only if the item still shows 0, and swallows any error
			// here so the load result is unaffected.
			if (bCanModifyCodePage && (iOldCodepage != 0)) {
				try {
					if (oContact.InternetCodepage == 0) {
						oContact.InternetCodepage = iOldCodepage;
					}
				} catch {
				}
			}
			return m_bPropsLoaded;
		}

		/// <summary>
		/// Maps null to an empty string so the public text fields never hold null after loading.
		/// </summary>
		private static String SafeString(String s) {
			return (s == null) ? string.Empty : s;
		}

		/// <summary>
		/// Joins the non-empty parts in the order Title, FirstName, MiddleName, LastName, Suffix
		/// with single spaces; for example Title "Dr", empty FirstName, MiddleName "J" and LastName
		/// "Doe" give "Dr J Doe", and all-empty parts give "".
		/// </summary>
		public String FullName {
			get {
				String s = "";
				if (!String.IsNullOrEmpty(Title)) {
					if (s.Length > 0) s += " ";
					s += Title;
				}
				if (!String.IsNullOrEmpty(FirstName)) {
					if (s.Length > 0) s += " ";
					s += FirstName;
				}
				if (!String.IsNullOrEmpty(MiddleName)) {
					if (s.Length > 0) s += " ";
					s += MiddleName;
				}
				if (!String.IsNullOrEmpty(LastName)) {
					if (s.Length > 0) s += " ";
					s += LastName;
				}
				if (!String.IsNullOrEmpty(Suffix)) {
					if (s.Length > 0) s += " ";
					s += Suffix;
				}
				return s;
			}
		}

		public String EntryID {
			get {
				return m_EntryID;
			}
		}

		public String StoreID {
			get {
				return m_StoreID;
			}
		}

		/// <summary>
		/// Falls back from FullName to CompanyName, then FileAs, then the localized untitled text;
		/// the Length checks need non-null fields, which the constructor and LoadProps provide.
		/// </summary>
		public String DisplayName {
			get {
				String s = FullName;
				if (s.Length > 0) return s;
				if (CompanyName.Length > 0) return CompanyName;
				if (FileAs.Length > 0) return FileAs;
				return Globals.Lang["LID_PREVIEW_CONTACT_UNTITLED"];
			}
		}

		/// <summary>
		/// Reads a live item rather than a snapshot, trying the item's own FullName, then
		/// CompanyName, then FileAs; when all are null or empty it returns "" unless
		/// bUseUntitledIfEmpty requests the localized untitled text.
		/// </summary>
		public static String GetDisplayName(RDOContactItem oContact, bool bUseUntitledIfEmpty = false) {
			String s;
			s = oContact.FullName;
			if (!String.IsNullOrEmpty(s)) {
				return s;
			}
			s = oContact.CompanyName;
			if (!String.IsNullOrEmpty(s)) {
				return s;
			}
			s = oContact.FileAs;
			if (!String.IsNullOrEmpty(s)) {
				return s;
			}
			return bUseUntitledIfEmpty ? Globals.Lang["LID_PREVIEW_CONTACT_UNTITLED"] : "";
		}

		public override string ToString() {
			return DisplayName;
		}

		/// <summary>
		/// Counts filled properties, at most 24: the photo, nine name and organisation fields,
		/// seven of the nineteen phone numbers, the three e-mails, each address once and the home
		/// page. A contact with only LastName and a home FullAddress scores 2.
		/// </summary>
		public Int32 DebugCountFilledProps() {
			Int32 c = 0;
			if (Photo != null) c++;
			if (!String.IsNullOrEmpty(FileAs)) c++;
			if (!String.IsNullOrEmpty(Title)) c++;
			if (!String.IsNullOrEmpty(FirstName)) c++;
			if (!String.IsNullOrEmpty(MiddleName)) c++;
			if (!String.IsNullOrEmpty(LastName)) c++;
			if (!String.IsNullOrEmpty(Suffix)) c++;
			if (!String.IsNullOrEmpty(CompanyName)) c++;
			if (!String.IsNullOrEmpty(JobTitle)) c++;
			if (!String.IsNullOrEmpty(Department)) c++;
			if (!String.IsNullOrEmpty(BusinessTelephoneNumber)) c++;
			if (!String.IsNullOrEmpty(Business2TelephoneNumber)) c++;
			if (!String.IsNullOrEmpty(PrimaryTelephoneNumber)) c++;
			if (!String.IsNullOrEmpty(MobileTelephoneNumber)) c++;
			if (!String.IsNullOrEmpty(HomeTelephoneNumber)) c++;
			if (!String.IsNullOrEmpty(Home2TelephoneNumber)) c++;
			if (!String.IsNullOrEmpty(OtherTelephoneNumber)) c++;
			if (!String.IsNullOrEmpty(Email1Address)) c++;
			if (!String.IsNullOrEmpty(Email2Address)) c++;
			if (!String.IsNullOrEmpty(Email3Address)) c++;
			// An address adds one when FullAddress or Street is non-empty, so an address with both
			// filled counts once and one with only City counts zero.
			for (int i = 1; i <= 3; i++) {
				TAddress oAddr;
				switch (i) {
				case 1: oAddr = HomeAddress; break;
				case 2: oAddr = BusinessAddress; break;
				default: oAddr = OtherAddress; break;
				}
				if (!String.IsNullOrEmpty(oAddr.FullAddress) || !String.IsNullOrEmpty(oAddr.Street)) c++;
			}
			if (!String.IsNullOrEmpty(BusinessHomePage)) c++;
			return c;
		}
	}
}
