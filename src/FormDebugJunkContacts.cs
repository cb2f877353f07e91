namespace DuplicateRemover
{
    /// <summary>
    /// Debug window shown after a junk contacts search (DebugButton): the classification log of
    /// each contact (JunkContact.g_sLog).
    /// </summary>
    internal class FormDebugJunkContacts : FormDebugText
    {
        private const string dbgMODULENAME = "FormDebugJunkContacts";

        public FormDebugJunkContacts()
        {
            SetText("Junk contacts log", (JunkContact.g_sLog == null) ? string.Empty : JunkContact.g_sLog.ToString());
        }
    }
}
