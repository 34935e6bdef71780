/*
 * Returns the SHA-1 hex of the email directly followed by the cached device attribute string.
 */
namespace BrareVan.FendaTo.Core;

public static class FingerprintGenerator
{
    public static string Generate(string userEmail)
    {
        var deviceAttributes = DevicePropertiesGetter.GetDeviceAttributes();
        return HashingString.GetHashSha1(userEmail + deviceAttributes);
    }
}
