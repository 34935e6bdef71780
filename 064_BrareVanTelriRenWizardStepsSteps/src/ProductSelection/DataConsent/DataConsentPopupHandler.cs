using System.Threading;
using System.Threading.Tasks;
using BrareVan.TelriRen.Shared.Analytics.DataConsent;
using BrareVan.TelriRen.Shared.Analytics.DataConsent.Enums;
using BrareVan.TelriRen.Shared.FeatureConfig;
using BrareVan.TelriRen.Shared.PopupService;
using BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.Messages;
using MediatR;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent;

/// <summary>
/// Asks for data consent when the selection step shows, if feature config enables the popup and
/// the user has not answered yet.
/// </summary>
internal class DataConsentPopupHandler : INotificationHandler<InstallationSelectionShown>
{
    private readonly IFeatureConfigProvider _featureConfigProvider;
    private readonly IDataConsentStore _dataConsentStore;
    private readonly IPopupService _popupService;
    private readonly System.IServiceProvider _serviceProvider;

    public DataConsentPopupHandler(IFeatureConfigProvider featureConfigProvider, IDataConsentStore dataConsentStore, IPopupService popupService, System.IServiceProvider serviceProvider)
    {
        _featureConfigProvider = featureConfigProvider;
        _dataConsentStore = dataConsentStore;
        _popupService = popupService;
        _serviceProvider = serviceProvider;
    }

    public async Task Handle(InstallationSelectionShown notification, CancellationToken cancellationToken)
    {
        if (!await _featureConfigProvider.GetDataConsentPopupEnabled(cancellationToken)
            || _dataConsentStore.GetState().Status != DataConsentStatus.Unset)
        {
            return;
        }

        var viewModel = _serviceProvider.GetRequiredService<UserConsentPopupViewModel>();
        await viewModel.AdaptConsentRegion();
        await _popupService.ShowPopupAsync(new UserConsentPopupView { DataContext = viewModel });
    }
}
