using System;

namespace PickFolder4Team
{
	[Flags]
	enum EPickFolderFlags
	{

		pffAllowMails = 0x00000001, // определяет, нужно ли отображать почтовые папки
		pffAllowAppointments = 0x00000002, // определяет, нужно ли отображать папки календаря
		pffAllowContacts = 0x00000004, // определяет, нужно ли отображать папки контактов
		pffAllowTasks = 0x00000008, // определяет, нужно ли отображать папки заданий
		pffAllowJournals = 0x00000010, // определяет, нужно ли отображать папки журналов
		pffAllowNotes = 0x00000020, // определяет, нужно ли отображать записки
		pffAllowPosts = 0x00000040, // определяет, нужно ли отображать веб-папки объявлений
		pffAllowDistLists = 0x00000080, // определяет, нужно ли отображать папки рассылок
		/// <summary>
		/// pffAllowAll is 0xff, the union of all eight Allow bits.
		/// </summary>
		pffAllowAll = 0xff, // разрешает отображать все папки

		pffRestrictMails = 0x00000100, // определяет, нужно ли ограничивать почтовые папки
		pffRestrictAppointments = 0x00000200, // определяет, нужно ли ограничивать папки календаря
		pffRestrictContacts = 0x00000400, // определяет, нужно ли ограничивать папки контактов
		pffRestrictTasks = 0x00000800, // определяет, нужно ли ограничивать папки заданий
		pffRestrictJournals = 0x00001000, // определяет, нужно ли ограничивать папки журналов
		pffRestrictNotes = 0x00002000, // определяет, нужно ли ограничивать папки записок
		pffRestrictPosts = 0x00004000, // определяет, нужно ли ограничивать папки объявлений веб-папок
		pffRestrictDistLists = 0x00008000, // определяет, нужно ли ограничивать папки рассылок
		/// <summary>
		/// pffRestrictAll is 0xff00, the eight Allow bits shifted left by 8.
		/// </summary>
		pffRestrictAll = 0xff00, // ограничивает все папки

		pffMultiSelect = 0x00010000, // определяет, будет ли разрешен множественный выбор
		/// <summary>
		/// This flag only has an effect together with pffMultiSelect.
		/// </summary>
		pffMultiSelectResetOtherFolders = 0x00020000, // если активен флаг pffMultiSelect, то определяет будет ли разрешен выбор только однотипных папок. То есть, если пользователь выбрал в списке почтовую папку, то сбрасываются все установленные для этого флаги и определяется флаг pffMultiSelectResetOtherFolders и мультиселект разрешается только на почтовые папки

		pffHideDeletedItems = 0x00040000, // определяет, нужно ли скрывать папки удаленных элементов
		pffShowNewButton = 0x00080000, // определяет, нужно ли показывать кнопку создания новой папки

		/// <summary>
		/// Bit 0x00100000 is not assigned to any member.
		/// </summary>
		pffDontAllowDeletedItems = 0x00200000, // определяет, нужно ли в определенном случае удалять папку удаленных элементов
		pffDontAllowRootFolders = 0x00400000, // определяет, нужно ли в определенном случае удалять корневую папку

		pffShowSyncIssues = 0x00800000, // Determine whether sync issues should be shown
		pffShowHiddenFolders = 0x01000000, // Determine whether folders with PR_ATTR_HIDDEN flag should be displayed (otherwise they can be shown with a context menu command)
		pffHideIMAPFolders = 0x02000000, // Determine whether IMAP store should be hidden

		pffUnwrapIMAPStores = 0x04000000, // Determine whether IMAP folders should be unwrapped with the user's mailbox (#38332)
		pffUnwrapEASStores = 0x08000000, // Determine whether EAS folders should be unwrapped with the user's mailbox (#58767)
		/// <summary>
		/// pffDefaultOOM allows and restricts every folder type and shows the New button.
		/// </summary>
		pffDefaultOOM =
			pffAllowAll | pffRestrictAll | pffShowNewButton,
		/// <summary>
		/// pffDefaultDR_ restricts every type and excludes the Deleted Items and root folders, but
		/// allows no type on its own.
		/// </summary>
		pffDefaultDR_ =
			pffRestrictAll | pffDontAllowDeletedItems | pffDontAllowRootFolders,
		/// <summary>
		/// pffDefaultDR adds all eight Allow bits to pffDefaultDR_, giving 0x0060FFFF.
		/// </summary>
		pffDefaultDR =
			pffDefaultDR_ | pffAllowAll

	}
}
