using System.Management;


using System.CodeDom.Compiler;

namespace BrareVan.LorbeRel.NetworkConfiguration.Dns;

/// <summary>
/// Thin accessor over one WMI object; every typed getter returns the type's default instead of
/// throwing when a property is missing or of another type.
/// </summary>
public struct WmiObjWrapper
{
    private readonly ManagementBaseObject _mo;

    public WmiObjWrapper(ManagementBaseObject mo)
    {
        _mo = mo;
    }

    public ManagementBaseObject ManagementObj => _mo;

    /// <summary>
    /// Any lookup or cast failure yields default(T): null for strings, false for bool, 0 for
    /// numbers, so 0 cannot tell a missing property from a real zero.
    /// </summary>
    public readonly T? Key<T>(string key)
    {
        try
        {
            var value = _mo[key];
            // The cast is an unboxing cast, so the CIM type must match T exactly; a UInt16
            // property read as uint fails and returns default.
            return value is not null ? (T)value : default;
        }
        catch
        {
            return default;
        }
    }

    public string StringKey(string key)
    {
        try
        {
            // Key never throws, so this returns null rather than "" when the property is absent or
            // not a string.
            return Key<string>(key);
        }
        catch (Exception)
        {
            return "";
        }
    }

    public bool BoolKey(string key)
    {
        return Key<bool>(key);
    }

    public readonly uint Uint32Key(string key)
    {
        return Key<uint>(key);
    }

    public int Int32Key(string key)
    {
        return Key<int>(key);
    }

    /// <summary>
    /// Lists each property as "Name: CimType", which shows the exact type to pass to Key.
    /// </summary>
    public string[] AllKeys
    {
        get
        {
            // Microsoft BS cannot keep track of their own API.
#pragma warning disable CA1416
            List<string> outcome = [];
            foreach (var @field in _mo.Properties)
            {
                outcome.Add($"{@field.Name}: {@field.Type}");
            }
            return outcome.ToArray();
#pragma warning restore CA1416
        }
    }

    /// <summary>
    /// Only String, Boolean, UInt32 and SInt32 properties are written; properties of any other CIM
    /// type are skipped without a line.
    /// </summary>
    public void DumpObject(Action<string> OnNewLine)
    {
        OnNewLine("Object: " + GetType().Name);
        OnNewLine("-----");

#pragma warning disable CA1416 // Validate platform compatibility
        foreach (var prop in _mo.Properties)
        {
            switch (prop.Type)
            {
                case CimType.String:
                    OnNewLine(prop.Name + ": " + StringKey(prop.Name));
                    break;

                case CimType.Boolean:
                    OnNewLine($"{prop.Name}: {BoolKey(prop.Name)}");
                    break;

                case CimType.UInt32:
                    OnNewLine($"{prop.Name}: {Uint32Key(prop.Name)}");
                    break;

                case CimType.SInt32:
                    OnNewLine($"{prop.Name}: {Int32Key(prop.Name)}");
                    break;
            }
        }
        OnNewLine("====");
#pragma warning restore CA1416 // Validate platform compatibility
    }
}

/// <summary>
/// Support for fallback options. Specifically, if ResultDNS is not allowing Daemon to set the DNS, there
/// is a fallback option - use WIN32 API.
/// </summary>
/// <remarks>
/// This is a manually written, modified version of:
/// https://learn.microsoft.com/en-us/answers/questions/1356896/window-c-sharp-project-new-network-route-add-fail-to-set-the-dns-server-ip
/// </remarks>
public static class WmiUtil
{
    /// <summary>
    /// instanceType is concatenated straight into the WQL query, so it must be a plain class name.
    /// </summary>
    internal static WmiObjWrapper[] GetObjects(string instanceType)
    {
        // Microsoft BS cannot keep track of their own API.
#pragma warning disable CA1416

        using ManagementObjectSearcher mosNetObj = new ManagementObjectSearcher("SELECT * FROM " + instanceType);
        using ManagementObjectCollection mocNetObjs = mosNetObj.Get();

        List<WmiObjWrapper> wOut = [];
        // The wrappers keep the ManagementObjects after the collection is disposed, and callers
        // read their properties later.
        foreach (ManagementObject netObj in mocNetObjs)
        {
            wOut.Add(new WmiObjWrapper(netObj));
        }
        return wOut.ToArray();

#pragma warning restore CA1416 // Validate platform compatibility
    }

    /// <summary>
    /// AsOrdered keeps the results in the same order as the WMI enumeration, even though the mapper
    /// runs in parallel.
    /// </summary>
    public static TMappedValue[] GetObjectsMapped<TMappedValue>(string instanceType,
        Func<WmiObjWrapper, TMappedValue> mapper)
    {
        // This is a parallel version of WMI adapter queries. Parallel version is being used because WMI queries
        // are slow sometimes. The GetObjects call can take around 160ms - which is quite slow. Using
        // parallel version shortens this time slightly.
        return GetObjects(instanceType)
            .AsParallel()
            .AsOrdered()
            .Select((v) =>
            {
                return mapper(v);
            }).ToArray();
    }

    /// <summary>
    /// Returns an array of touples, where Item1 is value indexed, and the WmiObject.
    /// </summary>
    /// <param name="instanceType">The instance name under the WmiObject</param>
    /// <param name="propertyName">Win32 index</param>
    public static (uint, WmiObjWrapper)[] GetObjectIndexed(string instanceType, string propertyName)
    {
        // This is obviously not the best way to find adapters, but it is the simplest. Windows WMI is a pit hole,
        // I wasted 3 days calling Gods for help. I had a chance to find a better part in the doc:
        // https://learn.microsoft.com/en-us/powershell/module/netadapter/get-netadapter?view=windowsserver2022-ps#example-8-set-allowed-vlan-identifiers-for-a-network-adapter
        //
        // It uses Set-NetAdaptertAdvanceProperty "MyAdapter" -DisplayName "Allowed VLAN ID List" -DisplayValue "10-15".
        // The DisplayName is found in Properties member "UserFriendlyName".
        return GetObjectsMapped<(uint, WmiObjWrapper)>(instanceType, (netObj) =>
        {
            // A missing or wrongly typed index property maps to 0, so such objects sort first.
            return (netObj.Uint32Key(propertyName), netObj);
        }).OrderBy(v => v.Item1).ToArray();
    }
}
