/*
 * Shows the consent screen during startup when it is needed, and holds the startup step until the
 * screen reports completion. It asks the visibility checker whether consent is required, navigates
 * to the "Consent" route through the dispatcher, then waits on the shared screen state until that
 * state is released.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;

namespace BrareVan.LorbeRel.Security.UI.DataConsent;

internal class ConsentScreenHandler : IStartupViewHandler
{
    private readonly INavigator _navigator;
    private readonly IConsentVisibilityChecker _consentVisibilityChecker;
    private readonly IConsentScreenState _consentScreenState;
    private readonly IDispatcher _dispatcher;

    public ConsentScreenHandler(
        INavigator navigator,
        IConsentVisibilityChecker consentVisibilityChecker,
        IConsentScreenState consentScreenState,
        IDispatcher dispatcher)
    {
        _navigator = navigator;
        _consentVisibilityChecker = consentVisibilityChecker;
        _consentScreenState = consentScreenState;
        _dispatcher = dispatcher;
    }

    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        // Returns early when consent is not needed or the screen has already finished. Execute
        // returns true on every path.
        if (!_consentVisibilityChecker.ShouldShowConsent() || _consentScreenState.Shown)
        {
            return true;
        }

        // Navigation goes through the dispatcher first. The following wait then blocks this
        // handler until the screen state releases it.
        await _dispatcher.InvokeAsync(() => _navigator.Navigate((NavigationUri)"Consent", ref cancellationToken));
        await _consentScreenState.Wait(cancellationToken).ConfigureAwait(false);

        return true;
    }
}
