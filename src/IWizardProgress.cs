using System.Windows.Forms;

namespace DuplicateRemover
{
    /// <summary>
    /// What the search and processing code tells the page or form that shows its progress.
    /// </summary>
    internal interface IWizardProgress
    {
        /// <summary>
        /// The form that hosts the progress display.
        /// </summary>
        Form GetWizard();
        void Pause();
        void Resume();
        /// <summary>
        /// Sets the display up for the current Wizard.fp.Progress_nMode.
        /// </summary>
        void Init();
        void OnChange();
        void OnItemProcessed(string itemKey, string groupKey);
        /// <summary>
        /// True when the shown values changed since the last redraw.
        /// </summary>
        bool NeedsRedraw();
        /// <summary>
        /// Lets the display repaint and take input; 0 forces it, otherwise at most once per
        /// nMaxInterval.
        /// </summary>
        void DoEvents(int nMaxInterval);
    }
}
