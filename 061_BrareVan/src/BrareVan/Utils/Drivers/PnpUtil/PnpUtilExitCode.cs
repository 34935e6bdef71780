/*
 * The pnputil exit codes the installer tells apart; other values still pass through the cast.
 */
namespace BrareVan.Utils.Drivers.PnpUtil;

/// <summary>
/// See https://learn.microsoft.com/en-us/windows-hardware/drivers/devtest/pnputil-command-syntax#exit-codes
/// </summary>
public enum PnpUtilExitCode
{
    Success = 0,
    Failed = 1,
    NoDevicesOrNewerDriverExists = 259,
    SuccessRebootRequired = 3010,
}
