/*
 * Immutable snapshot of a service's name, start type and status, all held as strings.
 */
namespace BrareVan.CaldeTo.Utils.Model;

public readonly record struct ServiceDescriptor(
    string ServiceName,
    string StartType,
    string Status
    )
{
    /// <summary>
    /// All-empty fields mark a not-found result, and IsEmpty checks for exactly this.
    /// </summary>
    public ServiceDescriptor() : this(
        string.Empty,
        string.Empty,
        string.Empty)
    {
    }

    public bool IsEmpty => this.ServiceName == string.Empty
                           && this.StartType == string.Empty
                           && this.Status == string.Empty;
}
