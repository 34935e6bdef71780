/*
 * Asynchronously decides whether the US region dialog should be shown during data-consent product
 * selection.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

#pragma warning disable CA1812

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent.Helpers
{
    internal interface IDisclaimerSelector
    {
        Task<bool> ShouldShowUsRegionDialog();
    }
}
