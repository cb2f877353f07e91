using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Linq;

namespace JaldaRel.Windows.Forms
{
    /// <summary>
    /// Расширенная форма на основе System.Windows.Forms.Form, с поддержкой пересылки данных между формами разных приложений, с таймаутом или без, на основе системных функций Windows API - SendMessage/SendMessageTimeOut с посылкой сообщения WM_COPYDATA
    /// </summary>
	internal class FormCopyData : Form
	{
		private const string dbgMODULENAME = "FormCopyData";
		#region Внутренности для доступа к WinAPI
		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);
		[DllImport("user32.dll", SetLastError = true)]
		private static extern IntPtr SendMessageTimeout(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam, int fuFlags, int uTimeout, out IntPtr result);
		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern IntPtr LocalAlloc(int flag, int size);
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern IntPtr LocalFree(IntPtr p);
		[DllImport("User32.dll")]
		public static extern IntPtr FindWindow(string strClassName, string strWindowName);
		protected const int WM_COPYDATA = 0x4A;
		protected const int WM_CLOSE = 0x0010;
		protected struct COPYDATASTRUCT
		{
			public IntPtr dwData;
			public int cbData;
			public IntPtr lpData;
		}
        /// <summary>
        /// Код ошибки при SendCopyDataTimeout, если ошибка была по TimeOut
        /// </summary>
		public const int ERROR_TIMEOUT = 1460;
		// SendMessageTimeout flags
		private const int SMTO_ABORTIFHUNG = 0x0002;
		private const int SMTO_BLOCK = 0x0001;
		private const int SMTO_NORMAL = 0x0000;
		private const int SMTO_NOTIMEOUTIFNOTHUNG = 0x0008;
		private const int SMTO_ERRORONEXIT = 0x0020;
		#endregion
		#region Методы для обработки сосбытия получения данных Copy_Data

		public event OnCopyDataEventHandler OnCopyData;
		public FormCopyData()
            : this("", false)
        { }

        public FormCopyData(string sWindowText, bool bForceHandleCreation = true)
        {
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(226, 81);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = dbgMODULENAME;
            this.ShowIcon = false;
            this.Text = sWindowText;
            this.ResumeLayout(false);
            this.Visible = false;
            if(bForceHandleCreation) {
                // Reading Handle creates the window now, so other processes can find it and send
                // to it before it is ever shown.
                IntPtr h = this.Handle;
            }
        }

		protected override void WndProc(ref Message m)
		{
			if(m.Msg == WM_COPYDATA) {
				IntPtr wParam = m.WParam;
				COPYDATASTRUCT p = (COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam, typeof(COPYDATASTRUCT));

				string[] awArgs = null;
				string sCmdAndArgs = CopyDataToString(p);
				string sCmd = String2Cmd(sCmdAndArgs, out awArgs);
				// Only a non-null command is consumed here. An empty or unreadable message goes to
				// the default handling.
				if(sCmd != null) {
					m.Result = OnCopyDataEvent(wParam, sCmd, ref awArgs, sCmdAndArgs);
					return;
				}
			}
			base.WndProc(ref m);
		}
		private static string CopyDataToString(COPYDATASTRUCT p)
		{
			// A missing buffer or fewer than one full UTF-16 char gives null, which makes
			// String2Cmd return null so the message falls through to base.WndProc.
			if(p.lpData == IntPtr.Zero || p.cbData < 2) return null;
			// cbData / 2 drops an odd trailing byte; the string is cut at the first '\0' so the
			// terminator added by the sender is not part of the command.
			string s = Marshal.PtrToStringUni(p.lpData, p.cbData / 2);
			int iEnd = s.IndexOf('\0');
			return iEnd == -1 ? s : s.Substring(0, iEnd);
		}
		protected virtual IntPtr OnCopyDataEvent(IntPtr hwndFrom, string sCmd, ref string[] arArgs, string sCmdAndArgs)
		{
			// With no subscriber the sender receives zero rather than the -1 default of
			// CopyDataEventArgs.
			if(OnCopyData == null) return System.IntPtr.Zero;
			
			CopyDataEventArgs e = new CopyDataEventArgs(hwndFrom, sCmd, arArgs, sCmdAndArgs);
			OnCopyData(this, e);
			return e.Result;
		}
        #endregion
		#region Методы для отсылки сообщения Copy_Data
        /// <summary>
        /// Отправление команды с аргументами (в arArgs) на другой компонент с указанием handle этого класса (Handle)
        /// </summary>
        /// <param name="hwndTo">Handle окна получателя</param>
        /// <param name="sCmd"></param>
        /// <param name="arArgs"></param>
        /// <returns></returns>
		public IntPtr SendCopyData(IntPtr hwndTo, string sCmd, params object[] arArgs)
		{
			return SendCopyData_(this.Handle, hwndTo, sCmd, Cmd2String(sCmd, arArgs));
		}
        /// <summary>
        /// Отправление команды с аргументами (в arArgs) на другой компонент с указанием hwndFrom окна отправителя и hwndTo окна получателя
        /// </summary>
        /// <param name="hwndFrom"></param>
        /// <param name="hwndTo"></param>
        /// <param name="sCmd"></param>
        /// <param name="arArgs"></param>
        /// <returns></returns>
		public static IntPtr SendCopyData(IntPtr hwndFrom, IntPtr hwndTo, string sCmd, params object[] arArgs)
		{
			return SendCopyData_(hwndFrom, hwndTo, sCmd, Cmd2String(sCmd, arArgs));
		}
        /// <summary>
        /// Отправление команды с аргументами (в lstArgs) на другой компонент с указанием handle этого класса (Handle)
        /// </summary>
        /// <param name="hwndTo">Handle окна получателя</param>
        /// <param name="sCmd"></param>
        /// <param name="lstArgs"></param>
        /// <returns></returns>
        public IntPtr SendCopyDataL(IntPtr hwndTo, string sCmd, List<string> lstArgs)
        {
            return SendCopyData_(this.Handle, hwndTo, sCmd, Cmd2StringL(sCmd, lstArgs));
        }
        /// <summary>
        /// Отправление команды с аргументами (в lstArgs) на другой компонент с указанием hwndFrom окна отправителя и hwndTo окна получателя
        /// </summary>
        /// <param name="hwndFrom"></param>
        /// <param name="hwndTo"></param>
        /// <param name="sCmd"></param>
        /// <param name="lstArgs"></param>
        /// <returns></returns>
        public static IntPtr SendCopyDataL(IntPtr hwndFrom, IntPtr hwndTo, string sCmd, List<string> lstArgs)
        {
            return SendCopyData_(hwndFrom, hwndTo, sCmd, Cmd2StringL(sCmd, lstArgs));
        }

        private static IntPtr SendCopyData_(IntPtr hwndFrom, IntPtr hwndTo, string sCmd, string sData)
		{
			COPYDATASTRUCT cd = new COPYDATASTRUCT();
			try {
				// Size in bytes of the UTF-16 text plus one terminating char, e.g. "ab" gives
				// (2+1)*2 = 6 bytes. The receiver divides cbData by 2 and cuts at the first '\0'.
				cd.cbData = (sData.Length + 1) * 2;
				// 0x0040 asks for zero-filled memory, so the last char stays '\0' because only
				// sData.Length chars are copied in.
				cd.lpData = LocalAlloc(0x0040, cd.cbData);
				Marshal.Copy(sData.ToCharArray(), 0, cd.lpData, sData.Length);

                cd.dwData = IntPtr.Zero;

				// Blocks until the receiver's WndProc returns; its m.Result (the handler's Result)
				// comes back as this call's return value.
				return SendMessage(hwndTo, WM_COPYDATA, hwndFrom, ref cd);
			} catch {
				return IntPtr.Zero;
			} finally {
				// Frees the buffer whether the send succeeded, threw or returned, so it is
				// released exactly once.
				if(cd.lpData != IntPtr.Zero) {
					LocalFree(cd.lpData);
					cd.lpData = IntPtr.Zero;
				}
			}
		}
        /// <summary>
        /// Отправка WM_COPYDATA и ожидание OnCopyData на получающей стороне. 
        /// </summary>
        /// <param name="nTimeout">Таймаут в миллисекундах</param>
        /// <param name="hwndTo"></param>
        /// <param name="sCmd"></param>
        /// <param name="arArgs"></param>
        /// <returns></returns>
		public IntPtr SendCopyDataTimeout(IntPtr hwndTo, int nTimeout, string sCmd, params object[] arArgs)
		{
			return SendCopyDataTimeout(this.Handle, hwndTo, nTimeout, sCmd, arArgs);
		}
        /// <summary>
        /// Отправка WM_COPYDATA и ожидание OnCopyData на получающей стороне. 
        /// </summary>
        /// <param name="nTimeout">Таймаут в миллисекундах</param>
        /// <param name="hwndTo"></param>
        /// <param name="sCmd"></param>
        /// <param name="arArgs"></param>
        /// <returns></returns>
		public static IntPtr SendCopyDataTimeout(IntPtr hwndFrom, IntPtr hwndTo, int nTimeout, string sCmd, params object[] arArgs)
		{
			string sData = Cmd2String(sCmd, arArgs);
			COPYDATASTRUCT cd = new COPYDATASTRUCT();
			IntPtr result = IntPtr.Zero;
			try {
				cd.cbData = (sData.Length + 1) * 2;
				cd.lpData = LocalAlloc(0x0040, cd.cbData);
				Marshal.Copy(sData.ToCharArray(), 0, cd.lpData, sData.Length);

                cd.dwData = IntPtr.Zero;
				

				// The return value is the SendMessageTimeout status, not the receiver's result,
				// which lands in result and is discarded. Zero means failure; a timeout is the
				// ERROR_TIMEOUT last error.
				return SendMessageTimeout(hwndTo, WM_COPYDATA, hwndFrom, ref cd, SMTO_NORMAL, nTimeout, out result);
			} catch {
				return IntPtr.Zero;
			} finally {
				if (cd.lpData != IntPtr.Zero) {
					LocalFree(cd.lpData);
					cd.lpData = IntPtr.Zero;
				}
			}
		}
		public static IntPtr SendCloseMessage(IntPtr hWnd)
		{
			return SendMessage(hWnd, WM_CLOSE, System.IntPtr.Zero, System.IntPtr.Zero);
		}
        #endregion
        #region Cmd2String Cmd2StringL String2Cmd - Методы для перевода массива string[] в одну строку cmd,arg1,arg2,arg3 и обратно
        /// <summary>
        /// Преобразовать аргументы к строке
        /// </summary>
        /// <param name="sCmd">Команда для отсылки</param>
        /// <param name="arArgs">Аргументы</param>
        /// <returns></returns>
        private static string Cmd2String(string sCmd, params object[] arArgs)
        {
            string sCmdAndArgs = "";
            int c_Args = arArgs == null ? 0 : arArgs.GetLength(0);
            // A null command yields null, so nothing is sent and the send methods return zero
            // through the catch.
            if(sCmd == null) return sCmd;
            for(int i = -1; i < c_Args; i++) {
                object o = i == -1 ? null : arArgs[i];
                // A null argument is sent as an empty string, so on the receiving side it cannot
                // be told apart from "".
                string sArgWithReplacement = Cmd2String_Escape(i == -1 ? sCmd : o == null ? null : o.ToString());
                sCmdAndArgs = String.Format("{0}{1}{2}", sCmdAndArgs, sCmdAndArgs.Length == 0 ? "" : ",", sArgWithReplacement);
            }
            return sCmdAndArgs;
        }
        private static string Cmd2String_Escape(string sItem)
        {
            if (sItem == null)
                sItem = "";
            else {
                if(sItem.Contains("%"))
                    sItem = sItem.Replace("%", "%25");
                if(sItem.Contains(";"))
                    sItem = sItem.Replace(";", "%3B");
                if(sItem.Contains(","))
                    sItem = sItem.Replace(",", "%2C");
                if(sItem.Contains("\""))
                    sItem = sItem.Replace("\"", "%22");
            }
            return sItem;
        }
        /// <summary>
        /// Преобразовать аргументы к строке
        /// </summary>
        /// <param name="sCmd">Команда для отсылки</param>
        /// <param name="lstArgs">Аргументы</param>
        /// <returns></returns>
        private static string Cmd2StringL(string sCmd, List<string> lstArgs)
        {
            string sCmdAndArgs = "";
            int c_Args = lstArgs == null ? 0 : lstArgs.Count;
            if(sCmd == null) return sCmd;
            for(int i = -1; i < c_Args; i++) {
                string sArgWithReplacement = Cmd2String_Escape(i == -1 ? sCmd : lstArgs[i]);
                sCmdAndArgs = String.Format("{0}{1}{2}", sCmdAndArgs, sCmdAndArgs.Length == 0 ? "" : ",", sArgWithReplacement);
            }
            return sCmdAndArgs;
        }
        /// <summary>
        /// Преобразовать строку обратно в аргументы
        /// </summary>
        /// <param name="sItems"></param>
        /// <param name="arArgs"></param>
        /// <returns></returns>
        private static string String2Cmd(string sItems, out string[] arArgs)
        {
            string sCmd = null;
            arArgs = null;
            if(String.IsNullOrEmpty(sItems)) return null;
            // Both ';' and ',' split fields, although the sender only joins with ','. Empty fields
            // are kept, so "cmd,," gives two empty arguments.
            char[] achSep = new char[] { ';', ',' };
            int c_Args = 0;
            // только разделители сепараторы
            int i = sItems.IndexOfAny(achSep);
            if(i == -1)
                sCmd = sItems;
            else {
                sCmd = (i == 0) ? "" : sItems.Substring(0, i);
                // A trailing separator with nothing after it yields null arguments instead of one
                // empty argument, e.g. "cmd," gives no arguments.
                arArgs = (i == sItems.Length - 1) ? null : sItems.Substring(i + 1).Split(achSep); // ;; - может!!!
                c_Args = arArgs == null ? 0 : arArgs.GetLength(0);
            }
            // если есть %
            if(sItems.Contains("%")) {
                for(i = -1; i < c_Args; i++) {
                    string sArgWithReplacement = i == -1 ? sCmd : arArgs[i];
                    // вернуть спец символы на место в обратном порядке
                    // Внимание переход на строку связан с ситуацией когда при конкатенации идется строки с % тоесть %2C или %25 не образуют %25c
                    if(sArgWithReplacement.Contains("%22")) sArgWithReplacement = sArgWithReplacement.Replace("%22", "\"");
                    if(sArgWithReplacement.Contains("%3B")) sArgWithReplacement = sArgWithReplacement.Replace("%3B", ";");
                    if(sArgWithReplacement.Contains("%3b")) sArgWithReplacement = sArgWithReplacement.Replace("%3b", ";");
                    if(sArgWithReplacement.Contains("%2C")) sArgWithReplacement = sArgWithReplacement.Replace("%2C", ",");
                    if(sArgWithReplacement.Contains("%2c")) sArgWithReplacement = sArgWithReplacement.Replace("%2c", ",");
                    // %25 is restored last so that a literal "%2C" sent as "%252C" comes back as
                    // "%2C" and not ",".
                    if(sArgWithReplacement.Contains("%25")) sArgWithReplacement = sArgWithReplacement.Replace("%25", "%");
                    if(i == -1)
                        sCmd = sArgWithReplacement;
                    else
                        arArgs[i] = sArgWithReplacement;
                }
            }
            return sCmd;
        }
        #endregion
    }
}
