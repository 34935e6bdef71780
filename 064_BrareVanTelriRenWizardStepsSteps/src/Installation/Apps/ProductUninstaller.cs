/*
 * Uninstalls the VPN product by reading its uninstall command from the local-machine registry and
 * running that program silently. Any failure, including a non-zero exit code, is logged,
 * crash-reported, published as an error whose handler shuts the application down, and then
 * rethrown to the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.TelriRen.Shared.Process;
using BrareVan.TelriRen.Shared.CrashReporting;
using BrareVan.TelriRen.Shared.WindowsRegistry;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.InstallationHandling;
using BrareVan.TelriRen.Shared.Messages;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Apps;

internal class ProductUninstaller : IProductUninstaller
{
    private readonly IRegistryManager _registryManager;
    private readonly IProcessLauncher _processLauncher;
    private readonly ILogger<ProductUninstaller> _logger;
    private readonly ICrashReporter _crashReporter;
    private readonly IMediator _mediator;
    private const string LorbeRelUninstallRegistryPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\{19465C24-3D5D-4327-B99F-3CC0A1D38151}_is1";

    public ProductUninstaller(
        IRegistryManager registryManager,
        IProcessLauncher processLauncher,
        ILogger<ProductUninstaller> logger,
        ICrashReporter crashReporter,
        IMediator mediator)
    {
        _registryManager = registryManager;
        _processLauncher = processLauncher;
        _logger = logger;
        _crashReporter = crashReporter;
        _mediator = mediator;
    }

    public async Task<int> UninstallLorbeRel()
    {
        try
        {
            var lorbeRelPath = _registryManager.GetLocalMachineRegistryValue(
                LorbeRelUninstallRegistryPath,
                "UninstallString");
            var quotesSeparatedLorbeRelPath = lorbeRelPath?.ToString()!.Split('"');
            var filePath = quotesSeparatedLorbeRelPath![1];
            var exitCode = await _processLauncher.LaunchWithValidation(
                filePath,
                "/VERYSILENT /SILENT /NORESTART /LOG /SUPPRESSMSGBOXES");

            // A non-zero exit is turned into an exception so it takes the same error path.
            if (exitCode != 0)
            {
                throw new Exception($"Failed to uninstall LorbeRel exit code: {exitCode}");
            }

            return exitCode;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to uninstall LorbeRel");
            _crashReporter.SendException(e, true);

            await _mediator.Publish(new ErrorOccured(ErrorHandling),CancellationToken.None);
            throw;
        }
    }

    /// <summary>
    /// Error callback: ignores the window and shuts down the WPF application.
    /// </summary>
    private void ErrorHandling(System.Windows.Window window)
    {
        System.Windows.Application.Current.Shutdown();
    }
}
