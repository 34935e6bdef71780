/*
 * Installs the RalreRa browser extension for Chrome, then Edge, then Firefox. For each browser an
 * availability check decides whether to install. When the check says no, a result with zero
 * duration is recorded at once; otherwise the install is timed with the shared stopwatch and its
 * exit code stored. Each browser component thus receives one entry per completed InstallAsync
 * call. The progress reporter is used only by the Firefox step and by the closing report of 100.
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
    internal class RalreRaExtensionInstaller : IRalreRaExtensionInstaller
    {
        private const int ZeroDuration = 0;

        /// <summary>
        /// Shared by the Chrome and Edge installs through the Chromium installer.
        /// </summary>
        private const string RalreRaExtensionId = "<password-manager-extension-id>";
        private const string MozillaAddonsSubdomain = "addons";
        private const string MozillaDomain = "mozilla.org";
        /// <summary>
        /// Both Firefox paths use the latest alias. The second path, under a different listing
        /// name, is handed to the installer as the legacy URL.
        /// </summary>
        private const string RalreRaExtensionFireFoxPath = "firefox/downloads/latest/ralrera-password-management/latest.xpi";
        private const string RalreRaLegacyExtensionFireFoxPath = "firefox/downloads/latest/ralrera-password-manager/latest.xpi";
        /// <summary>
        /// Firefox extension key checked so that an install already present is skipped.
        /// </summary>
        private const string RalreRaExtensionKey = "ralreraStandalone@brarevan.com";
        private readonly IFirefoxExtensionInstaller _firefoxExtensionInstaller;
        private readonly IChromiumExtensionInstaller _chromiumExtensionInstaller;
        private readonly IMediator _mediator;
        private readonly ILogger<RalreRaExtensionInstaller> _logger;
        private readonly IInstallationResult _installationResult;
        private readonly IExtensionBrowserAvailabilityState _extensionBrowserAvailabilityState;
        /// <summary>
        /// Reused for all three installs. Restart zeroes it before each one, and the sequential
        /// awaits keep the measurements from overlapping.
        /// </summary>
        private readonly Stopwatch _stopwatch = new();

        public RalreRaExtensionInstaller(IFirefoxExtensionInstaller firefoxExtensionInstaller, 
            IChromiumExtensionInstaller chromiumExtensionInstaller,
            IMediator mediator, 
            ILogger<RalreRaExtensionInstaller> logger,
            IInstallationResult installationResult, 
            IExtensionBrowserAvailabilityState extensionBrowserAvailabilityState)
        {
            _firefoxExtensionInstaller = firefoxExtensionInstaller;
            _chromiumExtensionInstaller = chromiumExtensionInstaller;
            _mediator = mediator;
            _installationResult = installationResult;
            _extensionBrowserAvailabilityState = extensionBrowserAvailabilityState;
            _logger = logger;
        }

        public async Task InstallAsync(IProgress<int> progress)
        {
            // Announces the RalreRa extension stage before any browser is checked.
            await _mediator.Publish(new ProductInstallationStateChanged(TranslationKeys.RalreRaSetup_ExtensionInstallationState, Product.RalreRa));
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

            // Reached whenever no step throws, so a run where every browser is skipped still ends
            // at 100.
            progress.Report(100);
        }

        private async Task InstallChromeExtension()
        {
            _logger.LogInformation("Installing RalreRa extension for chrome");
            _stopwatch.Restart();
            var exitCode = await _chromiumExtensionInstaller.InstallForChrome(RalreRaExtensionId);
            _stopwatch.Stop();

            // The duration is read after Stop, so it covers only the Chrome installer call.
            _installationResult.Add(InstallationComponent.RalreRaGoogleChrome, new InstallationResultState(exitCode, _stopwatch.NonZeroMilliseconds()));
        }

        private async Task InstallEdgeExtension()
        {
            _logger.LogInformation("Installing RalreRa extension for edge");
            _stopwatch.Restart();
            var exitCode = await _chromiumExtensionInstaller.InstallForEdge(RalreRaExtensionId);
            _stopwatch.Stop();

            // Recorded under the RalreRa Edge component, which is separate from LorbeRel's
            // components in the same result.
            _installationResult.Add(InstallationComponent.RalreRaMicrosoftEdge, new InstallationResultState(exitCode, _stopwatch.NonZeroMilliseconds()));
        }

        private async Task InstallFirefoxExtension(IProgress<int> progress)
        {
            _logger.LogInformation("Installing RalreRa extension for firefox");
            _stopwatch.Restart();
            var firefoxExtensionUrl =
                new ResourceUri(MozillaDomain) { Subdomain = MozillaAddonsSubdomain, Path = RalreRaExtensionFireFoxPath };
            var firefoxLegacyExtensionUrl =
                new ResourceUri(MozillaDomain) { Subdomain = MozillaAddonsSubdomain, Path = RalreRaLegacyExtensionFireFoxPath };
            // The current and legacy URLs go to a single Install call, together with the progress
            // reporter used by this whole method.
            var exitCode = await _firefoxExtensionInstaller.Install(firefoxExtensionUrl, progress, firefoxLegacyExtensionUrl);
            _stopwatch.Stop();

            _installationResult.Add(InstallationComponent.RalreRaMozillaFirefox, new InstallationResultState(exitCode, _stopwatch.NonZeroMilliseconds()));
        }

        /// <summary>
        /// Permission is checked before presence, so a user who may not install gets NothingToDo
        /// even when the extension is already there.
        /// </summary>
        private async Task<bool> ShouldInstallFirefoxExtension()
        {
            var shouldRuntimeUserInstall = await _extensionBrowserAvailabilityState.CanUserInstallRalreRaFirefoxExtension();
            if (!shouldRuntimeUserInstall)
            {
                _installationResult.Add(InstallationComponent.RalreRaMozillaFirefox,
                    new InstallationResultState(ExitCode.NothingToDo, ZeroDuration));
                return false;
            }

            if (_extensionBrowserAvailabilityState.IsFirefoxExtensionInstalled(RalreRaExtensionKey))
            {
                // An extension that is already found counts as success with zero duration.
                _installationResult.Add(InstallationComponent.RalreRaMozillaFirefox,
                    new InstallationResultState(ExitCode.Ok, ZeroDuration));
                return false;
            }

            return true;
        }

        private async Task<bool> ShouldInstallEdgeExtension()
        {
            // The Edge and Chrome checks differ only in the availability query they make and the
            // component they record.
            var shouldInstall = await _extensionBrowserAvailabilityState.IsEdgeSupportedForRalreRa();
            if (!shouldInstall)
            {
                _installationResult.Add(InstallationComponent.RalreRaMicrosoftEdge,
                    new InstallationResultState(ExitCode.NothingToDo, ZeroDuration));
                return false;
            }

            return true;
        }

        private async Task<bool> ShouldInstallChromeExtension()
        {
            var shouldInstall = await _extensionBrowserAvailabilityState.IsChromeSupportedForRalreRa();
            if (!shouldInstall)
            {
                _installationResult.Add(InstallationComponent.RalreRaGoogleChrome,
                    new InstallationResultState(ExitCode.NothingToDo, ZeroDuration));
                return false;
            }

            return true;
        }
    }
}
