/*
 * Callback interface with one method receiving a dialog window handle.
 */
using System;

namespace PickFolder4Team
{
	interface ICallbacks
	{
		void	OnDlgInit(IntPtr hwnd);
	}
}
