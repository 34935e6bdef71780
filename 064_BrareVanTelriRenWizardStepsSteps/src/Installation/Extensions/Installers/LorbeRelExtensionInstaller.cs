/*
 * Installs the LorbeRel browser extension into Chrome, Edge and Firefox, one after another in that
 * order. Each browser first goes through a check against the availability state. A skipped browser
 * gets a zero-duration result: NothingToDo, or Ok when the Firefox extension is already present.
 * An installed browser gets its installer's exit code and the stopwatch time. Each completed call
 * therefore adds one result per browser to the shared installation result, and progress ends at
 * 100 whatever was installed.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.TelriRen.Shared.Extensions;
using BrareVan.TelriRen.Shared.Http;
using BrareVan.TelriRen.Shared.Models;
using BrareVan.TelriRen.Shared.States;
using BrareVan.TelriRen.Shared.Translations;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.InstallationHandling;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Extensions.Installers
{
    internal class LorbeRelExtensionInstaller : ILorbeRelExtensionInstaller
    {
        /// <summary>
        /// Identifies the extension to the Chromium installer for both Chrome and Edge.
        /// </summary>
        private const string LorbeRelExtensionId = "<vpn-extension-id>";

        /// <summary>
        /// Matched against installed Firefox extensions to detect an existing install.
        /// </summary>
        private const string LorbeRelExtensionKey = "lorberelproxy@lorberel.com";
        private const string MozillaAddonsSubdomain = "addons";
        private const string MozillaDomain = "mozilla.org";
        /// <summary>
        /// Names one specific versioned file, unlike a latest-style path.
        /// </summary>
        private const string LorbeRelExtensionFireFoxPath = "firefox/downloads/file/4317842/lorberel_proxy_extension-4.3.3.xpi";
        private const int ZeroDuration = 0;
        private readonly IFirefoxExtensionInstaller _firefoxExtensionInstaller;
        private readonly IChromiumExtensionInstaller _chromiumExtensionInstaller;
        private readonly IMediator _mediator;
        private readonly ILogger<LorbeRelExtensionInstaller> _logger;
        private readonly IInstallationResult _installationResult;
        private readonly IExtensionBrowserAvailabilityState _extensionBrowserAvailabilityState;
        /// <summary>
        /// One stopwatch serves all three installs. Restart zeroes it each time, which works
        /// because the installs are awaited one at a time.
        /// </summary>
        private readonly Stopwatch _stopwatch = new();

        public LorbeRelExtensionInstaller(IFirefoxExtensionInstaller firefoxExtensionInstaller,
            IChromiumExtensionInstaller chromiumExtensionInstaller,
            IMediator mediator,
            ILogger<LorbeRelExtensionInstaller> logger,
            IInstallationResult installationResult, 
            IExtensionBrowserAvailabilityState extensionBrowserAvailabilityState)
        {
            _firefoxExtensionInstaller = firefoxExtensionInstaller;
            _chromiumExtensionInstaller = chromiumExtensionInstaller;
            _mediator = mediator;
            _logger = logger;
            _installationResult = installationResult;
            _extensionBrowserAvailabilityState = extensionBrowserAvailabilityState;
        }

        public async Task InstallAsync(IProgress<int> progress)
        {
            // Published first, before any browser is checked or installed.
            await _mediator.Publish(new ProductInstallationStateChanged(TranslationKeys.LorbeRelSetup_ExtensionInstallationState, Product.LorbeRel));
            if (await ShouldInstallChromeExtension())
            {
                await InstallChromeExtension();
            }

            if (await ShouldInstallEdgeExtension())
            {
                await InstallEdgeExtension();
            }

            if (await ShouldInstallFirefoxExtension())
            {
                await InstallFirefoxExtension(progress);
            }

            // The Chromium installs take no progress reporter, so this final report marks
            // completion when Firefox is skipped.
            progress.Report(100);
        }

        private async Task InstallChromeExtension()
        {
            _logger.LogInformation("Installing LorbeRel extension for chrome");
            _stopwatch.Restart();
            var exitCode = await _chromiumExtensionInstaller.InstallForChrome(LorbeRelExtensionId);
            _stopwatch.Stop();

            // Recorded after Stop, so the duration covers only the Chrome install call.
            _installationResult.Add(InstallationComponent.ExtensionGoogleChrome, new InstallationResultState(exitCode, _stopwatch.NonZeroMilliseconds()));
        }

        private async Task InstallEdgeExtension()
        {
            _logger.LogInformation("Installing LorbeRel extension for edge");
            _stopwatch.Restart();
            var exitCode = await _chromiumExtensionInstaller.InstallForEdge(LorbeRelExtensionId);
            _stopwatch.Stop();

            // Edge uses the same Chromium installer and extension id as Chrome, only through a
            // different method.
            _installationResult.Add(InstallationComponent.ExtensionMicrosoftEdge, new InstallationResultState(exitCode, _stopwatch.NonZeroMilliseconds()));
        }

        private async Task InstallFirefoxExtension(IProgress<int> progress)
        {
            _logger.LogInformation("Installing LorbeRel extension for firefox");
            _stopwatch.Restart();
            // Built on each call from the fixed domain, subdomain and path.
            var firefoxExtensionUrl =
                new ResourceUri(MozillaDomain) { Subdomain = MozillaAddonsSubdomain, Path = LorbeRelExtensionFireFoxPath };
            // Null is passed as the third argument, where the RalreRa installer passes a legacy
            // URL.
            var exitCode = await _firefoxExtensionInstaller.Install(firefoxExtensionUrl, progress, null);
            _stopwatch.Stop();

            _installationResult.Add(InstallationComponent.ExtensionMozillaFirefox, new InstallationResultState(exitCode, _stopwatch.NonZeroMilliseconds()));
        }

        private async Task<bool> ShouldInstallFirefoxExtension()
        {
            // There are two gates. If the user cannot install, the result is NothingToDo; if the
            // extension key is already found, the result counts as Ok with zero duration. Both
            // gates return false, so no download happens.
            var shouldRuntimeUserInstall = await _extensionBrowserAvailabilityState.CanUserInstallLorbeRelFirefoxExtension();
            if (!shouldRuntimeUserInstall)
            {
                _installationResult.Add(InstallationComponent.ExtensionMozillaFirefox,
                    new InstallationResultState(ExitCode.NothingToDo, ZeroDuration));
                return false;
            }

            if (_extensionBrowserAvailabilityState.IsFirefoxExtensionInstalled(LorbeRelExtensionKey))
            {
                _installationResult.Add(InstallationComponent.ExtensionMozillaFirefox,
                    new InstallationResultState(ExitCode.Ok, ZeroDuration));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Edge and Chrome each have a single support check, and a failed check is recorded as
        /// NothingToDo.
        /// </summary>
        private async Task<bool> ShouldInstallEdgeExtension()
        {
            var shouldInstall = await _extensionBrowserAvailabilityState.IsEdgeSupportedForLorbeRel();
            if (!shouldInstall)
            {
                _installationResult.Add(InstallationComponent.ExtensionMicrosoftEdge,
                    new InstallationResultState(ExitCode.NothingToDo, ZeroDuration));
                return false;
            }

            return true;
        }

        private async Task<bool> ShouldInstallChromeExtension()
        {
            var shouldInstall = await _extensionBrowserAvailabilityState.IsChromeSupportedForLorbeRel();
            if (!shouldInstall)
            {
                _installationResult.Add(InstallationComponent.ExtensionGoogleChrome,
                    new InstallationResultState(ExitCode.NothingToDo, ZeroDuration));
                return false;
            }

            return true;
        }
    }
}
