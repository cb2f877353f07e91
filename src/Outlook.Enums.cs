/*
 * Declares integer enumerations for inspector-close options, event labels, flag status and read
 * state. Each counts up from zero in steps of one.
 */
namespace DuplicateRemover
{
	public enum OlInspectorClose : int
	{

		olSave = 0,
		olDiscard = (olSave + 1),
		olPromptForSave = (olDiscard + 1)

	}

	enum OlEventLabelX : int
	{

		elbNone = 0,
		/// <summary>
		/// Each label is one more than the previous, so elbPhoneCall comes to 10.
		/// </summary>
		elbImportant = (elbNone + 1),
		elbBusiness = (elbImportant + 1),
		elbPersonal = (elbBusiness + 1),
		elbVacation = (elbPersonal + 1),
		elbMustAttend = (elbVacation + 1),
		elbTravelRequired = (elbMustAttend + 1),
		elbNeedsPreparation = (elbTravelRequired + 1),
		elbBirthday = (elbNeedsPreparation + 1),
		elbAnniversary = (elbBirthday + 1),
		elbPhoneCall = (elbAnniversary + 1),

	}
	enum OlFlagStatusX : int
	{

		olNoFlag = 0,
		olFlagComplete = (olNoFlag + 1),
		olFlagMarked = (olFlagComplete + 1)

	}

	enum OlUnreadX : int
	{

		/// <summary>
		/// urdRead is 0 and urdUnread is 1.
		/// </summary>
		urdRead = 0,
		urdUnread = (urdRead + 1),

	}
}
