/*
 * Contract for adding hourly statistics counters and reading the counters that fall within a date
 * range.
 */
using System.Threading.Tasks;
using LorbeRel.Service.Contracts.TPLiteDnsRequestTracer;

namespace LorbeRel.Service.TPLiteDnsRequestTracer
{
    public interface ITpLiteStatisticsStorageService
    {
        Task Add(TpLiteStatisticsHourlyCounter counter);
        Task<TpLiteStatisticsHourlyCounter[]> GetByDateRange(System.DateTime dateFrom, System.DateTime dateTo);
    }
}
