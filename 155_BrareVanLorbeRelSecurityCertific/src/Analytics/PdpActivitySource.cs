namespace BrareVan.LorbeRel.Security.Certificates.Core.Analytics;

/// <summary>
/// Component performing PDP activity
/// </summary>
public readonly record struct PdpActivitySource
{
    /// <summary>
    /// Only the App instance is created, so the value is always "app"; a default struct instance
    /// holds null.
    /// </summary>
    private readonly string _value;

    /// <summary>
    /// Application
    /// </summary>
    public static PdpActivitySource App => new("app");

    /// <param name="value">Client string, will be send to remote API</param>
    private PdpActivitySource(string value)
    {
        _value = value;
    }

    public override string ToString()
    {
        return _value;
    }

    /// <summary>
    /// Converts to the raw string that goes out as the payload's "client" field.
    /// </summary>
    public static implicit operator string(PdpActivitySource value) => value._value;
}
