/*
 * Declares a delegate taking a sender and CopyDataEventArgs.
 */
namespace JaldaRel.Windows.Forms
{
    internal delegate void OnCopyDataEventHandler(object sender, CopyDataEventArgs ea);
}
