/*
 * Delegate receiving an EWizardResult and an untyped tag object.
 */
namespace DuplicateRemover
{
	internal delegate void OnWizardAsyncResultHandler(EWizardResult eResult, object tag);
}
