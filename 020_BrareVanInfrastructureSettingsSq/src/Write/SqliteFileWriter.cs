/*
 * Writes settings rows into SQLite files named by path, keeping one repository per normalized full
 * path for reuse across calls. Each write resolves the path, rejects it unless its parent
 * directory is whitelisted and no part of it is a symbolic link or junction, then fetches or
 * creates the repository and sets the rows. Dispose releases every cached repository.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Settings.Sqlite.Database;
using BrareVan.Infrastructure.Settings.Sqlite.Database.Connection;
using BrareVan.Infrastructure.Settings.Sqlite.Database.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Models;

namespace BrareVan.Infrastructure.Settings.Sqlite.Ipc.Write
{
    /// <summary>
    /// Service for manipulating sqlite files away from their associated instance (service)
    /// </summary>
    internal partial class SqliteFileWriter : ISettingsFileWriter, IDisposable
    {
        private readonly ConcurrentDictionary<string, ISettingsRepository> _repositories;
        private readonly IConnectionFactory _connectionFactory;
        private readonly SqliteWriteConfiguration _configuration;
        private readonly ILogger<SqliteFileWriter> _logger;

        public SqliteFileWriter(
            IConnectionFactory connectionFactory,
            SqliteWriteConfiguration configuration,
            ILogger<SqliteFileWriter> logger)
        {
            _repositories = new ConcurrentDictionary<string, ISettingsRepository>();
            _connectionFactory = connectionFactory;
            _configuration = configuration;
            _logger = logger;
        }

        /// <inheritdoc cref="ISettingsFileWriter.Write(IDictionary{string, string}, string)"/>
        public int Write(IDictionary<string, string> keys, string path)
        {
            // Dictionary entries become rows one to one, and the result is whatever the row
            // overload returns.
            return Write(keys
                .Select(k => new SettingsRow(k.Key, k.Value))
                .ToArray(),
                path);
        }

        public int Write(SettingsRow[] values, string path)
        {
            // Normalizing first makes relative and absolute spellings of one file share a cache
            // entry and be validated as the same path.
            var normalizedPath = Path.GetFullPath(path);
            ValidatePath(normalizedPath);

            // The static factory receives the connection factory as state, so no closure is
            // allocated; a repository is created only for paths that passed validation.
            return _repositories
                .GetOrAdd(normalizedPath, static (path, connectionFactory) => new DatabaseConfig() { Path = path }
                .CreateRepository(connectionFactory), _connectionFactory)
                .Set(values);
        }

        private void ValidatePath(string normalizedPath)
        {
            // A path with no directory part yields null and fails here.
            if (!_configuration.IsWhitelistedDirectory(Path.GetDirectoryName(normalizedPath)))
            {
                LogPathNotAllowed();
                throw new InvalidOperationException("Path not allowed");
            }

            // This check also rejects paths ending in a separator, which name a directory rather
            // than a file.
            if (!_configuration.IsValidFilePath(normalizedPath))
            {
                LogReparsePointNotAllowed();
                throw new InvalidOperationException("Path not allowed");
            }

            //! Note: databse does not have/need exists check. If not exists, then it will be created
        }

        public void Dispose()
        {
            // Every cached repository is disposed before the cache is emptied, so a later Write
            // would create fresh ones.
            foreach (var repository in _repositories.Values)
            {
                repository.Dispose();
            }

            _repositories.Clear();
        }

        [LoggerMessage(LogLevel.Warning, "Requested path was not allowed")]
        private partial void LogPathNotAllowed();

        [LoggerMessage(LogLevel.Warning, "Requested path contains a reparse point (junction or symbolic link) and was not allowed or does not point to a file")]
        private partial void LogReparsePointNotAllowed();
    }
}
