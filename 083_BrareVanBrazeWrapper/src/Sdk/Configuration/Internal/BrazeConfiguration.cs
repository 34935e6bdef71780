/*
 * Holds the full internal request state: credentials and base address, user, session and device
 * identity, environment details, back-off settings and fixed defaults. The parameterless
 * constructor fills the defaults and leaves required members to an object initializer, while the
 * copy constructor backs with-expressions. ApiKey, BaseUri and DeviceId are init-only and change
 * only through such a copy; the other members can be set in place.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Text;

namespace BrareVan.BrazeWrapper.Sdk.Configuration.Internal;

internal record BrazeConfiguration
{
    public required string ApiKey { get; init; }

    public required Uri BaseUri { get; init; }

    public required string UserId { get; set; }

    public required Guid SessionId { get; set; }

    public required Guid DeviceId { get; init; }

    public required DateTimeOffset ConfigTime { get; set; }

    public required BrazeEnvironmentInformation EnvironmentInformation { get; set; }

    public BrazeRequestBackoffConfig RequestBackoff { get; set; }

    public string RequestedWith { get; set; }

    public long MaxLastRequestTimestamp { get; set; }

    /// <summary>
    /// Record equality compares this array by reference. Two configurations whose arrays hold the
    /// same strings but are different instances are not equal.
    /// </summary>
    public string[] SdkMetadata { get; set; }

    public Version SdkVersion { get; set; }

    public BrazeConfiguration()
    {
        RequestBackoff = new BrazeRequestBackoffConfig();
        RequestedWith = "XMLHttpRequest";
        MaxLastRequestTimestamp = 7_200_000;
        SdkMetadata = new[] { "wcm" };
        SdkVersion = new Version(6, 5, 0);
    }

    /// <summary>
    /// This explicit constructor replaces the generated one that with-expressions use, so a
    /// property added later but left out here comes back as its default in every copy.
    /// SetsRequiredMembers lets it skip the initializer rule. References are copied as they are, so
    /// a copy shares EnvironmentInformation, RequestBackoff and SdkMetadata, and a change to the
    /// shared back-off settings shows in both.
    /// </summary>
    [SetsRequiredMembers]
    protected BrazeConfiguration(BrazeConfiguration original)
    {
        ApiKey = original.ApiKey;
        BaseUri = original.BaseUri;
        UserId = original.UserId;
        SessionId = original.SessionId;
        DeviceId = original.DeviceId;
        ConfigTime = original.ConfigTime;
        EnvironmentInformation = original.EnvironmentInformation;
        RequestBackoff = original.RequestBackoff;
        RequestedWith = original.RequestedWith;
        MaxLastRequestTimestamp = original.MaxLastRequestTimestamp;
        SdkMetadata = original.SdkMetadata;
        SdkVersion = original.SdkVersion;
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append("BrazeConfiguration");
        builder.Append(" { ");
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    protected virtual bool PrintMembers(StringBuilder builder)
    {
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append("ApiKey = ");
        builder.Append(ApiKey);
        builder.Append(", BaseUri = ");
        builder.Append(BaseUri);
        builder.Append(", UserId = ");
        builder.Append(UserId);
        builder.Append(", SessionId = ");
        builder.Append(SessionId.ToString());
        builder.Append(", DeviceId = ");
        builder.Append(DeviceId.ToString());
        builder.Append(", ConfigTime = ");
        builder.Append(ConfigTime.ToString());
        builder.Append(", EnvironmentInformation = ");
        builder.Append(EnvironmentInformation);
        builder.Append(", RequestBackoff = ");
        builder.Append(RequestBackoff);
        builder.Append(", RequestedWith = ");
        builder.Append(RequestedWith);
        builder.Append(", MaxLastRequestTimestamp = ");
        builder.Append(MaxLastRequestTimestamp.ToString());
        builder.Append(", SdkMetadata = ");
        // The cast makes StringBuilder print the array's type name rather than its strings.
        builder.Append((object)SdkMetadata);
        builder.Append(", SdkVersion = ");
        builder.Append(SdkVersion);
        return true;
    }
}
