/*
 * Decides whether to show the consent screen. It never shows the screen when the AcceptDataConsent
 * launch flag is set, because ConsentInitializer records consent in that case. Otherwise it shows
 * the screen only while stored consent is NotSet.
 */
using BrareVan.LorbeRel.Security.Contracts.DataConsent;
using BrareVan.LorbeRel.Security.UI.DataConsent.State;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using DataConsentType = BrareVan.LorbeRel.Security.Contracts.DataConsent.DataConsent;

namespace BrareVan.LorbeRel.Security.UI.DataConsent;

internal class ConsentVisibilityChecker : IConsentVisibilityChecker
{
    private readonly IStartupArgumentsAccessor _startupArgumentsAccessor;
    private readonly IConsentReader _consentReader;

    public ConsentVisibilityChecker(IStartupArgumentsAccessor startupArgumentsAccessor, IConsentReader consentReader)
    {
        _startupArgumentsAccessor = startupArgumentsAccessor;
        _consentReader = consentReader;
    }

    public bool ShouldShowConsent()
    {
        if (_startupArgumentsAccessor.InitialLaunchArguments.AcceptDataConsent)
        {
            return false;
        }

        // Any stored decision other than NotSet hides the screen.
        return _consentReader.Consent == DataConsentType.NotSet;
    }
}
