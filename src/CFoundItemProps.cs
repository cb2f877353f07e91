/*
 * Loads a snapshot of display properties for a mail-store item opened through a Redemption session
 * by entry and store ID, using one subclass per item type. CreateAndLoad takes a forced type or
 * derives one from the item's message class. Create builds the matching subclass, and Load fills
 * it: each override calls the base Load first and then reads its own type-specific fields. In
 * every path the COM item is released in finally once loading ends. Reload refills an existing
 * object the same way. Static helpers turn dates, sizes and enum values into display strings.
 */
using System;
using System.Collections.Generic;
using Redemption;

namespace DuplicateRemover
{
	/// <summary>
	/// Base for the per-type snapshots; the public fields hold the constructor defaults until Load
	/// runs, and subclass constructors set ItemType to their own type.
	/// </summary>
	abstract class CFoundItemProps
	{
		private const string MODULENAME = "CFoundItemProps";

		public rdoItemType ItemType;
		public string MessageClass;
		public DateTime LMT;
		public string Subject;
		public string DisplayTitle;

		/// <summary>
		/// DateTime converts to DateTime? here, so the result is never null; before loading LMT is
		/// DateTime.MinValue, whose time is midnight, so only its date is shown.
		/// </summary>
		public string LMT2Str { get { return NDate2Str(LMT); } }
		public string LMT2StrNS { get { return NDate2StrNoSeconds(LMT); } }
		
		public CFoundItemProps()
		{
			ItemType = rdoItemType.olNonExistant;
			MessageClass = null;
			LMT = DateTime.MinValue;
			Subject = null;
			DisplayTitle = null;
		}

		/// <summary>
		/// Refills this object in place through the virtual Load, so a subclass reads its own
		/// fields too; if opening or loading throws, it logs and returns false, and fields assigned
		/// before the exception keep their new values.
		/// </summary>
		public bool Reload(string EntryID, string StoreID)
		{
			RDOMail rdoItem = null;
			try
			{
				rdoItem = Wizard.fp.RdoSession.GetMessageFromID(EntryID, StoreID);
				Load(rdoItem);
				return true;
			}
			catch (Exception e) { Globals.Log.Error("CFoundItemProps.Load", e); return false; }
			finally { Globals.ReleaseCOM(rdoItem, true); }
		}

		/// <summary>
		/// Resets ItemType to olNonExistant, which is why each override sets ItemType again after
		/// calling this; DisplayTitle starts as a copy of the subject.
		/// </summary>
		protected virtual void Load(Redemption.RDOMail rdoItem)
		{
			ItemType = rdoItemType.olNonExistant;
			MessageClass = rdoItem.MessageClass;
			LMT = rdoItem.LastModificationTime;
			Subject = rdoItem.Subject;
			DisplayTitle = Subject;
		}

		/// <summary>
		/// Создадим объект-наследник CFoundItemProps, соответствующий eItemType
		/// </summary>
		public static CFoundItemProps Create(rdoItemType eItemType)
		{
			// Mail and post items share one subclass, whose Load later picks olMailItem or olPost
			// from the message class; distribution lists and every other type fall through to the
			// log and return null.
			switch (eItemType)
			{
				case rdoItemType.olAppointmentItem: return new CFoundItemProps4Appointment();
				case rdoItemType.olContactItem: return new CFoundItemProps4Contact();
				case rdoItemType.olJournalItem: return new CFoundItemProps4Journal();
				case rdoItemType.olMailItem:
				case rdoItemType.olPost: return new CFoundItemProps4Mail();
				case rdoItemType.olNoteItem: return new CFoundItemProps4Note();
				case rdoItemType.olTaskItem: return new CFoundItemProps4Task();
			}

			Globals.Log.Error("CFoundItemProps.Create", 0, "Not implemented for ItemType = " + eItemType.ToString());

			return null;
		}

		/// <summary>
		/// Fallback for keys without a specific value: wraps the key in brackets, so "Size" gives
		/// "[Size]" and null gives "[]".
		/// </summary>
		public virtual string GetDisplayValue(string sPropKey)
		{
			return "[" + (sPropKey ?? string.Empty) + "]";
		}

		/// <summary>
		/// A non-null peForceItemType skips message-class detection. Null is returned for an
		/// unrecognised class, for a type Create does not handle (a distribution list maps to a
		/// type but has no subclass) and for any exception; the COM item is released in finally in
		/// each case.
		/// </summary>
		public static CFoundItemProps CreateAndLoad(string EntryID, string StoreID, rdoItemType? peForceItemType)
		{
			CFoundItemProps props = null;
			RDOMail rdoItem = null;
			rdoItemType? eItemType = null;

			try
			{
				rdoItem = Wizard.fp.RdoSession.GetMessageFromID(EntryID, StoreID);
				if (peForceItemType != null) eItemType = peForceItemType;
				else
				{
					eItemType = MessageClass2ItemType(rdoItem.MessageClass);
					if (eItemType == null)
					{
						Globals.Log.Error("CFoundItemProps.CreateAndLoad", 0, "Unknown MessageClass", rdoItem.MessageClass ?? string.Empty);
						return null;
					}
				}

				props = Create(eItemType.Value);
				if (props != null) props.Load(rdoItem);

				return props;
			}
			catch (Exception e) { Globals.Log.Error("CFoundItemProps.CreateAndLoad", e); return null; }
			finally { Globals.ReleaseCOM(rdoItem, true); }
		}

		/// <summary>
		/// Uses the first two dot-separated parts of the class, ignoring case: "IPM.Note.SMIME" is
		/// cut at the second dot to "IPM.Note", upper-cased to "IPM.NOTE" and gives olMailItem,
		/// while "IPM.Task" has no second dot and is looked up whole. Empty classes, classes not
		/// starting with "IPM." and unknown prefixes give null.
		/// </summary>
		private static rdoItemType? MessageClass2ItemType(string sMessageClass)
		{
			int pos = -1;
			string value = null;
			rdoItemType eItemType = rdoItemType.olNonExistant;

			// The table is built on the first call and reused afterwards; its keys are upper case
			// because the lookup upper-cases the prefix.
			if (m_mapMessageClass2ItemType == null)
			{
				m_mapMessageClass2ItemType = new Dictionary<string, rdoItemType>();

				m_mapMessageClass2ItemType["IPM.APPOINTMENT"] = rdoItemType.olAppointmentItem;
				m_mapMessageClass2ItemType["IPM.CONTACT"] = rdoItemType.olContactItem;
				m_mapMessageClass2ItemType["IPM.ACTIVITY"] = rdoItemType.olJournalItem;
				m_mapMessageClass2ItemType["IPM.NOTE"] = rdoItemType.olMailItem;
				m_mapMessageClass2ItemType["IPM.STICKYNOTE"] = rdoItemType.olNoteItem;
				m_mapMessageClass2ItemType["IPM.TASK"] = rdoItemType.olTaskItem;
				m_mapMessageClass2ItemType["IPM.POST"] = rdoItemType.olPost;
				m_mapMessageClass2ItemType["IPM.DISTLIST"] = rdoItemType.olDistributionList;
			}

			if (string.IsNullOrEmpty(sMessageClass)) return null;
			if (!sMessageClass.StartsWith("IPM.", StringComparison.OrdinalIgnoreCase)) return null;

			// The search starts after "IPM." so the first dot is skipped and pos lands on the
			// second dot, if any.
			pos = sMessageClass.IndexOf('.', "IPM.".Length);
			value = pos < 0 ? sMessageClass : sMessageClass.Substring(0, pos);
			if (!m_mapMessageClass2ItemType.TryGetValue(value.ToUpper(), out eItemType)) return null;

			return eItemType;
		}

		private static Dictionary<string, rdoItemType> m_mapMessageClass2ItemType = null;

		/// <summary>
		/// Reads a string-valued named property: the tag returned by GetIDsFromNames is combined
		/// with the Unicode string type before indexing Fields, and any exception yields null.
		/// </summary>
		protected static string Item_Contacts(RDOMail rdoItem)
		{
			try
			{
				int pn = rdoItem.GetIDsFromNames("{00062008-0000-0000-C000-000000000046}", 0x8586) | Props.PT_UNICODE;
				return (string)rdoItem.Fields[pn];
			}
			catch
			{
				return null;
			}

		}

		/// <summary>
		/// Returns true at the first attachment that is not hidden and, with skipContactPhoto, not
		/// marked as the contact photo. The PR_HASATTACH check lets items without attachments
		/// return false without opening the attachment collection; if that property cannot be read
		/// the loop decides. Attachments are indexed from 1 and each is released in its own
		/// finally.
		/// </summary>
		protected static bool Item_HasVisibleAttachment(RDOMail rdoItem, bool skipContactPhoto = false)
		{
			RDOAttachments attachments = null;

			// Проверим, а есть ли что вообще от аттачей?
			try
			{
				object o = rdoItem.Fields[Props.PR_HASATTACH];
				if (o == null || !(bool)o) return false;
			}
			catch { }

			// Перебираем все аттачи
			try
			{
				attachments = rdoItem.Attachments;
				for (int i = 1; i <= attachments.Count; i++)
				{
					RDOAttachment attachment = null;
					try
					{
						attachment = attachments[i];

						if (attachment.Hidden) continue;

						if (skipContactPhoto)
						{
							// If the photo flag cannot be read, the exception is swallowed and the
							// attachment counts as visible.
							try
							{
								if ((bool)attachment.Fields[0x7FFF000B]) continue; // 0x7FFF000B, PidTagAttachmentContactPhoto, bool, Indicates whether an attachment is the default contact photo for a contact.
							}
							catch
							{
							}
						}

						return true;
					}
					catch
					{
						// Возможно, не успеем прочитать какое-то вложение - например, оно считано в RDO при
						// перечислении как видимое, но до момента его чтения успели пометить как скрытое
						// Аналогично, может исчезнуть и все вложение целиком
					}
					finally { Globals.ReleaseCOM(attachment, true); attachment = null; }
				}
				return false;
			}
			catch (Exception e)
			{
				Globals.Log.Error("CFoundItemProps.HasVisibleAttachment", e);
				return false;
			}
			finally { Globals.ReleaseCOM(attachments, true); }
		}

		/// <summary>
		/// One specific DateTime binary value is mapped to null so it shows as empty through
		/// NDate2Str; every other date passes through unchanged.
		/// </summary>
		protected static DateTime? RdoDate2NDate(DateTime dt)
		{
			if (dt.ToBinary() == 1420062624000000000L) return null;
			return dt;
		}

		/// <summary>
		/// A value at exactly midnight is shown as a short date only, in the current culture;
		/// 00:00:00.000 on a day gives just the date, but 00:00:01 keeps the full date and time.
		/// </summary>
		protected static string NDate2Str(DateTime? pdt)
		{
			if (pdt == null) return null;
			if (pdt.Value.Hour == 0 && pdt.Value.Minute == 0 && pdt.Value.Second == 0 && pdt.Value.Millisecond == 0) return pdt.Value.ToString("d");
			return pdt.Value.ToString();
		}

		/// <summary>
		/// Same midnight rule, but other times use the "g" pattern, which omits seconds.
		/// </summary>
		protected static string NDate2StrNoSeconds(DateTime? pdt)
		{
			if (pdt == null) return null;
			if (pdt.Value.Hour == 0 && pdt.Value.Minute == 0 && pdt.Value.Second == 0 && pdt.Value.Millisecond == 0) return pdt.Value.ToString("d");
			return pdt.Value.ToString("g");
		}

		/// <summary>
		/// Rounds half up to whole units: 1536 gives (1536 + 512) / 1024 = 2 KB, 1048575 stays
		/// below the MB threshold and gives 1024 KB, and 1572864 gives 2 MB.
		/// </summary>
		protected static string Size2StrEx(int size)
		{
			if (size >= 1048576) return string.Format("{0} MB", (size + (1048576 / 2)) / 1048576);
			if (size >= 1024) return string.Format("{0} KB", (size + (1024 / 2)) / 1024);
			return string.Format("{0} B", size);
		}
	}

	class CFoundItemProps4Appointment : CFoundItemProps
	{
		public string Location;
		public DateTime? Start;
		public DateTime? End;
		public bool IsRecurring;
		public bool ReminderSet;
		public bool AllDayEvent;

		public string Start2Str { get { return NDate2Str(Start); } }
		public string Start2StrNS { get { return NDate2StrNoSeconds(Start); } }
		public string End2Str { get { return NDate2Str(End); } }
		public string End2StrNS { get { return NDate2StrNoSeconds(End); } }
		
		public CFoundItemProps4Appointment()
		{
			ItemType = rdoItemType.olAppointmentItem;
		}

		/// <summary>
		/// The cast throws if the item is not an appointment; from CreateAndLoad or Reload that
		/// exception is caught and logged there. Start and End go through RdoDate2NDate, so the
		/// special date value becomes null.
		/// </summary>
		protected override void Load(RDOMail rdoItem1)
		{
			RDOAppointmentItem rdoItem = (RDOAppointmentItem)rdoItem1;

			base.Load(rdoItem1);

			ItemType = rdoItemType.olAppointmentItem;
			Location = rdoItem.Location;
			Start = RdoDate2NDate(rdoItem.Start);
			End = RdoDate2NDate(rdoItem.End);
			IsRecurring = rdoItem.IsRecurring;
			ReminderSet = rdoItem.ReminderSet;
			AllDayEvent = rdoItem.AllDayEvent;
		}
	}

	class CFoundItemProps4Journal: CFoundItemProps
	{
		public string EntryType;
		public DateTime? Start;
		public int Duration;
		public string Companies;
	
		public string Start2Str { get { return NDate2Str(Start); } }
		public string Start2StrNS { get { return NDate2StrNoSeconds(Start); } }
		/// <summary>
		/// Duration is taken as a number of minutes here and in SplitDuration.
		/// </summary>
		public TimeSpan Duration2TS { get { return TimeSpan.FromMinutes(Duration); } } 

		public CFoundItemProps4Journal()
		{
			ItemType = rdoItemType.olJournalItem;
		}

		protected override void Load(RDOMail rdoItem1)
		{
			RDOJournalItem rdoItem = (RDOJournalItem)rdoItem1;

			base.Load(rdoItem1);

			ItemType = rdoItemType.olJournalItem;
			EntryType = rdoItem.Type; 
			Start = RdoDate2NDate(rdoItem.Start);
			Duration = rdoItem.Duration;
			Companies = rdoItem.Companies;
		}

		/// <summary>
		/// Splits the minutes into calendar parts: 11000 minutes is 7 days 15 h 20 min, giving 1
		/// week, 0 days, 15 hours and 20 minutes.
		/// </summary>
		public void SplitDuration(out int weeks, out int days, out int hours, out int minutes)
		{
			TimeSpan ts = TimeSpan.FromMinutes(Duration);

			weeks = ts.Days / 7;
			days = ts.Days - weeks * 7;
			hours = ts.Hours;
			minutes = ts.Minutes;
		}

		/// <summary>
		/// Builds the text from weeks down to minutes, skipping zero units and using the singular
		/// resource string for a value of 1 and the format string otherwise; a zero duration falls
		/// back to the minutes format with 0.
		/// </summary>
		public string Duration2Str()
		{
			string s = string.Empty;

			int weeks, days, hours, minutes;
			SplitDuration(out weeks, out days, out hours, out minutes);

			if (weeks > 0)
			{
				if (s.Length > 0) s += " ";
				if (weeks == 1) s += Globals.Lang["LID_DURATION_WEEK1"];
				else s = string.Format(Globals.Lang["LID_DURATION_WEEKS_FORMAT"], weeks);
			}

			if (days > 0)
			{
				if (s.Length > 0) s += " ";
				if (days == 1) s += Globals.Lang["LID_DURATION_DAY1"];
				else s += string.Format(Globals.Lang["LID_DURATION_DAYS_FORMAT"], days);
			}

			if (hours > 0)
			{
				if (s.Length > 0) s += " ";
				if (hours == 1) s += Globals.Lang["LID_DURATION_HOUR1"];
				else s += string.Format(Globals.Lang["LID_DURATION_HOURS_FORMAT"], hours);
			}

			if (minutes > 0)
			{
				if (s.Length > 0) s += " ";
				if (minutes == 1) s += Globals.Lang["LID_DURATION_MINUTE1"];
				else s += string.Format(Globals.Lang["LID_DURATION_MINUTES_FORMAT"], minutes);
			}

			if (s.Length == 0) s = string.Format(Globals.Lang["LID_DURATION_MINUTES_FORMAT"], 0);

			return s;
		}
	}

	class CFoundItemProps4Mail : CFoundItemProps
	{
		public bool HasVisibleAttachment;
		public string From;
		public string To;
		public DateTime? ReceivedTime;
		public DateTime? SentOn;
		public int Size;
		public OlFlagStatusX FlagStatus;
		public rdoFlagIcon FlagIcon;

		public string ReceivedTime2Str { get { return NDate2Str(ReceivedTime); } }
		public string ReceivedTime2StrNS { get { return NDate2StrNoSeconds(ReceivedTime); } }
		public string SentOn2Str { get { return NDate2Str(SentOn); } }
		public string SentOn2StrNS { get { return NDate2StrNoSeconds(SentOn); } }
		public string Size2Str { get { return Size2StrEx(Size); } }
		
		public CFoundItemProps4Mail()
		{
			ItemType = rdoItemType.olMailItem;
		}

		protected override void Load(Redemption.RDOMail rdoMail)
		{
			// The class is read before base Load and null becomes empty, so the StartsWith test
			// below cannot throw.
			string MessageClass = rdoMail.MessageClass ?? string.Empty;
			base.Load(rdoMail);

			// The test is case-sensitive: "IPM.Post" and "IPM.Post.*" give olPost, anything else,
			// including other letter cases, stays olMailItem.
			ItemType = MessageClass == "IPM.Post" || MessageClass.StartsWith("IPM.Post.") ? rdoItemType.olPost : rdoItemType.olMailItem;
			HasVisibleAttachment = Item_HasVisibleAttachment(rdoMail);
			From = rdoMail.SentOnBehalfOfName;
			To = rdoMail.To;
			ReceivedTime = RdoDate2NDate(rdoMail.ReceivedTime);
			SentOn = RdoDate2NDate(rdoMail.SentOn);
			Size = rdoMail.Size;
			FlagStatus = (OlFlagStatusX)rdoMail.FlagStatus;
			FlagIcon = (rdoFlagIcon)rdoMail.FlagIcon;
		}
	}

	class CFoundItemProps4Note : CFoundItemProps
	{
		/// <summary>
		/// Unlike other dates here, CreationTime is not nullable and is not passed through
		/// RdoDate2NDate.
		/// </summary>
		public DateTime CreationTime;
		public string Categories;
		public string Categories2Str;
		public rdoNoteColor Color;
		public int Size;

		public string Contacts;

		public string CreationTime2Str { get { return NDate2Str(CreationTime); } }
		public string CreationTime2StrNS { get { return NDate2StrNoSeconds(CreationTime); } }
		public string Color2Str { get { return NoteColor2Str(Color); } }
		public string Size2Str { get { return Size2StrEx(Size); } }

		public CFoundItemProps4Note()
		{
			ItemType = rdoItemType.olNoteItem;
		}

		protected override void Load(RDOMail rdoItem1)
		{
			RDONoteItem rdoItem = (RDONoteItem)rdoItem1;

			base.Load(rdoItem1);

			ItemType = rdoItemType.olNoteItem;
			CreationTime = rdoItem.CreationTime;
			Categories = rdoItem.Categories;
			// Adds a space after each list separator for display: with ";" as separator,
			// "Red;Blue" becomes "Red; Blue"; null or empty stays as is.
			Categories2Str = string.IsNullOrEmpty(Categories) ? Categories : Categories.Replace(Globals.ListSeparator, Globals.ListSeparator + " ");
			Color = rdoItem.Color;
			Size = rdoItem.Size;

			Contacts = Item_Contacts(rdoItem1);
		}

		/// <summary>
		/// Colours not listed below give null.
		/// </summary>
		private static string NoteColor2Str(rdoNoteColor eColor)
		{
			switch (eColor)
			{
				case rdoNoteColor.olBlue: return Globals.Lang["LID_ITEM_NOTECOLOR_BLUE"];
				case rdoNoteColor.olGreen: return Globals.Lang["LID_ITEM_NOTECOLOR_GREEN"];
				case rdoNoteColor.olPink: return Globals.Lang["LID_ITEM_NOTECOLOR_PINK"];
				case rdoNoteColor.olYellow: return Globals.Lang["LID_ITEM_NOTECOLOR_YELLOW"];
				case rdoNoteColor.olWhite: return Globals.Lang["LID_ITEM_NOTECOLOR_WHITE"];
			}
			return null;
		}
	}

	class CFoundItemProps4Task: CFoundItemProps
	{
		public DateTime? StartDate;
		public DateTime? DueDate;
		public rdoTaskStatus Status;
		public double PercentComplete;
		public rdoImportance Importance;
		public bool IsRecurring;
		public bool ReminderSet;

		public string StartDate2Str { get { return NDate2Str(StartDate); } }
		public string DueDate2Str { get { return NDate2Str(DueDate); } }
		public string Status2Str { get { return TaskStatus2Str(Status); } }
		/// <summary>
		/// Uses default double formatting, so 25 gives "25%" and 12.5 gives "12.5%".
		/// </summary>
		public string PercentComplete2Str { get { return string.Format("{0}%", PercentComplete); } }
		
		public CFoundItemProps4Task()
		{
			ItemType = rdoItemType.olTaskItem;
		}

		protected override void Load(RDOMail rdoItem1)
		{
			RDOTaskItem rdoItem = (RDOTaskItem)rdoItem1;

			base.Load(rdoItem1);

			ItemType = rdoItemType.olTaskItem;
			StartDate = RdoDate2NDate(rdoItem.StartDate);
			DueDate = RdoDate2NDate(rdoItem.DueDate);
			Status = rdoItem.Status;
			PercentComplete = Task_PercentComplete(rdoItem);
			Importance = (rdoImportance)rdoItem.Importance;
			IsRecurring = rdoItem.IsRecurring;
			ReminderSet = rdoItem.ReminderSet;
		}

		/// <summary>
		/// The named property holds a fraction scaled to percent: 0.25 becomes 25; a null value or
		/// any exception gives 0.
		/// </summary>
		private static double Task_PercentComplete(RDOTaskItem rdoTask)
		{
			try
			{
				int pn = rdoTask.GetIDsFromNames("{00062003-0000-0000-C000-000000000046}", 0x8102) | Props.PT_DOUBLE;
				object o = rdoTask.Fields[pn];
				return (o == null) ? 0.0 : 100.0 * (double)o;
			}
			catch
			{
				return 0.0;
			}
		}

		/// <summary>
		/// Unknown statuses are logged and give null.
		/// </summary>
		protected static string TaskStatus2Str(rdoTaskStatus status)
		{
			switch (status)
			{
				case rdoTaskStatus.olTaskNotStarted: return Globals.Lang["LID_TASK_STATUS_NOTSTARTED"];
				case rdoTaskStatus.olTaskInProgress: return Globals.Lang["LID_TASK_STATUS_INPROGRESS"];
				case rdoTaskStatus.olTaskComplete: return Globals.Lang["LID_TASK_STATUS_COMPLETE"];
				case rdoTaskStatus.olTaskWaiting: return Globals.Lang["LID_TASK_STATUS_WAITING"];
				case rdoTaskStatus.olTaskDeferred: return Globals.Lang["LID_TASK_STATUS_DEFERRED"];
			}

			Globals.Log.Error("TaskStatus2Str", 0, "Unknown task status - " + status.ToString());

			return null;
		}
	}
}
