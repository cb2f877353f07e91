// Shared by the managed parts of the C stand-ins in stubs/ (CompareLib, PickFolder4Team, Win32), compiled into
// each by MonoBridge.targets: the managed half of the way from their C exports to their managed code (see
// monobridge.h). It stands in for no library itself.

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MonoBridge
{
    internal static class Registrar
    {
        private delegate void SetExportProc([MarshalAs(UnmanagedType.LPStr)] string sName, IntPtr fn);

        /// <summary>The delegates handed to the C library; kept so that they are never collected.</summary>
        private static readonly List<Delegate> s_lstKeep = new List<Delegate>();

        /// <summary>
        /// For a library's Register, which its C side calls once (through mono_runtime_invoke) with its set_export
        /// function: hands set_export a function pointer for each export, under the name of the method behind it.
        /// </summary>
        public static void Register(IntPtr pSetExport, params Delegate[] exports)
        {
            SetExportProc set = Marshal.GetDelegateForFunctionPointer<SetExportProc>(pSetExport);
            foreach (Delegate d in exports)
            {
                s_lstKeep.Add(d);
                set(d.Method.Name, Marshal.GetFunctionPointerForDelegate(d));
            }
        }
    }
}
