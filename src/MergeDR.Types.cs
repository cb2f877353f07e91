/*
 * Defines the enum keys and the IContactProps contract, which give keyed access to a contact's
 * phones, addresses, e-mails and title, plus an IContactProps implementation over the contact held
 * in m_c. Each accessor switches on its key to pick one field. Any key outside the handled set,
 * including the INVALID members, ends in an exception that names the bad key. Address reads copy
 * into a new TContactAddress, while address writes change the contact's existing address object in
 * place.
 */
using System;

 
namespace DuplicateRemover {
	static partial class MergeDR {
		// Contact Address Prop
		enum EContactAddressProp {
			/// <summary>
			/// capINVALID is -1, so the real kinds start at 0; passing it to ReadAddress or
			/// WriteAddress reaches the default branch and throws "Invalid
			/// EContactAddressProp(capINVALID)".
			/// </summary>
			capINVALID = -1,

			capBusiness,
			capHome,
			capOther
		}

		// Contact Phone Prop
		enum EContactPhoneProp {
			/// <summary>
			/// Like capINVALID, cppINVALID is -1 and is rejected by WritePhone's default branch;
			/// each other member maps to exactly one phone field there.
			/// </summary>
			cppINVALID = -1,

			cppAssistant,
			cppBusiness,
			cppBusiness2,
			cppBusinessFax,
			cppCallback,
			cppCar,
			cppCompany,
			cppHome,
			cppHome2,
			cppHomeFax,
			cppISDN,
			cppMobile,
			cppOther,
			cppOtherFax,
			cppPager,
			cppPrimary,
			cppRadio,
			cppTelex,
			cppTTYTDD
		}

		enum EContactTitleType {
			cttUnknown = 0,
			cttMan = 1,
			cttWomanUnknown = 2,
			cttWomanUnmarried = 3,
			cttWomanMarried = 4,
			/// <summary>
			/// Values are set explicitly and do not follow declaration order: Doctor is 6 and
			/// Professor is 5, so stored or compared numbers must use the values, not member order.
			/// </summary>
			cttDoctor = 6,
			cttProfessor = 5
		}

		public enum EContactType {
			ctEmptyContact = 0,
			ctPersonalContact = 1,
			ctCompanyContact = 2
		}

		// Merge Log
		enum EMergeLogActionFlags {
			/// <summary>
			/// Each option is a separate bit, so options combine with bitwise OR; for example
			/// mlfDontQuoteV1 | mlfForceMultiline gives 0x9, and 0 means no option.
			/// </summary>
			mlfDefault = 0,
			mlfDontQuoteV1 = 0x1,
			mlfDontQuoteV2 = 0x2,
			mlfDontQuoteV3 = 0x4,
			mlfForceMultiline = 0x8
		}

		enum EMergeLogAction {
			mlaSet = 0,
			mlaReplace,
			mlaLeave,
			mlaMerge,
			mlaConflict
		}

		partial class PreviewContactProps : IContactProps {
			/// <summary>
			/// Stores value in the phone field picked by nPhone, assigned as given, so a null is
			/// stored as null.
			/// </summary>
			void IContactProps.WritePhone(MergeDR.EContactPhoneProp nPhone, string value) {
				switch (nPhone) {
				case EContactPhoneProp.cppAssistant:
					m_c.AssistantTelephoneNumber = value;
					break;
				case EContactPhoneProp.cppBusiness:
					m_c.BusinessTelephoneNumber = value;
					break;
				case EContactPhoneProp.cppBusiness2:
					m_c.Business2TelephoneNumber = value;
					break;
				case EContactPhoneProp.cppBusinessFax:
					m_c.BusinessFaxNumber = value;
					break;
				case EContactPhoneProp.cppCallback:
					m_c.CallbackTelephoneNumber = value;
					break;
				case EContactPhoneProp.cppCar:
					m_c.CarTelephoneNumber = value;
					break;
				case EContactPhoneProp.cppCompany:
					m_c.CompanyMainTelephoneNumber = value;
					break;
				case EContactPhoneProp.cppHome:
					m_c.HomeTelephoneNumber = value;
					break;
				case EContactPhoneProp.cppHome2:
					m_c.Home2TelephoneNumber = value;
					break;
				case EContactPhoneProp.cppHomeFax:
					m_c.HomeFaxNumber = value;
					break;
				case EContactPhoneProp.cppISDN:
					m_c.ISDNNumber = value;
					break;
				case EContactPhoneProp.cppMobile:
					m_c.MobileTelephoneNumber = value;
					break;
				case EContactPhoneProp.cppOther:
					m_c.OtherTelephoneNumber = value;
					break;
				case EContactPhoneProp.cppOtherFax:
					m_c.OtherFaxNumber = value;
					break;
				case EContactPhoneProp.cppPager:
					m_c.PagerNumber = value;
					break;
				case EContactPhoneProp.cppPrimary:
					m_c.PrimaryTelephoneNumber = value;
					break;
				case EContactPhoneProp.cppRadio:
					m_c.RadioTelephoneNumber = value;
					break;
				case EContactPhoneProp.cppTelex:
					m_c.TelexNumber = value;
					break;
				case EContactPhoneProp.cppTTYTDD:
					m_c.TTYTDDTelephoneNumber = value;
					break;
				default:
					throw new Exception("Invalid Phone(" + nPhone.ToString() + ")");
				}
			}

			/// <summary>
			/// Copies the seven parts of the chosen address into a fresh TContactAddress, so edits
			/// to the returned object do not reach the contact until WriteAddress is called.
			/// </summary>
			TContactAddress IContactProps.ReadAddress(MergeDR.EContactAddressProp nAddress) {
				TContactAddress v = new TContactAddress();
				PreviewContact.TAddress a = null;
				switch (nAddress) {
				case EContactAddressProp.capBusiness:
					a = m_c.BusinessAddress;
					break;
				case EContactAddressProp.capHome:
					a = m_c.HomeAddress;
					break;
				case EContactAddressProp.capOther:
					a = m_c.OtherAddress;
					break;
				default:
					throw new Exception("Invalid EContactAddressProp(" + nAddress.ToString() + ")");
				}
				v.sCity = a.City;
				v.sCountry = a.Country;
				v.sPostalCode = a.PostalCode;
				v.sPostOfficeBox = a.PostOfficeBox;
				v.sState = a.State;
				v.sStreet = a.Street;
				v.sFullAddress = a.FullAddress;
				return v;
			}

			/// <summary>
			/// Overwrites all seven parts on the address object the contact already holds rather
			/// than replacing it, so any other reference to that object sees the change.
			/// </summary>
			void IContactProps.WriteAddress(MergeDR.EContactAddressProp nAddress, MergeDR.TContactAddress v) {
				PreviewContact.TAddress a = null;
				switch (nAddress) {
				case EContactAddressProp.capBusiness:
					a = m_c.BusinessAddress;
					break;
				case EContactAddressProp.capHome:
					a = m_c.HomeAddress;
					break;
				case EContactAddressProp.capOther:
					a = m_c.OtherAddress;
					break;
				default:
					throw new Exception("Invalid EContactAddressProp(" + nAddress.ToString() + ")");
				}
				a.FullAddress = v.sFullAddress;
				a.City = v.sCity;
				a.Country = v.sCountry;
				a.PostalCode = v.sPostalCode;
				a.PostOfficeBox = v.sPostOfficeBox;
				a.State = v.sState;
				a.Street = v.sStreet;
			}

			/// <summary>
			/// E-mail slots are 1-based: 1, 2 and 3 pick Email1Address to Email3Address, while 0 or
			/// 4 throws "Invalid EmailIndex(0)" or "Invalid EmailIndex(4)".
			/// </summary>
			TContactEmail IContactProps.ReadEmail(int iEmail) {
				TContactEmail v = new TContactEmail();
				switch (iEmail) {
				case 1:
					v.sEmailAddress = m_c.Email1Address;
					break;
				case 2:
					v.sEmailAddress = m_c.Email2Address;
					break;
				case 3:
					v.sEmailAddress = m_c.Email3Address;
					break;
				default:
					throw new Exception("Invalid EmailIndex(" + iEmail.ToString() + ")");
				}
				return v;
			}

			/// <summary>
			/// Follows the same 1-based slot rule as ReadEmail and writes only the address string
			/// from v.
			/// </summary>
			void IContactProps.WriteEmail(int iEmail, MergeDR.TContactEmail v) {
				switch (iEmail) {
				case 1:
					m_c.Email1Address = v.sEmailAddress;
					break;
				case 2:
					m_c.Email2Address = v.sEmailAddress;
					break;
				case 3:
					m_c.Email3Address = v.sEmailAddress;
					break;
				default:
					throw new Exception("Invalid EmailIndex(" + iEmail.ToString() + ")");
				}
			}

			String IContactProps.Title {
				get {
					return m_c.Title;
				}
				set {
					m_c.Title = value;
				}
			}
		}

		/// <summary>
		/// Gives keyed read and write access to phone kinds, address kinds, e-mail slots and the
		/// title; the implementation above throws on keys it does not map.
		/// </summary>
		interface IContactProps {
			String ReadPhone(EContactPhoneProp nPhone);
			void WritePhone(EContactPhoneProp nPhone, String value);
			TContactAddress ReadAddress(EContactAddressProp nAddress);
			void WriteAddress(EContactAddressProp nAddress, TContactAddress value);
			TContactEmail ReadEmail(int iEmail);
			void WriteEmail(int iEmail, TContactEmail value);
			String Title { get; set; }
		}
	}
}
