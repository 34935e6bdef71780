/*
 * Parse stages in order; ParseDriverVersion relies on Started and later values comparing greater.
 */
namespace BrareVan.Utils.Drivers.PnpUtil;

public enum DriverStatus
{
    Undefined = 0,
    Installed,
    Started,
    Disabled,
    VersionIdentified,
}
