/*
 * Returns the system power state from the Win32 GetSystemPowerStatus call, throwing
 * ApplicationException when that call reports failure instead of handing back an unfilled struct.
 */
namespace BrareVan.Liberation.OS.Hardware;

using System;
using System.Runtime.InteropServices;
using BrareVan.Liberation.OS.Native.PInvoke;

public class SystemPowerStatusProvider : ISystemPowerStatusProvider
{
    [DllImport("Kernel32", EntryPoint = "GetSystemPowerStatus")]
    private static extern bool GetSystemPowerStatusRef(ref PowerState state);

    public PowerState GetPowerState()
    {
        var powerStatus = new PowerState();
        var success = GetSystemPowerStatusRef(ref powerStatus);
        if (!success)
        {
            throw new ApplicationException("Unable to get power state");
        }

        return powerStatus;
    }
}
