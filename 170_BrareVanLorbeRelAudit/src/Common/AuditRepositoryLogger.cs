/*
 * Gives subclasses a helper that logs a UTC snapshot time and then one Information entry per
 * event, using that event's ToString.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Audit.Common;

public class AuditRepositoryLogger
{
    protected static void MakeAuditSnapshot<T>(IEnumerable<T> events, ILogger logger)
    {
        logger.LogInformation("Snapshot made on {date}", DateTime.UtcNow);
        foreach (var recentEvent in events)
        {
            logger.LogInformation(recentEvent?.ToString());
        }
    }
}
