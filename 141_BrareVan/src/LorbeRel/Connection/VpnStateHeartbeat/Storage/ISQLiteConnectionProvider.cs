using SQLite;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Storage;

/// <summary>
/// Interface for SQLite connection provider.
/// </summary>
internal interface ISQLiteConnectionProvider
{
    /// <summary>
    /// Returns the shared connection, which callers must lock before use. Throws once the provider
    /// has been disposed.
    /// </summary>
    SQLiteConnectionWithLock Get();
}
