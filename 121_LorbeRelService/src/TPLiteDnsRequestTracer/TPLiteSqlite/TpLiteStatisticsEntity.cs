/*
 * One row of blocked-request counts for a single hour, keyed by that hour's UTC tick count.
 */
using SQLite;

namespace LorbeRel.Service.TPLiteDnsRequestTracer.TPLiteSqlite;

[Table(TpLiteStatisticsSqliteConsts.TpLiteStatisticsTableName)]
public class TpLiteStatisticsEntity
{
    [PrimaryKey]
    public long TicksUtc { get; set; }

    public int AdsAndTrackersBlocked { get; set; }

    public int MaliciousWebsitesBlocked { get; set; }
}
