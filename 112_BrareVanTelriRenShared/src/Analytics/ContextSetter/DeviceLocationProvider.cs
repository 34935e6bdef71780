using System.Globalization;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Shared.Analytics.ContextSetter;

public record DeviceLocation(string CountryCode);

public interface IDeviceLocationProvider
{
    Task<DeviceLocation> GetDeviceLocation();
}

/// <summary>
/// The country of the user's regional settings; null when they name none.
/// </summary>
public class DeviceLocationProvider : IDeviceLocationProvider
{
    public Task<DeviceLocation> GetDeviceLocation()
    {
        var region = RegionInfo.CurrentRegion.TwoLetterISORegionName;
        return Task.FromResult(string.IsNullOrEmpty(region) || region == "IV" ? null : new DeviceLocation(region));
    }
}
