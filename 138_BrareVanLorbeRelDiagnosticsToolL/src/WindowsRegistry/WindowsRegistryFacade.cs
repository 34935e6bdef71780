/*
 * Switches the Dnscache service by writing its Start value, 2 when enabling and 4 when disabling.
 * The writes go through the IRegistryManager from the aliased library rather than this namespace's
 * own interface, so any failure handling is that library's.
 */
using Registry = BrareVan.Liberation.OS.WindowsRegistry;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

public class WindowsRegistryFacade : IRegistryFacade
{
    private const string DnsCacheServiceRegistryPath = @"SYSTEM\CurrentControlSet\Services\Dnscache";
    private const string DnsCacheServiceEnabledRegistryKey = "Start";

    private readonly Registry.IRegistryManager _windowsRegistryManager;

    public WindowsRegistryFacade(Registry.IRegistryManager windowsRegistryManager)
    {
        _windowsRegistryManager = windowsRegistryManager;
    }

    public void EnableDnsCacheService()
        => _windowsRegistryManager.SetLocalMachineRegistryValue(DnsCacheServiceRegistryPath,
            DnsCacheServiceEnabledRegistryKey,
            2);

    public void DisableDnsCacheService()
        => _windowsRegistryManager.SetLocalMachineRegistryValue(DnsCacheServiceRegistryPath,
            DnsCacheServiceEnabledRegistryKey,
            4);
}
