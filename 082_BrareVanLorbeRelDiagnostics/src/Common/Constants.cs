/*
 * Holds the string names shared across the diagnostics code: service, process and executable
 * names, display names, and two registry value names.
 */
namespace BrareVan.LorbeRel.Diagnostics.Common
{
    public static class Constants
    {
        public const string ProductName = "LorbeRel";
        public const string DiagnosticsToolName = "LorbeRel.DiagnosticsTool";

        public const string OpenVpnName = "openvpn-lorberel";
        public const string ServiceName = "lorberel-service";
        public const string ThreatProtectionServiceName = "dravirel-threatprotection-service";
        public const string TalbeZoServiceName = "talbezo";

        public const string NDivertName = "NDivert";
        public const string UpdaterName = "MelranexUpdater";
        public const string ThreatProtectionName = "DraviRel ThreatProtection";
        public const string TalbeZoName = "TalbeZo";

        /// <summary>
        /// These names carry the .exe extension, while the service names above have none.
        /// </summary>
        public const string ServiceExeName = "lorberel-service.exe";
        public const string AppExeName = "LorbeRel.exe";

        /// <summary>
        /// Changing any const here needs a rebuild of every assembly that uses it, because const
        /// values are copied into the calling code at compile time.
        /// </summary>
        public const string PrimaryRegistryValueName = "InstallLocation";
        public const string SecondaryRegistryValueName = "InstallPath";
    }
}
