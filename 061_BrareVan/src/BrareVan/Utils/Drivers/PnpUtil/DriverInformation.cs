/*
 * Result of scanning pnputil output: the parse stage reached, and the driver version if one was
 * found.
 */
using System;

namespace BrareVan.Utils.Drivers.PnpUtil;

public class DriverInformation
{
    public DriverStatus Status { get; set; }

    public Version Version { get; set; }
}
