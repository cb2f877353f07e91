using System;
using System.Windows.Forms;

namespace DuplicateRemover
{
    /// <summary>
    /// Debug window of the finish and done pages (DebugButton): the counters that these pages
    /// show (Wizard.fp.Stats, StatsDL_*, StatsJC_*, StatsSC_*), one row each; OK writes the
    /// edited values back, Cancel leaves them as they were.
    /// </summary>
    internal partial class FormDebugEditStats : Form
    {
        private const string dbgMODULENAME = "FormDebugEditStats";

        private class TCounter
        {
            public readonly string Name;
            public readonly Func<int> Get;
            /// <summary>
            /// Set takes the value as entered. For the Stats totals it adds the difference to the
            /// uncommitted part. For example, with a total of 10 and 7 entered, Originals_ changes
            /// by -3.
            /// </summary>
            public readonly Action<int> Set;

            public TCounter(string sName, Func<int> get, Action<int> set)
            {
                Name = sName;
                Get = get;
                Set = set;
            }
        }

        // The Stats totals are read-only sums: a new total is reached through the part not yet
        // committed (Originals_ ...).
        private readonly TCounter[] m_arCounters = new TCounter[]
        {
            new TCounter("Stats.Originals", () => Wizard.fp.Stats.Originals, n => Wizard.fp.Stats.Originals_ += n - Wizard.fp.Stats.Originals),
            new TCounter("Stats.Duplicates", () => Wizard.fp.Stats.Duplicates, n => Wizard.fp.Stats.Duplicates_ += n - Wizard.fp.Stats.Duplicates),
            new TCounter("Stats.Merged", () => Wizard.fp.Stats.Merged, n => Wizard.fp.Stats.Merged_ += n - Wizard.fp.Stats.Merged),
            new TCounter("Stats.Deleted", () => Wizard.fp.Stats.Deleted, n => Wizard.fp.Stats.Deleted_ += n - Wizard.fp.Stats.Deleted),
            new TCounter("Stats.Conflicts", () => Wizard.fp.Stats.Conflicts, n => Wizard.fp.Stats.Conflicts_ += n - Wizard.fp.Stats.Conflicts),
            new TCounter("StatsDL_cItemsFound", () => Wizard.fp.StatsDL_cItemsFound, n => Wizard.fp.StatsDL_cItemsFound = n),
            new TCounter("StatsDL_cItemsProcessed", () => Wizard.fp.StatsDL_cItemsProcessed, n => Wizard.fp.StatsDL_cItemsProcessed = n),
            new TCounter("StatsDL_cMembersDeleted", () => Wizard.fp.StatsDL_cMembersDeleted, n => Wizard.fp.StatsDL_cMembersDeleted = n),
            new TCounter("StatsDL_cMembersDuplicates", () => Wizard.fp.StatsDL_cMembersDuplicates, n => Wizard.fp.StatsDL_cMembersDuplicates = n),
            new TCounter("StatsJC_Found", () => Wizard.fp.StatsJC_Found, n => Wizard.fp.StatsJC_Found = n),
            new TCounter("StatsJC_Edited", () => Wizard.fp.StatsJC_Edited, n => Wizard.fp.StatsJC_Edited = n),
            new TCounter("StatsJC_Deleted", () => Wizard.fp.StatsJC_Deleted, n => Wizard.fp.StatsJC_Deleted = n),
            new TCounter("StatsSC_cFound", () => Wizard.fp.StatsSC_cFound, n => Wizard.fp.StatsSC_cFound = n),
            new TCounter("StatsSC_cMerged", () => Wizard.fp.StatsSC_cMerged, n => Wizard.fp.StatsSC_cMerged = n),
            new TCounter("StatsSC_cDeleted", () => Wizard.fp.StatsSC_cDeleted, n => Wizard.fp.StatsSC_cDeleted = n),
            new TCounter("StatsSC_cConflicts", () => Wizard.fp.StatsSC_cConflicts, n => Wizard.fp.StatsSC_cConflicts = n),
        };

        public FormDebugEditStats()
        {
            InitializeComponent();
            // btnOK_Click pairs row i with counter i, so rows must stay in the order of
            // m_arCounters.
            foreach (TCounter oCounter in m_arCounters)
                gridStats.Rows.Add(oCounter.Name, oCounter.Get().ToString());
        }

        /// <summary>
        /// Nothing is written while a value is not a whole number; that row is selected instead.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits a cell still being edited; without this the last value typed would be
                // read as the old one.
                gridStats.EndEdit();
                int[] arValues = new int[m_arCounters.Length];
                for (int i = 0; i < m_arCounters.Length; i++)
                {
                    // A null cell becomes an empty string and fails the parse, as does text such
                    // as "12a".
                    if (!int.TryParse(Convert.ToString(gridStats.Rows[i].Cells[colValue.Index].Value), out arValues[i]))
                    {
                        gridStats.CurrentCell = gridStats.Rows[i].Cells[colValue.Index];
                        MessageBox.Show(this, m_arCounters[i].Name + ": not a whole number", Text);
                        return;
                    }
                }
                // Every row is parsed before any Set, so one bad value leaves all counters as they
                // were.
                for (int i = 0; i < m_arCounters.Length; i++)
                    m_arCounters[i].Set(arValues[i]);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // The form stays open; counters set before the exception keep their new values.
                Globals.Log.Error(dbgMODULENAME + ".btnOK_Click", ex);
            }
        }
    }
}
