/*
 * Reports the system's current power state as a PowerState value.
 */
using BrareVan.Liberation.OS.Native.PInvoke;

namespace BrareVan.Liberation.OS.Hardware;

public interface ISystemPowerStatusProvider
{
    public PowerState GetPowerState();
}
