// Services of the desktop application that the meshnet module asks for, in the namespaces its
// files import; HostServices.cs implements the first three.
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Application.Services.AutoConnect
{
    /// <summary>Applies the auto-connect preferences when the user or the service state changes.</summary>
    internal interface IAutoConnectPreferencesHandler
    {
        Task OnUserChanged(User user, bool isServiceReady, CancellationToken ct);

        Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken ct);
    }
}

namespace LorbeRel.Infrastructure.Analytics
{
    internal interface IAnalyticsHeartbeatRunner
    {
        Task SendHeartbeat(CancellationToken cancellationToken);
    }
}

namespace LorbeRel.Service.Contracts.Models.Settings.Analytics
{
    internal record AnalyticsSettings(string AnalyticsDatabasePath, bool IsProd);

    internal interface IAnalyticsSettingsProvider
    {
        AnalyticsSettings Get();
    }
}

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing
{
    /// <summary>A child screen that keeps working while its parent conductor is active.</summary>
    internal interface IParentLifecycleAware
    {
        bool IsParentActive { get; }
    }
}
