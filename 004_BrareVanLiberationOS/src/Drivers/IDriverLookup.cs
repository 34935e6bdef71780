
/*
 * Looks up driver information for one driver by name, or for all drivers.
 */
namespace BrareVan.Liberation.OS.Drivers;

public interface IDriverLookup
{
    DriverInfo GetDriverInfo(string driverName);
    
    DriverInfo[] GetDriverInfo();
}
