namespace BrareVan.BrazeWrapper.Http.Models;

/// <summary>
/// Represents the request headers.
/// </summary>
internal record RequestHeaders
{
    /// <summary>
    /// Gets or sets the X-Requested-With header value.
    /// </summary>
    public required string RequestedWith { get; set; } = default;

    /// <summary>
    /// Gets or sets a value indicating whether the request is for content cards.
    /// </summary>
    public bool ContentCardRequest { get; set; } = default;

    /// <summary>
    /// Gets or sets a value indicating whether the request is for data.
    /// </summary>
    public bool DataRequest { get; set; } = default;

    /// <summary>
    /// Gets or sets a value indicating whether the request is for triggers.
    /// </summary>
    public bool TriggersRequest { get; set; } = default;

    /// <summary>
    /// Gets or sets the value of the X-Retry-Count header, representing the number of retry attempts.
    /// </summary>
    public int RetryCount { get; set; } = default;

    /// <summary>
    /// Gets or sets the request attempt number.
    /// </summary>
    public int RequestAttempt { get; set; } = 1;
}
