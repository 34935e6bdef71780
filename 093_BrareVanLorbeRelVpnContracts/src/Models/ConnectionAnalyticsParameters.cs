/*
 * Mutable value type that bundles analytics fields for a connection; a default instance has null
 * strings and false flags.
 */
namespace BrareVan.LorbeRel.Vpn.Contracts.Models
{
    public struct ConnectionAnalyticsParameters
    {
        public string ParentName;
        public string AnalyticKey;
        public bool Auto;
        public bool NoParametersSet;
    }
}
