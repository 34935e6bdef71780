/*
 * Asynchronously chooses translation keys for the primary and secondary finishing actions; either
 * key may be null.
 */
using BrareVan.TelriRen.Shared.Translations;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.WizardSteps.Steps.InstallationFinished;

internal interface IInstallationFinishedActionsFinalizer
{
    Task<(TranslationKeys? PrimaryActionKey, TranslationKeys? SecondaryActionKey)>
        UpdateActions();
}
