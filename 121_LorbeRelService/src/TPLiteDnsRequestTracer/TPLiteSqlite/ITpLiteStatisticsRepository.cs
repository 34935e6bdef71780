/*
 * Repository of statistics entities keyed by HourTick, with single, range, upsert and delete
 * operations.
 */
using System.Threading.Tasks;

namespace LorbeRel.Service.TPLiteDnsRequestTracer.TPLiteSqlite
{
    public interface ITpLiteStatisticsRepository
    {
        Task<TpLiteStatisticsEntity> Get(HourTick key);

        Task<TpLiteStatisticsEntity[]> GetByRange(HourTick from, HourTick to);

        Task InsertOrReplace(TpLiteStatisticsEntity entity);
        
        /// <summary>
        /// Because the parameter is params, Delete accepts any number of keys, including none.
        /// </summary>
        Task Delete(params HourTick[] keys);
    }
}
