/*
 * Carries the arguments for DriverInstaller.Install, which passes each field to CreateService. The
 * uint fields are cast to Win32 service enum types, so they must hold raw Win32 values.
 */
namespace BrareVan.Utils.Drivers;

/// <summary>
/// A mutable struct: copies are independent, so setting a property on a copy leaves the original
/// unchanged.
/// </summary>
public struct DriverServiceConfig
{
    public DriverServiceConfig(string name, string displayName, uint access, uint type, uint startType, uint errorControlType, string sysPath, string loadOrderGroup, string[] dependencies)
    {
        Name = name;
        DisplayName = displayName;
        Access = access;
        Type = type;
        StartType = startType;
        ErrorControlType = errorControlType;
        SysPath = sysPath;
        LoadOrderGroup = loadOrderGroup;
        Dependencies = dependencies;
    }

    public string Name { readonly get; set; }
    public string DisplayName { readonly get; set; }
    public uint Access { readonly get; set; }
    public uint Type { readonly get; set; }
    public uint StartType { readonly get; set; }
    public uint ErrorControlType { readonly get; set; }
    public string SysPath { readonly get; set; }
    public string LoadOrderGroup { readonly get; set; }
    public string[] Dependencies { readonly get; set; }
}
