/*
 * Reads and upserts key/value rows in a SQLite "Settings" table at a caller-given path, opening a
 * fresh connection per call and disposing it afterwards. Neither method lets an exception escape:
 * failures are logged and reads return null, so callers cannot tell a missing file from a broken
 * one.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Diagnostics.Common;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;
using SQLite;
using System;
using System.IO;
using System.Linq;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.SettingsDiagnostics
{
    public class SqliteSettings(ILogger<SqliteSettings> logger)
        : ISqliteSettings
    {
        private readonly ILogger<SqliteSettings> _logger = logger;

        private const string TableName = "Settings";
        private const string KeyColumnName = "Key";
        private const string KeyParameterName = "@keyParameter";
        private const string ValueColumnName = "Value";
        private const string ValueParameterName = "@valueParameter";

        private const string SelectAllCommandText = "SELECT Key, Value " +
            $"FROM {TableName}";

        /// <summary>
        /// Values are inserted by position, so the table's columns must be Key then Value; on a
        /// uniqueness conflict only Value is updated, and only when it differs, so rewriting the
        /// same value changes nothing.
        /// </summary>
        private const string UpdateCommandText = $"INSERT INTO {TableName} " +
            $"VALUES({KeyParameterName}, {ValueParameterName}) " +
            $"ON CONFLICT DO UPDATE SET {ValueColumnName} = {ValueParameterName} " +
            $"WHERE {ValueColumnName} != {ValueParameterName}";

        /// <summary>
        /// An empty table yields an empty array, not null; null means the file was missing or the
        /// read failed.
        /// </summary>
        public Setting[]? GetKeys(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    return null;
                }

                // Opening read-only means reading can never create or alter the database file.
                using var connection = new SQLiteConnection(filePath, SQLiteOpenFlags.ReadOnly, storeDateTimeAsTicks: true);
                return connection
                    .CreateCommand(SelectAllCommandText, Array.Empty<object>())
                    .ExecuteQuery<Setting>()
                    .ToArray();
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Error reading DB file {FilePath}", filePath);

                return null;
            }
        }

        public void WriteSetting(string filePath, Setting setting)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    // This throw is caught below, so a missing file is only logged and the caller
                    // sees no exception.
                    throw new FileNotFoundException("File doesn't exist", filePath);
                }

                using (var connection = new SQLiteConnection(filePath, SQLiteOpenFlags.ReadWrite, storeDateTimeAsTicks: true))
                {
                    var updateCommand = connection.CreateCommand(UpdateCommandText);
                    updateCommand.Bind(KeyParameterName, setting.Key);
                    updateCommand.Bind(ValueParameterName, setting.Value);
                    updateCommand.ExecuteNonQuery();
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Error writing setting to DB file");
            }
        }
    }
}
