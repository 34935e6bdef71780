/*
 * Reads and writes Windows registry values under the current-user and local-machine hives through
 * two base keys opened once in the constructor. The registry view is chosen from the cached device
 * architecture, so every path given to the public methods resolves in that view. Each call opens
 * the requested subkey, acts on it and disposes it, while the two root keys stay open until
 * Dispose closes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using BrareVan.TelriRen.Shared.DeviceInformation;

namespace BrareVan.TelriRen.Shared.WindowsRegistry;

public class RegistryManager : IRegistryManager, IDisposable
{
    private RegistryKey _currentUserRegistry;
    private RegistryKey _localMachineRegistry;
    private readonly IDeviceInformationCacheProvider _deviceInformationCacheProvider;

    public RegistryManager(IDeviceInformationCacheProvider deviceInformationCacheProvider)
    {
        _deviceInformationCacheProvider = deviceInformationCacheProvider;
        SetRegistryPathFromArchitecture();
    }

    public object GetCurrentUserRegistryValue(string registryPath, string registryKey, object defaultValue = null)
        => GetRegistryValue(_currentUserRegistry, registryPath, registryKey, defaultValue);

    public object GetLocalMachineRegistryValue(string registryPath, string registryKey, object defaultValue = null)
        => GetRegistryValue(_localMachineRegistry, registryPath, registryKey, defaultValue);

    /// <summary>
    /// Tries the current user first and falls back to local machine when that value is null or is
    /// the very defaultValue object returned for a missing key; != compares references, so a stored
    /// value merely equal to the default still counts as found.
    /// </summary>
    public object GetAnyRootRegistryValue(string registryPath, string registryKey, object defaultValue = null)
        => GetCurrentUserRegistryValue(registryPath, registryKey, defaultValue) is {} registryValue 
           && registryValue != defaultValue 
            ? registryValue 
            : GetLocalMachineRegistryValue(registryPath, registryKey, defaultValue);

    public void SetCurrentUserRegistryValue(
        string registryPath,
        string registryKey,
        object registryValue)
        => SetRegistryValue(_currentUserRegistry, registryPath, registryKey, registryValue);

    public void SetLocalMachineRegistryValue(
        string registryPath,
        string registryKey,
        object registryValue)
        => SetRegistryValue(_localMachineRegistry, registryPath, registryKey, registryValue);

    public List<string> GetLocalMachineSubKeyNames(string registryPath) 
        => GetSubKeyNames(_localMachineRegistry, registryPath);

    public List<string> GetCurrentUserSubKeyNames(string registryPath) 
        => GetSubKeyNames(_currentUserRegistry, registryPath);

    private object GetRegistryValue(RegistryKey registryRoot, string registryPath, string registryKey, object defaultValue)
    {
        // A missing path gives a null subkey and a missing value gives null, and both end in
        // defaultValue.
        using var registry = registryRoot.OpenSubKey(registryPath);
        return registry?.GetValue(registryKey) ?? defaultValue;
    }

    private void SetRegistryValue(
        RegistryKey registryRoot,
        string registryPath,
        string registryKey,
        object registryValue,
        RegistryValueKind registryValueKind = RegistryValueKind.Unknown)
    {
        // CreateSubKey opens the path for writing and creates any missing keys; with kind Unknown,
        // SetValue infers the registry type from the value's .NET type.
        using var registry = registryRoot.CreateSubKey(registryPath, true);
        registry.SetValue(registryKey, registryValue, registryValueKind);
    }

    private List<string> GetSubKeyNames(RegistryKey registryRoot, string registryPath)
    {
        using var registry = registryRoot.OpenSubKey(registryPath);
        // Returns null rather than an empty list when the path does not exist.
        return registry?.GetSubKeyNames().ToList();
    }

    private void SetRegistryPathFromArchitecture()
    {
        // X86 selects the 32-bit view, and any other architecture selects the 64-bit view.
        var registryView = _deviceInformationCacheProvider.Architecture == Architecture.X86
            ? RegistryView.Registry32
            : RegistryView.Registry64;
        _currentUserRegistry = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, registryView);
        _localMachineRegistry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView);
    }

    public void Dispose()
    {
        _localMachineRegistry.Dispose();
        _currentUserRegistry.Dispose();
    }
}
