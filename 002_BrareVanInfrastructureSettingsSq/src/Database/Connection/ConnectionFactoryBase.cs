/*
 * Pools SQLite connections per full database path and hands them out through Create. Create first
 * reuses a queued connection whose handle is still open and closes any that are not. Only when the
 * queue is empty does it call EnsureInitialized and open a new PooledSQLiteConnection with the
 * subclass's open flags. Disposing such a connection normally rolls back an open transaction and
 * puts it back in its path's queue instead of closing it. Only TrulyDispose really closes it.
 * Dispose on the factory closes every queued connection, and later returns then close instead of
 * queueing.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using SQLite;

namespace BrareVan.Infrastructure.Settings.Sqlite.Database.Connection
{
    internal abstract class ConnectionFactoryBase : IConnectionFactory
    {
        private readonly SQLiteOpenFlags _databaseOpenFlags;
        private readonly ConcurrentDictionary<string, ConcurrentQueue<PooledSQLiteConnection>> _pools = new();
        private bool _isDisposed;

        protected ConnectionFactoryBase(SQLiteOpenFlags databaseOpenFlags)
        {
            _databaseOpenFlags = databaseOpenFlags;
        }

        public SQLiteConnection Create(DatabaseConfig configuration)
        {
            ObjectDisposedException.ThrowIf(_isDisposed, this);

            // Normalizes the path so that "a.db" and "./a.db" share one pool and one
            // initialization entry.
            var fullPath = Path.GetFullPath(configuration.Path);
            var pool = _pools.GetOrAdd(fullPath, _ => new ConcurrentQueue<PooledSQLiteConnection>());
            while (pool.TryDequeue(out var conn))
            {
                if (conn.IsValid)
                {
                    return conn;
                }

                conn.TrulyDispose();
            }

            EnsureInitialized(fullPath);

            // The callback captures this path's queue, so a disposed connection goes back to the
            // pool it came from.
            var connection = new PooledSQLiteConnection(fullPath, _databaseOpenFlags, conn => ReturnToPool(conn, pool));
            ConfigureConnection(connection);
            return connection;
        }

        // must be called after checking the datapath
        protected virtual void EnsureInitialized(string path)
        {
        }

        protected virtual void ConfigureConnection(SQLiteConnection connection)
        {
        }

        private void ReturnToPool(PooledSQLiteConnection connection, ConcurrentQueue<PooledSQLiteConnection> pool)
        {
            // Once the factory is disposed, returned connections are closed, because the pools
            // have already been cleared.
            if (_isDisposed is false)
            {
                pool.Enqueue(connection);
            }
            else
            {
                connection.TrulyDispose();
            }
        }

        private static void ClearPool(ConcurrentQueue<PooledSQLiteConnection> pool)
        {
            while (pool.TryDequeue(out var conn))
            {
                conn.TrulyDispose();
            }
        }

        public void Dispose()
        {
            _isDisposed = true;
            foreach (var pool in _pools.Values)
            {
                ClearPool(pool);
            }

            _pools.Clear();
        }
    }

    internal class PooledSQLiteConnection : SQLiteConnection
    {
        private readonly Action<PooledSQLiteConnection> _returnToPool;
        private bool _isDisposedFromPool;

        public PooledSQLiteConnection(string databasePath, SQLiteOpenFlags openFlags, Action<PooledSQLiteConnection> returnToPool)
            : base(databasePath, openFlags, storeDateTimeAsTicks: true)
        {
            _returnToPool = returnToPool;
        }

        internal void TrulyDispose()
        {
            _isDisposedFromPool = true;
            base.Dispose(true);
        }

        /// <summary>
        /// A handle that is closed or invalid means the connection cannot be reused, so Create
        /// closes it for good.
        /// </summary>
        internal bool IsValid => Handle is { IsInvalid: false, IsClosed: false };

        protected override void Dispose(bool disposing)
        {
            if (_isDisposedFromPool)
            {
                // actually close
                base.Dispose(disposing);
                return;
            }

            // On the finalizer path (disposing false), the connection is neither closed nor
            // queued.
            if (!disposing)
            {
                return;
            }

            // reset transaction state
            if (IsInTransaction)
            {
                try
                {
                    Rollback();
                }
                catch
                {
                    // if rollback fails, close the connection
                    TrulyDispose();
                    return;
                }
            }

            // The connection stays open and goes back to its queue for the next Create.
            _returnToPool(this);
        }
    }
}
