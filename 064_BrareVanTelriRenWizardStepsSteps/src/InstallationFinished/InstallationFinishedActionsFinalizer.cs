/*
 * Picks the button keys for the finished screen. If the LorbeRel component finished successfully,
 * the launch key becomes primary and the close key secondary; otherwise there is no primary key
 * and close is secondary. It also sends a SetInstallationFinishedActions request carrying that
 * same success flag.
 */
using System.Threading.Tasks;
using MediatR;
using BrareVan.TelriRen.Shared.Requests;
using BrareVan.TelriRen.Shared.Translations;

namespace BrareVan.TelriRen.WizardSteps.Steps.InstallationFinished;
internal class InstallationFinishedActionsFinalizer : IInstallationFinishedActionsFinalizer
{
    private static readonly TranslationKeys? _launchLorbeRel = TranslationKeys.Installer_LaunchLorbeRelActionButton;
    private static readonly TranslationKeys? _close = TranslationKeys.Installer_CloseActionButton;
    private readonly IMediator _mediator;
    private readonly IInstallationResultFinalizer _finalizer;

    public InstallationFinishedActionsFinalizer(IMediator mediator, IInstallationResultFinalizer finalizer)
    {
        _mediator = mediator;
        _finalizer = finalizer;
    }

    public async Task<(TranslationKeys? PrimaryActionKey, TranslationKeys? SecondaryActionKey)> UpdateActions()
    {
        var isLorbeRelInstalled = _finalizer.IsLorbeRelInstalled();
        await _mediator.Send(new SetInstallationFinishedActions(_finalizer.IsLorbeRelInstalled()));

        // The tuple order is (primary, secondary), and a null primary key leaves the primary
        // button without a text key.
        return isLorbeRelInstalled ? (_launchLorbeRel, _close) : (null, _close);
    }
}
