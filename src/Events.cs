/*
 * Declares a delegate type for handlers that receive a BoolEventArgs.
 */
namespace DuplicateRemover
{
    internal delegate void BoolEventHandler(object sender, BoolEventArgs e);
}
