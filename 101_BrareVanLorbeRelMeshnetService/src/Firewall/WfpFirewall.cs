/*
 * Reads Windows Filtering Platform filters and searches them by process path or by name. GetRules
 * opens an engine session, enumerates every filter in one call, converts each filter to a
 * FirewallRule, then frees the native list and closes its handles. Both finds filter that managed
 * copy. A process path is first turned from drive-letter form into device form before matching. An
 * instance from CreateScope keeps its first successful rule list until disposed, while the default
 * instance re-reads WFP on every lookup.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;
using BrareVan.LorbeRel.Common.Results;

namespace BrareVan.LorbeRel.Meshnet.Service.Firewall;

internal class WfpFirewall : IFirewall
{
    /// <summary>
    /// Character length of the QueryDosDevice output buffer. A longer device target makes that call
    /// fail, and the lookup then returns a failure.
    /// </summary>
    private const int MAX_PATH = 260;

    private readonly bool _isScoped;
    /// <summary>
    /// Cached rules, set only on scoped instances and cleared by Dispose.
    /// </summary>
    private FirewallRule[]? _rules;

    public WfpFirewall() : this(false)
    {
    }

    private WfpFirewall(bool isScoped)
    {
        _isScoped = isScoped;
    }

    public string Name => "WFP firewall";

    public unsafe Result<FirewallRule[]> FindByProcessPath(string processPath)
    {
        try
        {
            var resolvedProcessPath = GetDevicePath(processPath);
            if (!resolvedProcessPath.Success)
            {
                return Result.Fail<FirewallRule[]>(resolvedProcessPath.Error);
            }

            var rules = GetRules();
            if (!rules.Success)
            {
                return Result.Fail<FirewallRule[]>(rules.Error);
            }

            var devicePath = resolvedProcessPath.Value;
            // A rule matches when any of its blob conditions equals the device path, ignoring
            // case. For example, "c:\app\a.exe" becomes "\Device\HarddiskVolume3\app\a.exe" and
            // matches a condition holding the same text in any case.
            var processRules = rules.Value
                    .Where(x => x.Conditions.Any(y =>
                        y.Value.Type == FilterRuleConditionValueType.Blob &&
                        y.Value.Text.Equals(devicePath, StringComparison.InvariantCultureIgnoreCase))
                    )
                    .ToArray();

            return Result.Ok(processRules);
        }
        catch (Exception ex)
        {
            return Result.Fail<FirewallRule[]>("Failed to find rule by name.\n" + ex);
        }
    }

    public Result<FirewallRule[]> FindByRuleName(string ruleName)
    {
        try
        {
            var (rules, success, error, _, _) = GetRules();
            return !success
                ? Result.Fail<FirewallRule[]>(error)
                : Result.Ok(rules.Where(x => x.Name == ruleName).ToArray());
        }
        catch (Exception ex)
        {
            return Result.Fail<FirewallRule[]>("Failed to find rule by name.\n" + ex);
        }
    }

    public IFirewall CreateScope()
    {
        // The new scope starts with an empty cache and shares nothing with this instance, so its
        // first lookup always reads WFP.
        return new WfpFirewall(true);
    }

    private unsafe Result<FirewallRule[]> GetRules()
    {
        // A failed read leaves _rules null, so the next call on a scope retries.
        if(_isScoped && _rules != null)
        {
            return Result.Ok(_rules);
        }

        FWPM_ENGINE_HANDLE engineHandle = new();
        var enumHandle = new FWPM_FILTER_ENUM_HANDLE();
        // These flags make the outer finally close only what was actually opened. The enum handle
        // is destroyed before the engine session it belongs to.
        var openedEngine = false;
        var openedEnum = false;

        try
        {
            // A null server name opens the local engine, and a status of 0 means success.
            uint status = PInvoke.FwpmEngineOpen0(default(PCWSTR), PInvoke.RPC_C_AUTHN_WINNT, null, null, &engineHandle);
            openedEngine = status == 0;
            if (!openedEngine)
            {
                return NamedTypeWithError("Failed to open WFP engine", status);
            }

            // A null template enumerates every filter.
            status = PInvoke.FwpmFilterCreateEnumHandle0(engineHandle, null, &enumHandle);
            openedEnum = status == 0;
            if (!openedEnum)
            {
                return NamedTypeWithError("Failed to create filter enumeration handle", status);
            }

            FWPM_FILTER0** filterList = null;
            uint filterCount = 0;
            // uint.MaxValue requests all filters at once into a WFP-allocated array of filterCount
            // pointers.
            status = PInvoke.FwpmFilterEnum0(engineHandle, enumHandle, uint.MaxValue, &filterList, &filterCount);
            if (status != 0)
            {
                // The list is freed on failure too; FreeWfpMemory skips a null pointer.
                FreeWfpMemory(filterList);
                return NamedTypeWithError("Failed to enumerate filters", status);
            }

            try
            {
                var rules = new FirewallRule[filterCount];
                for (var i = 0u; i < filterCount; i++)
                {
                    // Each conversion must finish before the finally below frees the native list.
                    rules[i] = (*filterList[i]).ToFirewallRule();
                }
                _rules = _isScoped ? rules : null;
                return Result.Ok(rules);
            }
            finally
            {
                FreeWfpMemory(filterList);
            }
        }
        catch (Exception ex)
        {
            return Result.Fail<FirewallRule[]>($"An error occurred: {ex}");
        }
        finally
        {
            if (openedEnum)
            {
                PInvoke.FwpmFilterDestroyEnumHandle0(engineHandle, enumHandle);
            }

            if (openedEngine)
            {
                PInvoke.FwpmEngineClose0(engineHandle);
            }
        }
    }

    private static Result<string> GetDevicePath(string dosPath)
    {
        try
        {
            var drive = Path.GetPathRoot(dosPath);
            if (drive == null)
            {
                return Result.Fail<string>("Can't get root path from " + dosPath);
            }

            var dosDevice = drive.Replace("\\", string.Empty);
            Span<char> sb = stackalloc char[MAX_PATH];

            return PInvoke.QueryDosDevice(dosDevice, sb) != 0
                ? Result.Ok(new string(sb.TrimEnd('\0')) + dosPath[dosDevice.Length..])
                : Result.Fail<string>("Failed to convert process DOS path '" + dosPath + "' to OS path", Marshal.GetLastWin32Error());
        }
        catch (Exception ex)
        {
            return Result.Fail<string>($"Failed to convert process DOS path '{dosPath}' to OS path. {ex}");
        }
    }

    /// <summary>
    /// WFP memory must be released with FwpmFreeMemory0, which takes the address of the pointer.
    /// </summary>
    private static unsafe void FreeWfpMemory(void* mem)
    {
        if ((IntPtr)mem != IntPtr.Zero)
        {
            PInvoke.FwpmFreeMemory0(&mem);
        }
    }

    /// <summary>
    /// Only drops the cache, since GetRules closes every native handle before it returns.
    /// </summary>
    public void Dispose()
    {
        _rules = null;
    }
    /// <summary>
    /// Formats a status code, for example 5 as "Status: 0x00000005", with the system message placed
    /// before it.
    /// </summary>
    internal static Result<FirewallRule[]> NamedTypeWithError(string message, uint status)
    {
        return Result.Fail<FirewallRule[]>($"{message}. Error message: '{Marshal.GetPInvokeErrorMessage((int)status)}', Status: 0x{status:X8}");
    }
}
