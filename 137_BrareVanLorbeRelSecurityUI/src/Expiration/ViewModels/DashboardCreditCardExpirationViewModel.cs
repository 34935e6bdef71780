/*
 * Adapts the expiration banner for the dashboard hub. It reuses all of the base view model's
 * behaviour and dependencies, and tags itself with the "dashboard_screen" analytics identifier.
 * That identifier makes UTM view context resolve to Home and names the dashboard screen in
 * analytics. At initialization it re-raises IsAvailable so the dashboard reads the controller's
 * current state.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Security.UI.BillingInformation;
using BrareVan.LorbeRel.Security.UI.Expiration.Services;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using IDashboardAvailabilityState = BrareVan.LorbeRel.Shell.Abstractions.Dashboard.IAvailabilityState;

namespace BrareVan.LorbeRel.Security.UI.Expiration.ViewModels;

/// <summary>
/// Credit card expiration alert in dashboard hub.
/// </summary>
public sealed class DashboardCreditCardExpirationViewModel : CreditCardExpirationViewModel, IDashboardAvailabilityState, IInitializeAware
{
    public DashboardCreditCardExpirationViewModel(
        IEventFacade eventFacade,
        IBrowser browser,
        ITrustPassUrlProvider trustPassUrlProvider,
        IBillingAlertUtmDecorator utmDecorator,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IBridaLiaAnalytics analytics,
        ICommandFactory commandFactory,
        ICreditCardExpirationAlertController alertController)
        : base(
            eventFacade,
            browser,
            trustPassUrlProvider,
            utmDecorator,
            remoteConfig,
            analytics,
            commandFactory,
            alertController)
    {
        // Set in the constructor so the value is in place before any activation or command uses
        // it.
        AnalyticsIdentifier = "dashboard_screen";
    }

    #region IInitializeAware

    public Task OnInitialize(CancellationToken ct)
    {
        // The base class raises IsAvailable only when the controller changes, so an alert that was
        // already active before creation would otherwise not be noticed.
        NotifyOfPropertyChange(nameof(IsAvailable));
        return Task.CompletedTask;
    }

    #endregion

}
