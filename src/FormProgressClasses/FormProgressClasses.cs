/*
 * Defines integer enumerations for state-image slots, image indices and command identifiers, and a
 * callback interface. The interface reports mode changes, general changes, each processed item and
 * updates to found groups.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Forms;


namespace DuplicateRemover.FormProgressClasses
{
	enum EStateImage : int
	{

		_First = 0,

		/// <summary>
		/// Empty shares the value 0 with _First, so the five states run without gaps from 0 to 4.
		/// </summary>
		Empty = _First,
		Unchecked = (_First + 1),
		Checked = (_First + 2),
		UncheckedDisabled = (_First + 3),
		CheckedDisabled = (_First + 4),

		/// <summary>
		/// _End is one past the last state (4 + 1 = 5), so a loop from _First while below _End
		/// visits all five states, and _Last is CheckedDisabled.
		/// </summary>
		_End = (CheckedDisabled + 1),
		_Last = CheckedDisabled,

	}

	enum EImage : int
	{

		/// <summary>
		/// None is -1, which is outside the range of the non-negative indices.
		/// </summary>
		None = -1,

		Mail = 0,
		Appoint = 1,
		Contact = 2,
		Task = 3,
		Journal = 4,
		Note = 5,
		Post = 6,
		DistList = 7,

		/// <summary>
		/// Each original value is its base kind plus 8. For example, originalContact = 8 + 2 = 10,
		/// so base kinds take 0–7 and original kinds take 8–15, just before KeepItem at 16.
		/// </summary>
		_original = 8,
		originalMail = _original + Mail,
		originalAppoint = _original + Appoint,
		originalContact = _original + Contact,
		originalTask = _original + Task,
		originalJournal = _original + Journal,
		originalNote = _original + Note,
		originalPost = _original + Post,
		originalDistList = _original + DistList,

		KeepItem = 16,
		CheckUnchecked = 17,
		CheckMixed = 18,
		CheckChecked = 19,

		Exclude = 20,
		ExcludeAndHide = 21,
		OpenItem = 22,
		ExpandAll = 23,
		CollapseAll = 24,

		Processed = 25,
		Error = 26,
		Warning = 27,

		AttachHeader = 28,
		FlagHeader = 29,
		PriorityHeader = 30,
		RecurringHeader = 31,
		ReminderHeader = 32,

		FlagFollowNone = 33,
		FlagComplete = 34,
		FlagFollowUp = 35,

		ImportanceLow = 36,
		ImportanceHigh = 37,

		GrayCheck = 38,
		Attachment = 39,
		Recurring = 40,
		Reminder = 41,

	}
	enum ECmd : int
	{

		/// <summary>
		/// These command values are separate from EImage even where the names match: KeepItem is
		/// 100 here but 16 in EImage.
		/// </summary>
		KeepItem = 100,

		CheckUnchecked = 110,
		CheckMixed = 112,
		CheckChecked = 113,

		ExcludeItemsHide = 120,
		ExcludeGroup = 121,
		ExcludeGroups = 122,
		ExcludeGroupHide = 130,

		OpenItem = 140,
		CancelPopup = 160,

		ExpandAll = 170,
		CollapseAll = 171,

	}

	interface IProgress
	{
		/// <summary>
		/// The handler receives the mode that was active before the change.
		/// </summary>
		void OnModeChanged(EProgressMode prevMode);
		void OnChange();
		void OnItemProcessed(string itemKey, string groupKey);
		void OnFoundGroupsUpdated(List<TSearchBuildChange> lstChanges);
		void OnFoundGroupsReloaded();
	}
}
