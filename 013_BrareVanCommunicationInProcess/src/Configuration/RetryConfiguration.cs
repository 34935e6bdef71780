namespace BrareVan.Communication.InProcess.Configuration;

/// <summary>
/// Retries of 0 with a zero Delay matches the Disabled instance.
/// </summary>
public class RetryConfiguration
{
    /// <summary>
    /// Gets the disabled configuration instance with default values. 
    /// </summary>
    public static readonly RetryConfiguration Disabled = new()
    {
        Retries = 0,
        Delay = TimeSpan.Zero
    };

    /// <summary>
    /// Gets the number of retries.
    /// </summary>
    public int Retries { get; init; }

    /// <summary>
    /// Gets the delay between retries.
    /// </summary>
    public TimeSpan Delay { get; init; } = TimeSpan.Zero;
}
