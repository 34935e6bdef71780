using System;

namespace BrareVan.LorbeRel.Family.Storage;

/// <summary>
/// Reading or writing the family database failed.
/// </summary>
internal sealed class FamilyStorageException : FamilyException
{
    /// <summary>
    /// The action is appended to "Failed to ", so pass a verb phrase such as "store the web
    /// protection progress".
    /// </summary>
    public FamilyStorageException(string action, Exception innerException)
        : base("Failed to " + action, innerException)
    {
    }
}
