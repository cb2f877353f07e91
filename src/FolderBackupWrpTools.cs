/*
 * Detects whether a folder-backup DLL is present by reading an install path from the registry,
 * checking that the folder and DLL exist, and reading the DLL's file version. The Installed
 * property returns a cached value only after it has been set; otherwise each read repeats the
 * registry and file checks through InstalledEx.
 */
using Microsoft.Win32;

namespace DuplicateRemover
{
  class FolderBackupWrpTools
  {
    #region Do

    public static bool Installed
    {
      set
      {
        m_pbInstalled = value;
      }
      get
      {
        // The getter never stores the InstalledEx result, so without a prior set every read hits
        // the registry and disk.
        if (m_pbInstalled.HasValue)
        {
          return m_pbInstalled.Value;
        }
        else
        {
          string sFileVersion;
          return InstalledEx(out sFileVersion);
        }
      }
    }

    public const string DLL_NAMEEXT = "JaldaRel.OutlookFoldersBackup.dll";


    public static bool InstalledEx(out string sFileVersion)
    {
      sFileVersion = null;
      string sAppPath = AppPath;
      if (string.IsNullOrEmpty(sAppPath))
      {
        return false;
      }

      if (!System.IO.Directory.Exists(sAppPath))
      {
        return false;
      }

      string sFile = System.IO.Path.Combine(sAppPath, FolderBackupWrpTools.DLL_NAMEEXT);

      if (!System.IO.File.Exists(sFile))
      {
        return false;
      }

      sFileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(sFile).FileVersion;
      // A DLL whose FileVersion is empty counts as not installed, even though the file exists.
      return (!string.IsNullOrEmpty(sFileVersion));
    }

    public static string AppPath
    {
      get
      {
        // If the current-user value is empty, the machine-wide key is tried; if both are empty,
        // the property returns null.
        string sAppPath = RegReadString(Registry.CurrentUser, @"Software\braveBex\OutlookFolderBackup", "AppPath", "");
        if (string.IsNullOrEmpty(sAppPath))
        {
          sAppPath = RegReadString(Registry.LocalMachine, @"Software\braveBex\OutlookFolderBackup", "AppPath", "");
        }

        if (!string.IsNullOrEmpty(sAppPath))
        {
          return sAppPath;
        }
        else
        {
          return null;
        }
      }
    }


    static string RegReadString(RegistryKey rkRoot, string sPath, string sName, string sDefault = "")
    {
      string sRetVal = sDefault;

      RegistryKey rk = null;
      try
      {
        rk = rkRoot.OpenSubKey(sPath);
        if (rk != null)
        {
          // A non-string value, such as a DWORD, makes the cast throw; the catch swallows it and
          // sDefault is returned.
          sRetVal = (string)rk.GetValue(sName, sDefault);
        }
      }
      catch
      {
      }
      finally
      {
        if (rk != null)
        {
          rk.Dispose();
        }
      }
      return sRetVal;
    }
    #endregion

    #region Variables


    static bool? m_pbInstalled = null;
    private const string dbgMODULENAME = "FolderBackupWrpTools";
    #endregion Variables
  }
}
