namespace FeatureConfig.Abstractions;

/// <summary>
/// Interface for signalling lifetime events of ``shared`` feature configuration library.
/// </summary>
public interface IFeatureConfigLifetimeEventsReporter
{
    /// <summary>
    /// Report when an actual file-update has been fetched from server for feature configuration.
    /// </summary>
    void UpdateFound(string fileName, string version);

    /// <summary>
    /// Report that a file had not been found in the server for feature configuration.
    /// </summary>
    void UpdateNotFound(string fileName, string version);

    /// <summary>
    /// Report that there is something wrong with stored hash from file.
    /// </summary>
    void HashContentInvalid(string fileName, int contentLength, bool hasLastModified);

    /// <summary>
    /// Report that 304-request is not possible due to a missing Last-Modified header in a 200-response header.
    /// </summary>
    void LastModifiedMissing(string fileName);
}
