namespace BrareVan.AppHost.Common.Data;

/// <summary>
/// What the host does after the hosted application has initialized.
/// </summary>
public enum ContinuationOptions
{
    Abort,
    Stop,
    Synchronous,
    Asynchronous,
}
