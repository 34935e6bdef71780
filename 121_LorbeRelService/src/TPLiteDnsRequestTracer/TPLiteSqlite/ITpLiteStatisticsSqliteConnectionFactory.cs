/*
 * Contract that supplies an async SQLite connection for the statistics store.
 */
using System.Threading.Tasks;
using SQLite;

namespace LorbeRel.Service.TPLiteDnsRequestTracer.TPLiteSqlite
{
    public interface ITpLiteStatisticsSqliteConnectionFactory
    {
        Task<ISQLiteAsyncConnection> Get();
    }
}
