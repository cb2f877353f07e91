// Stand-in for the Office command bars of Microsoft.Office.Core (Office's shared type library, the
// menus and toolbars of an Outlook explorer before Outlook 2010): CommandBars, CommandBar,
// CommandBarControls, CommandBarControl, CommandBarButton, CommandBarPopup, their event delegates
// and the Mso* enums, with the members the program calls. The interfaces carry the names the code
// uses; the *Class classes are plain working objects that keep the bars and controls in memory.
// Host side (what Office itself would do): CommandBarsClass.Add builds a bar,
// CommandBarsClass.RaiseOnUpdate raises OnUpdate, CommandBarButtonClass.RaiseClick presses a
// button; CommandBarControlsClass lists its controls (1-based indexer, enumeration).

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using stdole;

namespace Microsoft.Office.Core
{
	public enum MsoControlType
	{
		msoControlButton = 1,
		msoControlPopup = 10,
	}

	public enum MsoButtonStyle
	{
		msoButtonIcon = 1,
		msoButtonCaption = 2,
		msoButtonIconAndCaption = 3,
	}

	[Flags]
	public enum MsoBarProtection
	{
		msoBarNoCustomize = 1,
	}

	public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

	public delegate void _CommandBarsEvents_OnUpdateEventHandler();

	public interface CommandBars
	{
		/// <summary>The bar of this name ("Menu Bar", "Context Menu", ...).</summary>
		CommandBar this[object Index] { get; }

		event _CommandBarsEvents_OnUpdateEventHandler OnUpdate;
	}

	public interface CommandBar
	{
		CommandBarControls Controls { get; }

		MsoBarProtection Protection { get; set; }

		/// <summary>
		/// First control that matches every given criterion (Type, Id, Tag); Visible true keeps
		/// to visible controls, Recursive true also searches the bars of popups. Null when none.
		/// </summary>
		CommandBarControl FindControl(object Type = null, object Id = null, object Tag = null, object Visible = null, object Recursive = null);
	}

	public interface CommandBarControls
	{
		int Count { get; }

		/// <summary>
		/// Adds a button or popup; Id makes it the built-in control of that Id, Before is the
		/// 1-based position it is put at (the end when missing).
		/// </summary>
		CommandBarControl Add(object Type = null, object Id = null, object Parameter = null, object Before = null, object Temporary = null);
	}

	public interface CommandBarControl
	{
		int Id { get; }
		MsoControlType Type { get; }
		/// <summary>1-based position in the bar that holds the control.</summary>
		int Index { get; }
		string Caption { get; set; }
		string Tag { get; set; }
		string Parameter { get; set; }
		string TooltipText { get; set; }
		bool Visible { get; set; }
		bool Enabled { get; set; }
		bool BeginGroup { get; set; }
	}

	public interface CommandBarButton : CommandBarControl
	{
		int FaceId { get; set; }
		MsoButtonStyle Style { get; set; }
		IPictureDisp Picture { get; set; }
		IPictureDisp Mask { get; set; }

		event _CommandBarButtonEvents_ClickEventHandler Click;
	}

	public interface CommandBarPopup : CommandBarControl
	{
		/// <summary>The bar that the popup opens; its controls are the popup's Controls.</summary>
		CommandBar CommandBar { get; }
		CommandBarControls Controls { get; }
	}

	/// <summary>
	/// The command bars of one explorer, by name.
	/// </summary>
	public class CommandBarsClass : CommandBars
	{
		private readonly List<CommandBarClass> m_bars = new List<CommandBarClass>();

		public CommandBar this[object Index]
		{
			get
			{
				string sName = Index as string;
				foreach (CommandBarClass bar in m_bars)
					if (string.Equals(bar.Name, sName, StringComparison.OrdinalIgnoreCase))
						return bar;
				throw new ArgumentException("No command bar named " + Convert.ToString(Index), nameof(Index));
			}
		}

		public event _CommandBarsEvents_OnUpdateEventHandler OnUpdate;

		/// <summary>
		/// Host side: adds an empty bar of this name.
		/// </summary>
		public CommandBarClass Add(string Name)
		{
			foreach (CommandBarClass bar in m_bars)
				if (string.Equals(bar.Name, Name, StringComparison.OrdinalIgnoreCase))
					throw new ArgumentException("A command bar named " + Name + " exists", nameof(Name));
			CommandBarClass barNew = new CommandBarClass(Name);
			m_bars.Add(barNew);
			return barNew;
		}

		/// <summary>
		/// Host side: raises OnUpdate, as Office does when the bars are about to be shown.
		/// </summary>
		public void RaiseOnUpdate()
		{
			OnUpdate?.Invoke();
		}
	}

	public class CommandBarClass : CommandBar
	{
		private readonly CommandBarControlsClass m_controls;

		public CommandBarClass(string Name)
		{
			this.Name = Name;
			m_controls = new CommandBarControlsClass(this);
		}

		public string Name { get; }

		public CommandBarControls Controls => m_controls;

		public MsoBarProtection Protection { get; set; }

		public CommandBarControl FindControl(object Type = null, object Id = null, object Tag = null, object Visible = null, object Recursive = null)
		{
			bool bVisibleOnly = IsGiven(Visible) && Convert.ToBoolean(Visible);
			bool bRecursive = IsGiven(Recursive) && Convert.ToBoolean(Recursive);
			return Find(IsGiven(Type) ? (int?)Convert.ToInt32(Type) : null,
				IsGiven(Id) ? (int?)Convert.ToInt32(Id) : null,
				IsGiven(Tag) ? Convert.ToString(Tag) : null,
				bVisibleOnly, bRecursive);
		}

		private CommandBarControl Find(int? pnType, int? pnId, string sTag, bool bVisibleOnly, bool bRecursive)
		{
			foreach (CommandBarControlClass ctrl in m_controls)
			{
				if (bVisibleOnly && !ctrl.Visible)
					continue;
				if ((!pnType.HasValue || pnType.Value == (int)ctrl.Type)
					&& (!pnId.HasValue || pnId.Value == ctrl.Id)
					&& (null == sTag || sTag == ctrl.Tag))
					return ctrl;
				if (bRecursive && ctrl is CommandBarPopupClass popup)
				{
					CommandBarControl found = popup.Bar.Find(pnType, pnId, sTag, bVisibleOnly, bRecursive);
					if (null != found)
						return found;
				}
			}
			return null;
		}

		internal static bool IsGiven(object arg)
		{
			return null != arg && !(arg is Missing);
		}
	}

	public class CommandBarControlsClass : CommandBarControls, IEnumerable<CommandBarControl>
	{
		private readonly List<CommandBarControlClass> m_list = new List<CommandBarControlClass>();

		internal CommandBarControlsClass(CommandBarClass bar)
		{
			Bar = bar;
		}

		internal CommandBarClass Bar { get; }

		public int Count => m_list.Count;

		/// <summary>
		/// Host side: the control at this 1-based position.
		/// </summary>
		public CommandBarControl this[int Index] => m_list[Index - 1];

		public CommandBarControl Add(object Type = null, object Id = null, object Parameter = null, object Before = null, object Temporary = null)
		{
			MsoControlType eType = CommandBarClass.IsGiven(Type) ? (MsoControlType)Convert.ToInt32(Type) : MsoControlType.msoControlButton;
			int nId = CommandBarClass.IsGiven(Id) ? Convert.ToInt32(Id) : 1;	// custom controls have Id 1
			CommandBarControlClass ctrl;
			switch (eType)
			{
				case MsoControlType.msoControlButton:
					ctrl = new CommandBarButtonClass(this, nId);
					break;
				case MsoControlType.msoControlPopup:
					ctrl = new CommandBarPopupClass(this, nId);
					break;
				default:
					throw new ArgumentException("Control type " + eType + " is not supported", nameof(Type));
			}
			if (CommandBarClass.IsGiven(Parameter))
				ctrl.Parameter = Convert.ToString(Parameter);

			if (CommandBarClass.IsGiven(Before))
			{
				int nBefore = Convert.ToInt32(Before);
				if (nBefore < 1 || nBefore > m_list.Count + 1)
					throw new ArgumentOutOfRangeException(nameof(Before));
				m_list.Insert(nBefore - 1, ctrl);
			}
			else
				m_list.Add(ctrl);
			return ctrl;
		}

		internal int IndexOf(CommandBarControlClass ctrl)
		{
			return m_list.IndexOf(ctrl) + 1;
		}

		public IEnumerator<CommandBarControl> GetEnumerator()
		{
			// a copy, so a handler may add controls while a caller walks the bar
			return new List<CommandBarControl>(m_list).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public abstract class CommandBarControlClass : CommandBarControl
	{
		private readonly CommandBarControlsClass m_owner;

		internal CommandBarControlClass(CommandBarControlsClass owner, MsoControlType eType, int nId)
		{
			m_owner = owner;
			Type = eType;
			Id = nId;
		}

		public int Id { get; }
		public MsoControlType Type { get; }
		public int Index => m_owner.IndexOf(this);
		public string Caption { get; set; } = string.Empty;
		public string Tag { get; set; } = string.Empty;
		public string Parameter { get; set; } = string.Empty;
		public string TooltipText { get; set; } = string.Empty;
		public bool Visible { get; set; } = true;
		public bool Enabled { get; set; } = true;
		public bool BeginGroup { get; set; }
	}

	public class CommandBarButtonClass : CommandBarControlClass, CommandBarButton
	{
		internal CommandBarButtonClass(CommandBarControlsClass owner, int nId)
			: base(owner, MsoControlType.msoControlButton, nId)
		{
		}

		public int FaceId { get; set; }
		public MsoButtonStyle Style { get; set; }
		public IPictureDisp Picture { get; set; }
		public IPictureDisp Mask { get; set; }

		public event _CommandBarButtonEvents_ClickEventHandler Click;

		/// <summary>
		/// Host side: presses the button, raising Click; returns CancelDefault as the handlers
		/// left it.
		/// </summary>
		public bool RaiseClick()
		{
			bool bCancelDefault = false;
			Click?.Invoke(this, ref bCancelDefault);
			return bCancelDefault;
		}
	}

	public class CommandBarPopupClass : CommandBarControlClass, CommandBarPopup
	{
		internal CommandBarPopupClass(CommandBarControlsClass owner, int nId)
			: base(owner, MsoControlType.msoControlPopup, nId)
		{
			Bar = new CommandBarClass(string.Empty);
		}

		internal CommandBarClass Bar { get; }

		public CommandBar CommandBar => Bar;

		public CommandBarControls Controls => Bar.Controls;
	}
}
