/*
 * Reads filters from the Windows Filtering Platform and searches them by display name or by an
 * application path stored in a condition. Each query opens a WFP engine session, enumerates every
 * filter, converts the filters to FirewallRule and closes the session. A scoped instance from
 * CreateScope instead keeps its first successful list and returns it on later queries until
 * Dispose clears it. Errors come back as failed Results rather than exceptions.
 */
using System.Runtime.InteropServices;
using System.Text;
using BrareVan.LorbeRel.Common.Results;
using Vanara.PInvoke;

namespace LorbeRel.Service.Meshnet.Firewall;

internal class WfpFirewall : IFirewall
{
    private readonly bool _isScoped;
    /// <summary>
    /// Holds the rule cache; only scoped instances ever set it.
    /// </summary>
    private FirewallRule[]? _rules;

    public WfpFirewall()
        : this(false)
    {
    }

    private WfpFirewall(bool isScoped)
    {
        _isScoped = isScoped;
    }

    public string Name { get; } = "WFP firewall";

    public Result<FirewallRule[]> FindByProcessPath(string processPath)
    {
        try
        {
            var devicePath = GetDevicePath(processPath);
            if (!devicePath.Success)
            {
                return Result.Fail<FirewallRule[]>(devicePath.Error);
            }

            var rules = GetRules();
            if (!rules.Success)
            {
                return Result.Fail<FirewallRule[]>(rules.Error);
            }

            // Blob text holds a device-form path, so the DOS path is converted before a
            // case-insensitive comparison, e.g. C:\App\a.exe becomes
            // \Device\HarddiskVolume3\App\a.exe.
            return Result.Ok(rules.Value.Where(x => x.Conditions.Any(y => y.Value.Type == FilterRuleConditionValueType.Blob
                                                                          && y.Value.Text.Equals(
                                                                              devicePath.Value,
                                                                              StringComparison.InvariantCultureIgnoreCase)))
                .ToArray());
        }
        catch (Exception exc)
        {
            return Result.Fail<FirewallRule[]>("Failed to find rule by name.\n" + exc);
        }
    }

    public Result<FirewallRule[]> FindByRuleName(string ruleName)
    {
        try
        {
            var rules = GetRules();
            if (!rules.Success)
            {
                return Result.Fail<FirewallRule[]>(rules.Error);
            }

            // Name comparison is exact and case-sensitive, and it can return several rules that
            // share a name.
            return Result.Ok(rules.Value.Where(x => x.Name == ruleName).ToArray());
        }
        catch (Exception exc)
        {
            return Result.Fail<FirewallRule[]>("Failed to find rule by name.\n" + exc);
        }
    }

    public IFirewall CreateScope()
    {
        return new WfpFirewall(true);
    }

    private Result<FirewallRule[]> GetRules()
    {
        // A failed enumeration leaves the cache null, so the next call on the scope tries again.
        if (_isScoped && _rules is not null)
        {
            return Result.Ok(_rules);
        }

        FwpUClnt.SafeHFWPENG? engine = null;
        try
        {
            // A null server name opens a session on the local machine with Windows authentication.
            var result = FwpUClnt.FwpmEngineOpen0(null, Rpc.RPC_C_AUTHN.RPC_C_AUTHN_WINNT, nint.Zero, nint.Zero, out engine);
            if (result.Failed)
            {
                return Result.Fail<FirewallRule[]>($"Failed to open WFP engine. Error: {result}");
            }

            result = FwpUClnt.FwpmFilterEnum0(engine!, out FwpUClnt.SafeFwpmArray<FwpUClnt.FWPM_FILTER0>? filters, null);
            if (result.Failed)
            {
                return Result.Fail<FirewallRule[]>($"Failed to enumerate filters. Error: {result}");
            }

            var rules = filters.Select(x => x.ToFirewallRule()).ToArray();
            // Unscoped instances never cache, so each of their queries reads fresh filters.
            _rules = _isScoped ? rules : null;
            return Result.Ok(rules);
        }
        catch (Exception exc)
        {
            return Result.Fail<FirewallRule[]>($"An error occurred: {exc}");
        }
        finally
        {
            // The engine handle is closed on every path, including a failed enumeration or an
            // exception.
            engine?.Dispose();
        }
    }

    private static Result<string> GetDevicePath(string dosPath)
    {
        try
        {
            var pathRoot = Path.GetPathRoot(dosPath);
            if (pathRoot is null)
            {
                return Result.Fail<string>("Can't get root path from " + dosPath);
            }

            const int maxPath = 260;
            // Strips the backslash from the root, e.g. C:\ becomes C:, the drive form
            // QueryDosDevice takes.
            string driveLetter = pathRoot.Replace("\\", "");
            var resultNameBuilder = new StringBuilder(maxPath);
            var result = Kernel32.QueryDosDevice(driveLetter, resultNameBuilder, resultNameBuilder.Capacity);
            // QueryDosDevice returns the number of characters stored, or zero on failure.
            if (result != 0)
            {
                // Removes only the drive letter and colon, keeping the leading backslash:
                // C:\App\a.exe leaves \App\a.exe to append to the device name.
                string withoutDrivePath = dosPath[driveLetter.Length..];
                return Result.Ok(resultNameBuilder + withoutDrivePath);
            }

            // The Win32 error code travels in the failed Result.
            int errorCode = Marshal.GetLastWin32Error();
            return Result.Fail<string>("Failed to convert process DOS path '" + dosPath + "' to OS path", errorCode);
        }
        catch (Exception exc)
        {
            return Result.Fail<string>($"Failed to convert process DOS path '{dosPath}' to OS path. {exc}");
        }
    }

    public void Dispose()
    {
        // After the cache is cleared, the next query reads WFP again.
        _rules = null;
    }
}
