// Stand-in for the Office command bars of Microsoft.Office.Core (Office's shared type library, the
// menus and toolbars of an Outlook explorer before Outlook 2010): CommandBars, CommandBar,
// CommandBarControls, CommandBarControl, CommandBarButton, CommandBarPopup, their event delegates
// and the Mso* enums, with the members the program calls. The interfaces carry the names the code
// uses; the *Class classes are plain working objects that keep the bars and controls in memory.
// Host side (what Office itself would do): CommandBarsClass.Outlook2003 builds the bars of an Outlook
// 2003 explorer, CommandBarsClass.Add builds a bar, CommandBarsClass.RaiseOnUpdate raises OnUpdate,
// CommandBarsClass.FindButton finds a button by its Parameter, CommandBarButtonClass.RaiseClick
// presses a button; CommandBarControlsClass lists its controls (enumeration).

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
		/// Host side: the bars of an Outlook 2003 explorer that the add-in adds to: "Menu Bar" with the
		/// built-in Edit, Actions and Help menus, "Standard" and "Context Menu".
		/// </summary>
		public static CommandBarsClass Outlook2003()
		{
			CommandBarsClass bars = new CommandBarsClass();
			CommandBarControls menus = bars.Add("Menu Bar").Controls;
			menus.Add(MsoControlType.msoControlPopup, 30003).Caption = "Edit";
			menus.Add(MsoControlType.msoControlPopup, 30141).Caption = "Actions";
			menus.Add(MsoControlType.msoControlPopup, 30010).Caption = "Help";
			bars.Add("Standard");
			bars.Add("Context Menu");
			return bars;
		}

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

		/// <summary>
		/// Host side: the button with this Parameter on the bar of this name or in its popups; null when
		/// there is none.
		/// </summary>
		public CommandBarButtonClass FindButton(string Bar, string Parameter)
		{
			return (CommandBarButtonClass)((CommandBarClass)this[Bar]).Find(ctrl => ctrl is CommandBarButtonClass && ctrl.Parameter == Parameter, false, true);
		}
	}

	public class CommandBarClass : CommandBar
	{
		private readonly CommandBarControlsClass m_controls;

		public CommandBarClass(string Name)
		{
			this.Name = Name;
			m_controls = new CommandBarControlsClass();
		}

		public string Name { get; }

		public CommandBarControls Controls => m_controls;

		public MsoBarProtection Protection { get; set; }

		public CommandBarControl FindControl(object Type = null, object Id = null, object Tag = null, object Visible = null, object Recursive = null)
		{
			bool bVisibleOnly = IsGiven(Visible) && Convert.ToBoolean(Visible);
			bool bRecursive = IsGiven(Recursive) && Convert.ToBoolean(Recursive);
			int? pnType = IsGiven(Type) ? (int?)Convert.ToInt32(Type) : null;
			int? pnId = IsGiven(Id) ? (int?)Convert.ToInt32(Id) : null;
			string sTag = IsGiven(Tag) ? Convert.ToString(Tag) : null;
			return Find(ctrl => (!pnType.HasValue || pnType.Value == (int)ctrl.Type)
					&& (!pnId.HasValue || pnId.Value == ctrl.Id)
					&& (null == sTag || sTag == ctrl.Tag),
				bVisibleOnly, bRecursive);
		}

		/// <summary>The first control that match accepts, depth first (a popup's controls right after the popup).</summary>
		internal CommandBarControl Find(Func<CommandBarControlClass, bool> match, bool bVisibleOnly, bool bRecursive)
		{
			foreach (CommandBarControlClass ctrl in m_controls)
			{
				if (bVisibleOnly && !ctrl.Visible)
					continue;
				if (match(ctrl))
					return ctrl;
				if (bRecursive && ctrl is CommandBarPopupClass popup)
				{
					CommandBarControl found = popup.Bar.Find(match, bVisibleOnly, bRecursive);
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

		public int Count => m_list.Count;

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
