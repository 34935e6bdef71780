/*
 * The kinds of application an AppInfo can describe, numbered 0 to 3.
 */
namespace BrareVan.Liberation.PacketDivert.Models
{
    public enum AppType
    {
        Native,
        HostedService,
        AppxPackage,
        Pwa
    }
}
