/*
 * Startup action that reads the localization feature flag and, on both paths, sends a request
 * telling the UI whether to show the language button.
 */
using MediatR;
using BrareVan.TelriRen.Shared.FeatureConfig;
using BrareVan.TelriRen.Shared.Requests;
using System.Globalization;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Execution.Startup.Actions;

public class LocalizationInitializer : IStartupAction
{
    private const string DefaultCultureName = "en-US";

    private readonly IFeatureConfigProvider _featureConfigProvider;
    private readonly IMediator _mediator;

    public LocalizationInitializer(IFeatureConfigProvider featureConfigProvider, IMediator mediator)
    {
        _featureConfigProvider = featureConfigProvider;
        _mediator = mediator;
    }

    public int Weight => 0;

    public async Task Execute()
    {
        bool isLocalizationEnabled = await _featureConfigProvider.GetIsLocalizationEnabled();

        if (!isLocalizationEnabled)
        {
            // With localization off, threads that have not set their own UI culture use en-US.
            CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(DefaultCultureName);
            await _mediator.Send(new ToggleLanguageButtonVisibility(isLocalizationEnabled));
            return;
        }

        // When localization is enabled, the UI culture is left unchanged and the same request is
        // sent with true.
        await _mediator.Send(new ToggleLanguageButtonVisibility(isLocalizationEnabled));
    }
}
