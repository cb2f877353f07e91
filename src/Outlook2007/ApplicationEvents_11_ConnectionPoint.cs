/*
 * Connects a sink object to a COM connection point container so that Outlook application event
 * callbacks arrive here, and passes two of them on to .NET subscribers. Advise first drops any
 * earlier connection, then looks up the connection point by GUID, registers a new SinkHelper and
 * keeps the cookie it gets back. Unadvise uses that cookie to disconnect and then releases the
 * connection point. Each SinkHelper callback logs its name when debug logging is on. Only
 * ItemContextMenuDisplay and ContextMenuClose go further, raising the owner's events with typed
 * arguments.
 */
namespace Outlook2007
{

using System;
using Microsoft.Office.Interop.Outlook;


public class ApplicationEvents_11_ConnectionPoint 
{
  /// <summary>
  /// Set by Advise; null while no connection point is held.
  /// </summary>
  private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_cp;
  /// <summary>
  /// Cookie from IConnectionPoint.Advise, which is needed to disconnect later; 0 means no active
  /// registration.
  /// </summary>
  private int m_dwCookie;

  public void Advise(System.Runtime.InteropServices.ComTypes.IConnectionPointContainer cpc)
  {
    System.Guid sinkid = new System.Guid("0006302C-0000-0000-C000-000000000046");
    ApplicationEvents_11_SinkHelper sinkhelper = new ApplicationEvents_11_SinkHelper(this);
    // Runs before FindConnectionPoint overwrites m_cp, so a second Advise doesn't leave the first
    // sink attached with its cookie lost.
    Unadvise();
    cpc.FindConnectionPoint(ref sinkid, out m_cp);

    try
    {
      // If this throws, the error is only logged and m_dwCookie stays 0, so a later Unadvise skips
      // the COM disconnect but still releases m_cp.
      m_cp.Advise(sinkhelper, out m_dwCookie);
    }
    catch (Exception ex)
    {
	DuplicateRemover.Globals.Log.Error("ApplicationEvents_11_ConnectionPoint.Advise", ex);
    }
    
  }

  public void Unadvise()
  {
    if (m_cp != null)
    {
      try
      {
        if (m_dwCookie != 0)
          m_cp.Unadvise(m_dwCookie);
      
        // Releasing the runtime callable wrapper lowers its COM reference count instead of waiting
        // for garbage collection.
        if (System.Runtime.InteropServices.Marshal.IsComObject(m_cp))
        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_cp);
      }
      catch (Exception ex)
      {
	DuplicateRemover.Globals.Log.Error("ApplicationEvents_11_ConnectionPoint.Unadvise", ex);
      }
      
    }

    // Runs even when the block above threw, so the object can always be advised again.
    m_cp = null;
    m_dwCookie = 0;
  }

  

  /// <summary>
  /// With no class interface generated, COM sees only the event interface this class implements.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public sealed class ApplicationEvents_11_SinkHelper : ApplicationEvents_11
  {
    /// <summary>
    /// Back reference that lets the callbacks raise the owner's events.
    /// </summary>
    private ApplicationEvents_11_ConnectionPoint m_oOwner;

    public ApplicationEvents_11_SinkHelper(ApplicationEvents_11_ConnectionPoint oThis)
    {
      m_oOwner = oThis;
    } 
    

    private void _Log(string sText)
    {
	if (DuplicateRemover.Globals.IsDebug)
	{
		DuplicateRemover.Globals.Log.Info("", sText);
	}
    }


    public void ItemSend(object Item, ref bool Cancel)
    {
	_Log("->ApplicationEvents_11.ItemSend");
    }

    public void NewMail()
    {
	_Log("->ApplicationEvents_11.NewMail");
    }

    public void Reminder(object Item)
    {
	_Log("->ApplicationEvents_11.Reminder");
    }

    public void OptionsPagesAdd(object Pages)
    {
	_Log("->ApplicationEvents_11.OptionsPagesAdd");
    }

    public void Startup()
    {
	_Log("->ApplicationEvents_11.Startup");
    }

    public void Quit()
    {
	_Log("->ApplicationEvents_11.Quit");
    }

    public void AdvancedSearchComplete(object SearchObject)
    {
	_Log("->ApplicationEvents_11.AdvancedSearchComplete");
    }

    public void AdvancedSearchStopped(object SearchObject)
    {
	_Log("->ApplicationEvents_11.AdvancedSearchStopped");
    }

    public void MAPILogonComplete()
    {
	_Log("->ApplicationEvents_11.MAPILogonComplete");
    }

    public void NewMailEx(string EntryIDCollection)
    {
	_Log("->ApplicationEvents_11.NewMailEx");
    }

    public void AttachmentContextMenuDisplay(object CommandBar, object AttachmentSelection)
    {
	_Log("->ApplicationEvents_11.AttachmentContextMenuDisplay");

    }

    public void FolderContextMenuDisplay(object CommandBar, object Folder)
    {
	_Log("->ApplicationEvents_11.FolderContextMenuDisplay");
    }

    public void StoreContextMenuDisplay(object CommandBar, object Store)
    {
	_Log("->ApplicationEvents_11.StoreContextMenuDisplay");
    }

    public void ShortcutContextMenuDisplay(object CommandBar, object Shortcut)
    {
	_Log("->ApplicationEvents_11.ShortcutContextMenuDisplay");
    }

    public void ViewContextMenuDisplay(object CommandBar, object View)
    {
	_Log("->ApplicationEvents_11.ViewContextMenuDisplay");
    }

    public void ItemContextMenuDisplay(object CommandBar, object Selection)
    {
	_Log("->ApplicationEvents_11.ItemContextMenuDisplay");
	// The event is null when it has no subscribers, so it is raised only when one exists. The
	// casts turn COM's untyped arguments into the handler's typed parameters.
	if (m_oOwner.ItemContextMenuDisplay != null)
		m_oOwner.ItemContextMenuDisplay((Microsoft.Office.Core.CommandBar)CommandBar, (Microsoft.Office.Interop.Outlook.Selection)Selection);
    }

    public void ContextMenuClose(int ContextMenu)
    {
	_Log("->ApplicationEvents_11.ContextMenuClose");
	// Outlook passes the menu kind as a plain int, which is cast to the OlContextMenu enum.
	if (m_oOwner.ContextMenuClose != null)
		m_oOwner.ContextMenuClose((OlContextMenu)ContextMenu);
    }

    public void ItemLoad(object Item)
    {
	_Log("->ApplicationEvents_11.ItemLoad");
    }

    public void BeforeFolderSharingDialog(object FolderToShare, ref bool Cancel)
    {
	_Log("->ApplicationEvents_11.BeforeFolderSharingDialog");
    }
  }

	/// <summary>
	/// Raised only from SinkHelper.ContextMenuClose, on the thread Outlook uses for the callback.
	/// </summary>
	public event ApplicationEvents_11_ContextMenuCloseHandler ContextMenuClose;
	public event ApplicationEvents_11_ItemContextMenuDisplayHandler ItemContextMenuDisplay;


}

public delegate void ApplicationEvents_11_ContextMenuCloseHandler(OlContextMenu ContextMenu);
public delegate void ApplicationEvents_11_ItemContextMenuDisplayHandler(Microsoft.Office.Core.CommandBar CommandBar, Microsoft.Office.Interop.Outlook.Selection Selection);

}
