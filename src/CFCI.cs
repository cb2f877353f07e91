/*
 * Wraps a native handle from the FCI_ functions in CompareLib.dll. Create must succeed before
 * AddFile or FlushCabinet will call into native code. Each public method catches exceptions, logs
 * them through Globals.errLogger and reports failure by returning false rather than throwing.
 * Dispose releases the handle with FCI_Delete.
 */
using System;
using System.Runtime.InteropServices;

namespace DuplicateRemover
{
    class CFCI : IDisposable
    {
        private const string dbgMODULENAME = "CFCI";

        [DllImport("CompareLib.dll")]
        private static extern IntPtr FCI_Create(string szCabPath, string szCabName);

        [DllImport("CompareLib.dll")]
        private static extern int FCI_AddFile(IntPtr hFCI, string szSourceFile, string szNameExtInCab);

        [DllImport("CompareLib.dll")]
        private static extern int FCI_FlushCabinet(IntPtr hFCI);

        [DllImport("CompareLib.dll")]
        private static extern void FCI_Delete(IntPtr hFCI);


        /// <summary>
        /// Native handle; IntPtr.Zero means none has been created or it was already released, which
        /// AddFile and FlushCabinet check before calling native code.
        /// </summary>
        private IntPtr m_hFCI;

        public CFCI()
        {
            m_hFCI = IntPtr.Zero;
        }

        /// <summary>
        /// Exceptions from FCI_Delete are swallowed and the field is reset to zero, so a second
        /// Dispose call skips the delete.
        /// </summary>
        public void Dispose()
        {
            if (m_hFCI != IntPtr.Zero)
            {
                try
                {
                    FCI_Delete(m_hFCI);
                }
                catch
                { }
                m_hFCI = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        public bool Create(string szCabPath, string szCabName)
        {
            try
            {
                // Calling Create again deletes the earlier handle first, so this object owns at
                // most one native instance at a time.
                if (m_hFCI != IntPtr.Zero)
                {
                    FCI_Delete(m_hFCI);
                    m_hFCI = IntPtr.Zero;
                }
                m_hFCI = FCI_Create(szCabPath, szCabName);
                // A zero handle means FCI_Create failed; the field stays zero, so later AddFile
                // and FlushCabinet calls are refused.
                if (m_hFCI == IntPtr.Zero)
                {
                    Globals.errLogger("CFCI.Create", Marshal.GetLastWin32Error(), "FCI_Create");
                    return false;
                }
            }
            catch (Exception e)
            {
                Globals.errLogger("CFCI.Create", e);
                return false;
            }

            return true;
        }

        public bool AddFile(string szSourceFile, string szNameExtInCab)
        {
            try
            {
                if (m_hFCI == IntPtr.Zero)
                {
                    Globals.dbgAssert(false, "CFCI.AddFile", "0");
                    return false;
                }
                int res = FCI_AddFile(m_hFCI, szSourceFile, szNameExtInCab);
                // The native call signals failure with 0; any nonzero result counts as success.
                if (res == 0)
                {
                    Globals.errLogger("CFCI.AddFile", Marshal.GetLastWin32Error(), "FCI_AddFile");
                    return false;
                }
            }
            catch (Exception e)
            {
                Globals.errLogger("CFCI.AddFile", e);
                return false;
            }

            return true;
        }

        public bool FlushCabinet()
        {
            try
            {
                if (m_hFCI == IntPtr.Zero)
                {
                    Globals.dbgAssert(false, "CFCI.FlushCabinet", "0");
                    return false;
                }
                // Same contract as AddFile: it is refused without a handle, and a 0 result is
                // logged and returned as false.
                int res = FCI_FlushCabinet(m_hFCI);
                if (res == 0)
                {
                    Globals.errLogger("CFCI.FlushCabinet", Marshal.GetLastWin32Error(), "FCI_FlushCabinet");
                    return false;
                }
            }
            catch (Exception e)
            {
                Globals.errLogger("CFCI.FlushCabinet", e);
                return false;
            }

            return true;
        }
    }
}
