using System.Runtime.CompilerServices;
using System.Text;
using BrareVan.BrazeWrapper.Models.Types;

namespace BrareVan.BrazeWrapper.Sdk.Configuration;

/// <summary>
/// Describes the client device and runtime sent with requests. All properties are required and
/// init-only, so a value is fixed once the object is built.
/// </summary>
public record BrazeEnvironmentInformation
{
    private readonly string userAgent;
    private readonly string browserName;
    private readonly string browserVersion;
    private readonly string osVersion;
    private readonly Resolution displayResolution;
    private readonly string locale;
    private readonly string timeZone;
    private readonly string appVersion;
    private readonly Version appBuildVersion;

    /// <summary>
    /// The user agent string of the application/OS under which the client is working and the request was initiated.
    /// <para>
    /// Example: <c>"User-Agent": "Mozilla/5.0 (Macintosh; Intel Mac OS X 10_10_5) AppleWebKit/537.36 (Chrome/45.0.2454.101)".</c>
    /// </para>
    /// </summary>
    public required string UserAgent
    {
        get => userAgent;
        init => userAgent = value;
    }

    /// <summary>
    /// The name of the browser used for request initiation.
    /// <para>
    /// Example: <c>"Chrome"</c>.
    /// </para>
    /// </summary>
    public required string BrowserName
    {
        get => browserName;
        init => browserName = value;
    }

    /// <summary>
    /// The version of the browser used for request initiation.
    /// <para>
    /// Example: <c>45.0.2454.101</c>.
    /// </para>
    /// </summary>
    public required string BrowserVersion
    {
        get => browserVersion;
        init => browserVersion = value;
    }

    /// <summary>
    /// The version of the Operating System on which the request was initiated.
    /// <para>
    /// Example: <c>Catalina</c>.
    /// </para>
    /// </summary>
    public required string OsVersion
    {
        get => osVersion;
        init => osVersion = value;
    }

    /// <summary>
    /// The resolution of the screen from which the request was initiated.
    /// </summary>
    public required Resolution DisplayResolution
    {
        get => displayResolution;
        init => displayResolution = value;
    }

    /// <summary>
    /// Locale of this request initiation.
    /// <para>
    /// Example: <c>"en"</c>.
    /// </para>
    /// </summary>
    public required string Locale
    {
        get => locale;
        init => locale = value;
    }

    /// <summary>
    /// <para>
    /// Time zone used for request initiation.
    /// </para>
    /// <para>
    /// Example: <c>"America/New_York"</c>.
    /// </para>
    /// </summary>
    public required string TimeZone
    {
        get => timeZone;
        init => timeZone = value;
    }

    /// <summary>
    /// Application version of current session
    /// </summary>
    public required string AppVersion
    {
        get => appVersion;
        init => appVersion = value;
    }

    /// <summary>
    /// Unlike AppVersion this is a System.Version, so it must parse as numeric components.
    /// </summary>
    public required Version AppBuildVersion
    {
        get => appBuildVersion;
        init => appBuildVersion = value;
    }

    /// <summary>
    /// Hand-written in the same shape as the compiler-generated record ToString, giving
    /// "BrazeEnvironmentInformation { UserAgent = ..., AppBuildVersion = ... }".
    /// </summary>
    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append("BrazeEnvironmentInformation");
        builder.Append(" { ");
        // PrintMembers always returns true, so a space always precedes the closing brace.
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    /// <summary>
    /// Guards against stack overflow when nested records print each other recursively.
    /// </summary>
    protected virtual bool PrintMembers(StringBuilder builder)
    {
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("UserAgent = ");
        builder.Append(UserAgent);
        builder.Append(", BrowserName = ");
        builder.Append(BrowserName);
        builder.Append(", BrowserVersion = ");
        builder.Append(BrowserVersion);
        builder.Append(", OsVersion = ");
        builder.Append(OsVersion);
        builder.Append(", DisplayResolution = ");
        // Resolution is printed via its own ToString; the other members are plain strings except
        // the build version.
        builder.Append(DisplayResolution.ToString());
        builder.Append(", Locale = ");
        builder.Append(Locale);
        builder.Append(", TimeZone = ");
        builder.Append(TimeZone);
        builder.Append(", AppVersion = ");
        builder.Append(AppVersion);
        builder.Append(", AppBuildVersion = ");
        builder.Append(AppBuildVersion);
        return true;
    }
}
