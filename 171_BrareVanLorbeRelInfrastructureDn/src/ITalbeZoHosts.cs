/*
 * Declares a source of host address strings, which Addresses returns as an array.
 */
namespace BrareVan.LorbeRel.Infrastructure.Dns
{
    public interface ITalbeZoHosts
    {
        string[] Addresses();
    }
}
