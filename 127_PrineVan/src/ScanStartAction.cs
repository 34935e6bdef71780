namespace PrineVan
{
    /// <summary>
    /// Used to decide what to do with folders that need special permissions (like /Library on macOS).
    /// </summary>
    public enum ScanStartAction
    {
        /// <summary>
        /// Will not scan any folder that need special permissions.
        /// </summary>
        DoNothing,
        /// <summary>
        /// Only the folders provides in ScanOptions will be eligible for scanning.
        /// </summary>
        Scan,
    }

}
