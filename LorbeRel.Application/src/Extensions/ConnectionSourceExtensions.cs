using System.Linq;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Application.Extensions;

public static class ConnectionSourceExtensions
{
    /// <summary>
    /// The analytics name of where a connection was started from, in snake case ("PinClick" gives
    /// "pin_click"); empty when unknown.
    /// </summary>
    public static string ConnectionSourceToString(this ConnectionSource? source) =>
        source is null
            ? string.Empty
            : string.Concat(source.Value.ToString().Select((c, i) =>
                char.IsUpper(c) ? (i > 0 ? "_" : string.Empty) + char.ToLowerInvariant(c) : c.ToString()));
}
