using BrareVan.Liberation.OS.WindowsRegistry;
using LorbeRel.Core.Interfaces.WindowsRegistry;
using Microsoft.Win32;

namespace LorbeRel.Infrastructure.WindowsRegistry;

/// <summary> Registry reads and writes the service needs: users' environment variables and the updater's product entry. </summary>
public class WindowsRegistryFacade(IRegistryManager registryManager) : IRegistryFacade
{
    private const string UpdaterProductsPath = @"SOFTWARE\BrareVan\Updater\Products";

    public string GetEnvironmentVariableForUsers(string variableName, IEnumerable<string> sids) =>
        sids.Select(sid => registryManager.GetRegistryValue(Registry.Users, $@"{sid}\Environment", variableName, null) as string)
            .FirstOrDefault(value => !string.IsNullOrEmpty(value)) ?? string.Empty;

    public bool IsUpdaterProductRegistered() =>
        registryManager.SubTreeExists(Registry.LocalMachine, UpdaterProductsPath);

    public void AddUpdaterProduct(string productName, string url) =>
        registryManager.SetLocalMachineRegistryValue(UpdaterProductsPath, productName, url);
}
