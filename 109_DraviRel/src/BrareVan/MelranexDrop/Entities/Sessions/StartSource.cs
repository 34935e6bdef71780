namespace BrareVan.MelranexDrop.Entities.Sessions;

/// <summary>
/// Who started a transfer: the user from the client, or the application when it resumes one at start.
/// </summary>
public enum StartSource
{
    FromClient,
    FromApplicationStart,
}
