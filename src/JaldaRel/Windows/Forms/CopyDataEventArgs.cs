using System;
using System.Windows.Forms;

namespace JaldaRel.Windows.Forms
{
    /// <summary>
    /// Данные для ф-ии FormCopyData_OnCopyData.
    /// Result - надо установить
    /// </summary>
    internal class CopyDataEventArgs : EventArgs
    {
        /// <summary>
        /// hwnd от кого пришло сообщение
        /// </summary>
        public readonly IntPtr hwndFrom;
        /// <summary>
        /// Строка с аргументами
        /// </summary>
        public readonly string CmdAndArgs;
        /// <summary>
        /// Команда
        /// </summary>
        public readonly string Cmd;
        /// <summary>
        /// Число аргументов
        /// </summary>
        public readonly int cArgs;
        /// <summary>
        /// Массив аргументов
        /// </summary>
        public readonly string[] arArgs;
        /// <summary>
        /// Результат, возвращаемый отправителю сообщения
        /// </summary>
        public IntPtr Result;


        public CopyDataEventArgs(IntPtr hwndFrom, string sCmd, string[] arArgs, string sCmdAndArgs)
        {
            this.hwndFrom = hwndFrom;

            this.CmdAndArgs = sCmdAndArgs;
            this.Cmd = sCmd;
            // A null argument array counts as zero arguments, so the Safe* getters return their
            // defaults instead of indexing null.
            this.cArgs = arArgs == null ? 0 : arArgs.GetLength(0);
            this.arArgs = arArgs;

            // Defaults to -1 so the sender can tell a handler that never set Result from one that
            // returned zero.
            this.Result = new IntPtr(-1);
        }

        /// <summary>
        /// Безопасное получение содержимогопараметра iArg либо sDefault, если аргумента нет
        /// </summary>
        /// <param name="iArg"></param>
        /// <param name="sDefault"></param>
        /// <returns></returns>
        public string SafeArgs(int iArg, string sDefault = null)
        {
            // Any out-of-range index, negative or past the end, returns sDefault, as does a
            // missing argument array.
            if(iArg < 0 || iArg >= cArgs) return sDefault;
            return arArgs[iArg];
        }
        /// <summary>
        /// Безопасное получение INT-параметра iArg либо nDefault, если аргумента нет
        /// </summary>
        /// <param name="iArg"></param>
        /// <param name="nDefault"></param>
        /// <returns></returns>
        public int SafeArgs_GetInt(int iArg, int nDefault = 0)
        {
            int nResult;
            // Text that is not a valid Int32, such as "1.5" or an empty string, also gives
            // nDefault.
            if (iArg < 0 || iArg >= cArgs || !Int32.TryParse(arArgs[iArg], out nResult))
                return nDefault;
            return nResult;
        }
        /// <summary>
        /// Безопасное получение BOOL-параметра iArg либо bDefault, если аргумента нет
        /// </summary>
        /// <param name="iArg"></param>
        /// <param name="bDefault"></param>
        /// <returns></returns>
        public bool SafeArgs_GetBool(int iArg, bool bDefault = false)
        {
            bool bResult = bDefault;
            if (iArg >= 0 && iArg < cArgs) {
                string sVal = arArgs[iArg];
                // "true" and "false" match in any case. Other values are read as integers where
                // non-zero means true, e.g. "2" gives true and "0" gives false; anything else
                // keeps bDefault.
                if(String.Compare(sVal, "true", true) == 0) bResult = true;
                else if(String.Compare(sVal, "false", true) == 0) bResult = false;
                else {
                    int nValue;
                    if(Int32.TryParse(sVal, out nValue))
                        bResult = nValue != 0;
                    else
                        bResult = bDefault;
                }
            }
            return bResult;
        }
    }
}
