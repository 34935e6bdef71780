/*
 * Sequential layout of a system power status: AC line, battery flags, charge percent and times.
 */
using System.Runtime.InteropServices;

namespace BrareVan.Liberation.OS.Native.PInvoke;

[StructLayout(LayoutKind.Sequential)]
public struct PowerState
{
    public ACLineStatus ACLineStatus;
    public BatteryFlag BatteryFlag;
    public byte BatteryLifePercent;
    public byte Reserved1;
    public int BatteryLifeTime;
    public int BatteryFullLifeTime;
}
