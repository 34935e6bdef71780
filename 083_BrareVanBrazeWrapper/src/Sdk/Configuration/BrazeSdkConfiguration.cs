/*
 * Carries caller-supplied SDK settings. UserId, ConfigTime and DeviceId must be set in an object
 * initializer, and the back-off settings default to a fresh instance per configuration.
 */
using System.Runtime.CompilerServices;
using System.Text;

namespace BrareVan.BrazeWrapper.Sdk.Configuration;

public record BrazeSdkConfiguration
{
    public required string UserId { get; set; }

    public required DateTimeOffset ConfigTime { get; set; }

    public required Guid DeviceId { get; set; }

    /// <summary>
    /// BrazeRequestBackoffConfig is itself a record, so record equality compares this by value. Two
    /// configurations holding separate but equal back-off objects are therefore equal.
    /// </summary>
    public BrazeRequestBackoffConfig RequestBackoff { get; set; }

    public BrazeSdkConfiguration() => RequestBackoff = new BrazeRequestBackoffConfig();

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append("BrazeSdkConfiguration");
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
        builder.Append("UserId = ");
        builder.Append(UserId);
        builder.Append(", ConfigTime = ");
        builder.Append(ConfigTime.ToString());
        builder.Append(", DeviceId = ");
        builder.Append(DeviceId.ToString());
        builder.Append(", RequestBackoff = ");
        // Appends the nested record's own ToString, so its braces appear inside this output; a
        // null value appends nothing.
        builder.Append(RequestBackoff);
        return true;
    }
}
