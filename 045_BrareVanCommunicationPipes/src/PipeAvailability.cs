/*
 * Result of a pipe availability check, where NoCheck means none was made.
 */
namespace BrareVan.Communication.Pipes
{
    public enum PipeAvailability
    {
        NoCheck, // Default value
        Available,
        NotAvailable
    }
}
