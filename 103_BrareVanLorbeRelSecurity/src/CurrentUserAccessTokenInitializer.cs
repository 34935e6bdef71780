using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Tokens.Initialization;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace BrareVan.LorbeRel.Security;

/// <summary>
/// Responsible for attempting initialize http calls auth for current user.
/// </summary>
internal class CurrentUserAccessTokenInitializer : IAfterInit
{
    private readonly IFeatureConfigFacade _featureConfig;
    private readonly IAccessTokenInitializer _accessTokenInitializer;
    private readonly ILogger<CurrentUserAccessTokenInitializer> _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="CurrentUserAccessTokenInitializer"/> class.
    /// </summary>
    /// <param name="featureConfig">deals with feature flags and
    /// experimental features of the application.</param>
    /// <param name="accessTokenInitializer">attempt initialize
    /// http calls auth for current user.</param>
    /// <param name="logger">Application logger.</param>
    [SuppressMessage("csharpsquid", "S107", Justification = "Injectable service")]
    public CurrentUserAccessTokenInitializer(IFeatureConfigFacade featureConfig,
        IAccessTokenInitializer accessTokenInitializer,
        ILogger<CurrentUserAccessTokenInitializer> logger)
    {
        _featureConfig = featureConfig;
        _accessTokenInitializer = accessTokenInitializer;
        _logger = logger;
    }

    /// <inheritdoc/>
    public async Task OnAfterInit()
    {
        // When the new sign-in flow is enabled, this legacy token setup is skipped entirely, so
        // nothing is attempted or logged.
        if (await _featureConfig.IsNewAuthFlowEnabled(CancellationToken.None).ConfigureAwait(false))
        {
            return;
        }

        // Both checks pass CancellationToken.None, so startup cannot cancel them; the awaits do
        // not resume on the captured context.
        if (!(await _accessTokenInitializer.TryAuthorize(CancellationToken.None).ConfigureAwait(false)).Success)
        {
            // A failed attempt is expected and not fatal, so it is logged only at debug level and
            // startup continues; any exception thrown by TryAuthorize propagates.
            _logger.LogDebug("Could not authorize current user");
        }
        else
        {
            _logger.LogInformation("Successfully authorized");
        }
    }
}
