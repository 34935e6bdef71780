/*
 * Shows the premium-features popup as a modal dialog, but only when the bundle state reports the
 * Premium bundle and app billing. TryShow reads the state, builds a fresh view model from the
 * injected factory each time it shows, and awaits the modal before returning true; otherwise it
 * returns false and shows nothing.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Monitor.Interfaces;
using BrareVan.LorbeRel.Monitor.ViewModels;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Monitor.Services;

internal class AboutPremiumFeaturesPresenter : IAboutPremiumFeaturesPresenter
{
    private readonly IUserBundleStateProvider _userBundleStateProvider;
    private readonly IDialogService _dialogService;
    private readonly Func<AboutPremiumFeaturesViewModel> _createPremiumFeaturePopup;

    public AboutPremiumFeaturesPresenter(
        IUserBundleStateProvider userBundleStateProvider,
        IDialogService dialogService,
        Func<AboutPremiumFeaturesViewModel> createPremiumFeaturePopup)
    {
        _userBundleStateProvider = userBundleStateProvider;
        _dialogService = dialogService;
        _createPremiumFeaturePopup = createPremiumFeaturePopup;
    }

    public async Task<bool> TryShow()
    {
        var state = _userBundleStateProvider.GetState();

        // A null state already fails the first check through the null-conditional, so IsAppBilled
        // is read only on a non-null state.
        if (state?.Bundle != UserProductBundle.Premium || !state.IsAppBilled)
        {
            return false;
        }

        await _dialogService.ShowModal(_createPremiumFeaturePopup());
        return true;
    }
}
