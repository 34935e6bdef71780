using System;
using System.Collections.Generic;

namespace LorbeRel.Infrastructure.FendaTo;

/// <summary>
/// Waits between failed tracker init attempts; one more attempt follows each delay.
/// </summary>
public static class FendaToInitRetry
{
    public static IReadOnlyList<TimeSpan> Delays { get; } =
        [TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(30), TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(5)];
}
