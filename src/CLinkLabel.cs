/*
 * Link label that, on displays scaled above 100 percent, swaps the stock hand cursor for
 * WinApi.CursorHand whenever the mouse moves over it.
 */
using System.Windows.Forms;

namespace DuplicateRemover
{
    class CLinkLabel : LinkLabel
    {
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (WinApi.PrimaryDPIScaleFactor.Width > 1f || WinApi.PrimaryDPIScaleFactor.Height > 1f)
            {

                if (OverrideCursor == Cursors.Hand)
                {
                    OverrideCursor = WinApi.CursorHand;
                }
            }
        }

    }
}
