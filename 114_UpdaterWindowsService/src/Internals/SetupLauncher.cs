/*
 * Runs the installer for a product up to three times, waiting 30 seconds after each failed
 * attempt. It reports true as soon as an attempt returns InstallerError.NoError.
 */
using System;
using System.Threading.Tasks;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using UpdaterWindowsService.Data;
using UpdaterWindowsService.Interfaces.Internals;

namespace UpdaterWindowsService.Internals;

internal class SetupLauncher : ISetupLauncher
{
    public static readonly TimeSpan ProductInstallRetryDelay = TimeSpan.FromSeconds(30);

    private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

    private const int ProductInstallRetryCount = 3;
    private readonly IInstaller _installer;

    public SetupLauncher(IInstaller installer)
    {
        _installer = installer;
    }

    public async Task<bool> LaunchSetup(ProductToInstall product)
    {
        // The empty hash makes InstallerBase skip its hash comparison, so only the signature check
        // applies. The false argument marks the install as not a background update.
        const string expectedSha256 = "";

        for (int i = 0; i < ProductInstallRetryCount; i++)
        {
            var returnCode = _installer.Install(product.SetupPath, product.Name, expectedSha256, false);
            if (InstallerError.NoError == returnCode)
                return true;

            _logger.Debug("Failed to install product {name}, error: {returnCode}, attempt no. {i}", product.Name, returnCode, i + 1);
            // The delay also follows the last failed attempt, so a product that fails every time
            // spends three 30-second waits, about 90 seconds plus install time, before returning
            // false.
            await Task.Delay(ProductInstallRetryDelay);
        }

        return false;
    }
}
