/*
 * Event delegate and arguments whose writable Handled flag lets handlers report back to the raiser
 * that they consumed the event.
 */
using System;

namespace DuplicateRemover
{
    delegate void BoolEventHandler(object sender, BoolEventArgs e);

    class BoolEventArgs : EventArgs
    {
        bool m_bHandled;

        public BoolEventArgs(bool bHandled)
        {
            m_bHandled = bHandled;
        }

        public bool Handled { get { return m_bHandled; } set { m_bHandled = value; } }
    }
}
