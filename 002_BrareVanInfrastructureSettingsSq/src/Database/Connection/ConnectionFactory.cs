/*
 * Supplies the read-write, create-if-missing pooled connection factory. Before a new connection is
 * opened for a path, it creates the parent folder and prepares the database file, recording the
 * path in a concurrent map. A path counts as prepared only while it is in the map and the file
 * still exists on disk, so a file deleted since then is prepared again. A lock makes preparation
 * run one path at a time. Every new connection also gets EnablePersistentWal through
 * ConfigureConnection.
 */
using System.Collections.Concurrent;
using System.IO;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using SQLite;

namespace BrareVan.Infrastructure.Settings.Sqlite.Database.Connection
{
    internal sealed class ConnectionFactory : ConnectionFactoryBase
    {
        private readonly ConcurrentDictionary<string, bool> _initializedDatabases = new();
        private readonly object _initializationLock = new();

        public ConnectionFactory()
            : base(SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create)
        {
        }

        protected override void EnsureInitialized(string path)
        {
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            var fileExists = File.Exists(path);
            // validate both the memory & the file, we might delete the file remotely
            if (_initializedDatabases.ContainsKey(path) && fileExists)
            {
                return;
            }

            lock (_initializationLock)
            {
                // validate both the memory & the file, we might delete the file remotely
                if (_initializedDatabases.ContainsKey(path) && fileExists)
                {
                    return;
                }

                // Drops any entry left from a file that has vanished, so the TryAdd below records
                // the new preparation.
                _ = _initializedDatabases.TryRemove(path, out _);
                using var connection = new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, storeDateTimeAsTicks: true);
                connection.EnablePersistentWal();
                connection.Initialize();
                _ = _initializedDatabases.TryAdd(path, true);
            }
        }

        protected override void ConfigureConnection(SQLiteConnection connection)
        {
            connection.EnablePersistentWal();
        }
    }
}
