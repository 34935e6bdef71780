/*
 * Acts as an IAfterStartup step: when OnAfterStartup is called it asks the visibility checker
 * whether consent is needed and, only if the checker returns true, shows the injected consent
 * popup view model as a modal dialog.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Security.UI.DataConsent.ViewModels;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.Security.UI.DataConsent;

internal class ConsentPopupInitiator : IAfterStartup
{
    private readonly IDialogService _dialogService;
    private readonly ConsentPopupViewModel _dialogViewModel;
    private readonly IConsentVisibilityChecker _consentVisibilityChecker;

    public ConsentPopupInitiator(
        IDialogService dialogService,
        ConsentPopupViewModel dialogViewModel,
        IConsentVisibilityChecker consentVisibilityChecker)
    {
        _dialogService = dialogService;
        _dialogViewModel = dialogViewModel;
        _consentVisibilityChecker = consentVisibilityChecker;
    }

    public async Task OnAfterStartup()
    {
        if (_consentVisibilityChecker.ShouldShowConsentPopup())
        {
            // Because the modal call is awaited, OnAfterStartup does not complete until the dialog
            // service returns.
            await _dialogService.ShowModal(_dialogViewModel);
        }
    }
}
