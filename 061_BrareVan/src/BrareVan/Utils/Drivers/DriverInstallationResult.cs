/*
 * Wraps a PnpUtilExitCode; Success is true only when it equals PnpUtilExitCode.Success.
 */
using BrareVan.Utils.Drivers.PnpUtil;

namespace BrareVan.Utils.Drivers;

public class DriverInstallationResult
{
    public bool Success => ExitCode == PnpUtilExitCode.Success;

    public PnpUtilExitCode ExitCode { get; set; }
}
