/*
 * Picks an installer for each package from its detected type and forwards the whole Install call
 * to it unchanged. MSI files go to the MSI installer, burn bundles to the burn installer, and
 * everything else, including unrecognised types, to the Inno installer. The public constructor
 * wires the three real installers to one shared verificator and SetupPackageInspector, and the
 * internal one accepts substitutes.
 */
using System;
using UpdaterWindowsService.Data;
using UpdaterWindowsService.Interfaces.Internals;

namespace UpdaterWindowsService.Internals;

internal class InstallerDispatcher : IInstaller
{
    private readonly IInstaller _innoInstaller;
    private readonly IInstaller _msiInstaller;
    private readonly IInstaller _burnInstaller;
    private readonly Func<string, SetupPackageType> _packageTypeResolver;

    public InstallerDispatcher(ICertificateVerificator certVerificator)
        : this(new InnoInstaller(certVerificator), new MsiInstaller(certVerificator), new BurnInstaller(certVerificator), SetupPackageInspector.GetPackageType)
    {
    }

    internal InstallerDispatcher(
        IInstaller innoInstaller,
        IInstaller msiInstaller,
        IInstaller burnInstaller,
        Func<string, SetupPackageType> packageTypeResolver)
    {
        _innoInstaller = innoInstaller;
        _msiInstaller = msiInstaller;
        _burnInstaller = burnInstaller;
        _packageTypeResolver = packageTypeResolver;
    }

    public int Install(string updatesExe, string productName, string expectedSha256, bool isBgUpdate = true, bool closeBgu = false)
    {
        return GetInstaller(updatesExe).Install(updatesExe, productName, expectedSha256, isBgUpdate, closeBgu);
    }

    private IInstaller GetInstaller(string setupFile)
    {
        // The type is resolved from the original path on every call, before InstallerBase makes
        // its temp copy.
        return _packageTypeResolver(setupFile) switch
        {
            SetupPackageType.Msi => _msiInstaller,
            SetupPackageType.BurnBundle => _burnInstaller,
            _ => _innoInstaller
        };
    }
}
