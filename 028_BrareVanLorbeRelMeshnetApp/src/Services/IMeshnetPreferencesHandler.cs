/*
 * Receives service status changes and user changes, with whether the service is ready, as
 * cancellable asynchronous callbacks for meshnet preference handling.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Resiliency;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Meshnet.App.Services;

internal interface IMeshnetPreferencesHandler
{
    Task OnServiceStatusChanged(ServiceStatusChangedArguments e, CancellationToken cancellationToken);

    Task OnUserChanged(User user, bool isServiceReady, CancellationToken token);
}
