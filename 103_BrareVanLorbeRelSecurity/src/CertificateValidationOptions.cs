using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.FeatureConfig;
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security;

/// <summary>
/// Class that holds the configuration of the feature configs, that are queried from backend.
/// </summary>
/// <remarks>
/// Currently we only need to query once (the first time a request Is made to http/mqtt client)
/// It would be more elegant to just call the config when we need it (inside the respective http/mqtt client),
/// fetch the config and cache it on the side of the backend API for a certain amount of time, but fetching config
/// after startup, while daemon is still loading resulted in the weirdest of errors, especially when using partial
/// application names. This class is a workaround for that issue.
/// </remarks>
public class CertificateValidationOptions : IBeforeStartup
{
    // The default value that fallback to the old validation should have, until we load it from the backend
    private const bool FallbackToRootCaValidationDefaultValue = true;
    // Enable or disable the new PDP flow, using the PDP api
    private const bool EnablePdpFlowDefaultValue = false;

    /// <summary>
    /// Lazy so the feature config is only resolved when InitializeConfig first reads it, not when
    /// this class is constructed.
    /// </summary>
    private readonly Lazy<ISharedFeatureConfig> _featureConfig;
    private readonly ILogger<CertificateValidationOptions> _logger;

    public CertificateValidationOptions(
        Lazy<ISharedFeatureConfig> featureConfigAccessor,
        ILogger<CertificateValidationOptions> logger)
    {
        _featureConfig = featureConfigAccessor;
        _logger = logger;
        // set default value, until we query the remote config
        FallbackToOldValidation = FallbackToRootCaValidationDefaultValue;
    }

    /// <summary>
    /// Set to true to fallback to the old validation,
    /// set to false if we strictly validate
    /// </summary>
    public bool FallbackToOldValidation { get; set; }
    /// <summary>
    /// Set to true to use the PDP flow,
    /// set to false to keep it disabled
    /// </summary>
    public bool EnablePdpFlow { get; set; }

    /// <inheritdoc/>
    public Task OnBeforeStartup()
    {
        InitializeConfig();
        return Task.CompletedTask;
    }

    /// <summary>
    /// async void, so OnBeforeStartup returns before either value is loaded. Until then readers see
    /// the defaults: fallback true, PDP flow false. Exceptions must be caught here because nothing
    /// awaits this method.
    /// </summary>
    private async void InitializeConfig()
    {
        try
        {
            // The default passed in is the value used when the remote config has no entry, so both
            // settings keep their startup defaults in that case.
            FallbackToOldValidation = await _featureConfig.Value.IsFallbackToOldCertificateValidationEnabled(default, FallbackToRootCaValidationDefaultValue)
                                          .ConfigureAwait(false);
            _logger.LogDebug("Loaded {Key}, value: {Value}", nameof(FallbackToOldValidation), FallbackToOldValidation);

            // Runs only after the fallback value has loaded. If the first call throws, this one is
            // skipped and EnablePdpFlow stays false.
            EnablePdpFlow = await _featureConfig.Value.IsPdpFlowEnabled(default, EnablePdpFlowDefaultValue)
                                .ConfigureAwait(false);
            _logger.LogDebug("Loaded {Key}, value: {Value}", nameof(EnablePdpFlow), EnablePdpFlow);
        }
        catch (Exception ex)
        {
            // Any failure is only logged; properties keep whatever values they had, either
            // defaults or a value already loaded.
            _logger.LogError(ex, "Could not get value from feature config");
        }
    }
}
