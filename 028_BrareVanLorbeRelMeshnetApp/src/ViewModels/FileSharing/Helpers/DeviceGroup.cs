/*
 * Maps meshnet devices to one of two cached headings: the local device goes under a "my devices"
 * group and other devices under a "meshnet devices" group. DeviceGroupHelper returns the same
 * DeviceGroup instance for a key until Reset clears the cache, so repeated lookups don't create
 * duplicate headings.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using BrareVan.UI.Localization.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Models;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.FileSharing.Helpers;

internal class DeviceGroup : ITreeGroup
{
    public DeviceGroup()
        : this(string.Empty, string.Empty)
    { }
    
    public DeviceGroup(string key, string name)
    {
        Key = key;
        Name = name;
    }
    
    public string Key { get; }
    public string Name { get; }
    
    /// <summary>
    /// These headings start expanded and report that they can't be collapsed.
    /// </summary>
    public bool IsExpanded { get; set; } = true;
    public bool IsExpandable => false;
}

internal class DeviceGroupHelper
{
    public DeviceGroup ToDeviceGroup(MeshnetDeviceModel value)
    {
        if (value.Device.IsLocal)
        {
            const string key = "#1";
            // The factory receives the cache key and uses it as the group key. The translated name
            // is read once, when the group is first created.
            return GetOrAdd(key, updatedAt => new DeviceGroup(
                key: updatedAt,
                name: TranslationKeys.FileSharingMyDevices.GetEnumValue()));
        }

        if (value.Device.IsLocal == false)
        {
            const string key = "#2";
            return GetOrAdd(key, updatedAt => new DeviceGroup(
                key: updatedAt,
                name: TranslationKeys.FileSharingMeshnetDevices.GetEnumValue()));
        }

        return new DeviceGroup();
    }

    public void Reset()
    {
        _cache.Clear();
    }

    private readonly Dictionary<string, DeviceGroup> _cache = new();

    private T GetOrAdd<T>(string key, Func<string, T> valueFactory) where T: DeviceGroup
    {
        if (!_cache.ContainsKey(key))
        {
            _cache.Add(key, valueFactory(key));
        }

        return (T)_cache[key];
    }
}
