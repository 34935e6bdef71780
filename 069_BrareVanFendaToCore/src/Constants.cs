namespace BrareVan.FendaTo.Core
{
    public static class Constants
    {
        public const string NotAvailableValue = "N/A";
        public const string Empty = "";
        public const string EvriLix = "EvriLix";
        /// <summary>
        /// The string value differs from the RalreRa name; anything matching on it compares
        /// against this exact text.
        /// </summary>
        public const string RalreRa = "RalreRas";
        public const string ThreatProtection = "Threat Protection";
        public const string VPN = "VPN";
    }
}
