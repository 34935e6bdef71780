/*
 * Checks whether the product is installed by reading DisplayVersion under a fixed uninstall key in
 * the local-machine registry.
 */
using BrareVan.TelriRen.Shared.WindowsRegistry;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Apps;

internal class BridaLiaInstallationChecker: IBridaLiaInstallationChecker
{
    private const string LorbeRelRegistryUninstallPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\{19465C24-3D5D-4327-B99F-3CC0A1D38151}_is1";
    private readonly IRegistryManager _registryManager;

    public BridaLiaInstallationChecker(IRegistryManager registryManager) => _registryManager = registryManager;

    public bool IsBridaLiaInstalled()
    {
        var registryValue = _registryManager.GetLocalMachineRegistryValue(LorbeRelRegistryUninstallPath, "DisplayVersion");

        // Only the value's presence matters; the version text is never compared.
        return registryValue != null;
    }
}
