/*
 * Extends IWizardProgress with two notifications: one carries a list of search build changes, the
 * other signals a full reload of found groups.
 */
using System.Collections.Generic;

namespace DuplicateRemover
{
    // ###############################################################
    // #### IWizardProgress subclasses
    // ###############################################################

    internal interface IWizardProgressEx : IWizardProgress
    {
        void OnFoundGroupsUpdated(List<TSearchBuildChange> lstChanges);
        void OnFoundGroupsReloaded();
    }
}
