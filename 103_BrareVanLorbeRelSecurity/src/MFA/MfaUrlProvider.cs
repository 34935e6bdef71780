/*
 * Builds the MFA address by reading a format string from remote config and filling its placeholder
 * with "mfa_finished". It then passes the result to the trust-pass provider, whose returned Uri is
 * the answer.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Mfa;

namespace BrareVan.LorbeRel.Security.MFA;

internal class MfaUrlProvider : IMfaUrlProvider
{
    private readonly BrareVan.LorbeRel.Security.Contracts.TrustPass.ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly global::LorbeRel.Core.Interfaces.Settings.IRemoteConfigSettingsManager _settingsManager;

    public MfaUrlProvider(
        BrareVan.LorbeRel.Security.Contracts.TrustPass.ITrustPassUrlProvider trustPassUrlProvider,
        global::LorbeRel.Core.Interfaces.Settings.IRemoteConfigSettingsManager settingsManager)
    {
        _trustPassUrlProvider = trustPassUrlProvider;
        _settingsManager = settingsManager;
    }

    public async Task<Uri> GetMfaUrl(MFADeepLinkType type)
    {
        var mfaUrl = await _settingsManager.MFAUrl().ConfigureAwait(false);
        // string.Format puts "mfa_finished" wherever the config value has {0}; a value without
        // placeholders passes through unchanged, and malformed braces throw FormatException.
        mfaUrl = string.Format(mfaUrl, "mfa_finished");
        return await this._trustPassUrlProvider.GetUrlWithTrustPass(mfaUrl).ConfigureAwait(false);
    }
}
