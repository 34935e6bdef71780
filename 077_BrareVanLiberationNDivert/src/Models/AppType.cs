/*
 * Lists the application kinds with explicit values from zero to three.
 */
namespace BrareVan.Liberation.NDivert.Models
{
    public enum AppType
    {
        Native = 0,
        HostedService = 1,
        AppxPackage = 2,
        Pwa = 3
    }
}
