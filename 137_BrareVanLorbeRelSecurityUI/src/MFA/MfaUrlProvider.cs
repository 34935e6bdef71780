/*
 * Builds the MFA completion link: reads the MFA URL template from remote settings, fills in the
 * finished marker and has the trust-pass provider produce the final Uri.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Mfa;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Security.UI.MFA;

internal class MfaUrlProvider : IMfaUrlProvider
{
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly IRemoteConfigSettingsManager _settingsManager;

    public MfaUrlProvider(ITrustPassUrlProvider trustPassUrlProvider, IRemoteConfigSettingsManager settingsManager)
    {
        _trustPassUrlProvider = trustPassUrlProvider;
        _settingsManager = settingsManager;
    }

    public async Task<Uri?> GetMfaUrl(MFADeepLinkType type)
    {
        var url = await _settingsManager.MFAUrl().ConfigureAwait(false);
        // Fills the {0} placeholder of the template with "mfa_finished". A template without
        // placeholders passes through unchanged, and malformed braces make string.Format throw.
        url = string.Format(url, "mfa_finished");
        return await _trustPassUrlProvider.GetUrlWithTrustPass(url).ConfigureAwait(false);
    }
}
