namespace BrareVan.LorbeRel.Monitor.Enums
{
    /// <summary>
    /// Represents the status of an OSINT (Open Source Intelligence) report.
    /// </summary>
    public enum DigitalFootprintReportStatus
    {
        /// <summary>
        /// Eligible is the default value of this enum.
        /// </summary>
        Eligible,
        Pending,
        Failed,
        Generated,
        Outdated
    }
}
