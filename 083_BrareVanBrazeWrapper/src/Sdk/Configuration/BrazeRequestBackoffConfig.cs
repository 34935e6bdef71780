/*
 * Holds mutable retry back-off settings and formats them through a record-style ToString. The
 * defaults are a five-minute maximum sleep, a ten-second minimum and a scale factor of 3.
 */
using System.Runtime.CompilerServices;
using System.Text;

namespace BrareVan.BrazeWrapper.Sdk.Configuration;

public record BrazeRequestBackoffConfig
{
    public TimeSpan MaxSleepDuration { get; set; }

    public TimeSpan MinSleepDuration { get; set; }

    public double ScaleFactor { get; set; }

    public BrazeRequestBackoffConfig()
    {
        MaxSleepDuration = TimeSpan.FromMinutes(5);
        MinSleepDuration = TimeSpan.FromSeconds(10);
        ScaleFactor = 3;
    }

    public override string ToString()
    {
        var builder = new StringBuilder();
        builder.Append("BrazeRequestBackoffConfig");
        builder.Append(" { ");
        // PrintMembers always returns true here, so a space comes before the brace, e.g.
        // "BrazeRequestBackoffConfig { MaxSleepDuration = 00:05:00, MinSleepDuration = 00:00:10,
        // ScaleFactor = 3 }".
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
        builder.Append("MaxSleepDuration = ");
        builder.Append(MaxSleepDuration.ToString());
        builder.Append(", MinSleepDuration = ");
        builder.Append(MinSleepDuration.ToString());
        builder.Append(", ScaleFactor = ");
        // Formatted with the current culture, so a factor of 1.5 may print as 1,5.
        builder.Append(ScaleFactor.ToString());
        return true;
    }
}
