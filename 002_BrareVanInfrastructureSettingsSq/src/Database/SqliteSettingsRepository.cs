/*
 * Stores settings as key/value rows in a SQLite Settings table. Set writes a whole batch on one
 * connection inside a transaction: a null value deletes the key and its section, and any other
 * value is upserted. GetAll and Get read rows back and drop blank keys; Get matches keys by
 * prefix. Each public call creates and disposes its own connection from the factory.
 */
using System.Linq;
using BrareVan.Infrastructure.Settings.Sqlite.Database.Connection;
using BrareVan.Infrastructure.Settings.Sqlite.Database.Models;
using BrareVan.Infrastructure.Settings.Sqlite.Models;
using SQLite;

namespace BrareVan.Infrastructure.Settings.Sqlite.Database;

internal sealed class SqliteSettingsRepository : ISettingsRepository
{
    private readonly DatabaseConfig _configuration;
    private readonly IConnectionFactory _connectionFactory;

    public SqliteSettingsRepository(DatabaseConfig configuration, IConnectionFactory connectionFactory)
    {
        _configuration = configuration;
        _connectionFactory = connectionFactory;
    }

    public int Set(SettingsRow[] settings)
    {
        using var connection = _connectionFactory.Create(_configuration);
        var rowsAffected = 0;
        // Commit runs only after every row has been written; an exception from any command skips
        // it.
        connection.BeginTransaction();
        foreach (var setting in settings)
        {
            // Rows with a null or whitespace key are skipped and add nothing to the count.
            if (string.IsNullOrWhiteSpace(setting.Key))
            {
                continue;
            }

            // The sum counts rows the commands actually changed. A delete can remove several rows,
            // and an upsert whose value equals the stored one adds 0.
            rowsAffected += setting.Value == null
                ? DeleteSection(setting.Key, connection)
                : UpdateRow(setting, connection);
        }

        connection.Commit();
        return rowsAffected;
    }

    private static int UpdateRow(SettingsRow settingsRow, SQLiteConnection connection)
    {
        var command = new SQLiteCommand(connection)
        {
            CommandText = UpdateCommandText,
        };

        command.Bind(KeyParameterName, settingsRow.Key);
        command.Bind(ValueParameterName, settingsRow.Value);

        return command.ExecuteNonQuery();
    }

    private static int DeleteSection(string sectionKey, SQLiteConnection db)
    {
        // Matches the key itself, or any key below it after a colon; the same escaped parameter
        // fills both LIKE clauses.
        var command = new SQLiteCommand(db)
        {
            CommandText = $"{DeleteCommandText}{KeyParameterName} ESCAPE '\\' OR {KeyColumnName} LIKE {KeyParameterName} || ':%' ESCAPE '\\'",
        };

        // Section match. The key "Ui" deletes "Ui" and "Ui:Theme" but not "UiScale". LIKE is
        // case-insensitive for ASCII, and "%" or "_" in the key are matched literally.
        command.Bind(KeyParameterName, sectionKey.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_"));

        return command.ExecuteNonQuery();
    }

    public SettingsRow[] GetAll()
    {
        using var connection = _connectionFactory.Create(_configuration);
        var settings = new SQLiteCommand(connection) { CommandText = SelectAllCommandText }
            .ExecuteQuery<Setting>();

        // Rows whose key is null or whitespace are dropped before mapping.
        return settings.Where(s => !string.IsNullOrWhiteSpace(s.Key))
            .Select(s => new SettingsRow(s.Key, s.Value))
            .ToArray();
    }

    public SettingsRow[] Get(string key)
    {
        using var connection = _connectionFactory.Create(_configuration);
        // Unlike DeleteSection, this does not escape the key, so "%" or "_" in it act as
        // wildcards, and "Ui" also matches "UiScale".
        var command = new SQLiteCommand(connection) { CommandText = $"{SelectCommandText}{KeyParameterName}" };
        // Uses prefix matching, so the result can hold many rows.
        command.Bind(KeyParameterName, $"{key}%");
        var settings = command.ExecuteQuery<Setting>();

        return settings.Where(s => !string.IsNullOrWhiteSpace(s.Key))
            .Select(s => new SettingsRow(s.Key, s.Value))
            .ToArray();
    }

    /// <summary>
    /// Disposes the factory rather than a connection, because each call already disposes the
    /// connection it created.
    /// </summary>
    public void Dispose() => _connectionFactory.Dispose();

    private const string TableName = "Settings";
    private const string KeyColumnName = "Key";
    private const string KeyParameterName = "@keyParameter";
    private const string ValueColumnName = "Value";
    private const string ValueParameterName = "@valueParameter";
    /// <summary>
    /// Inserts the key and value; on a conflict it updates Value only when it differs, so an
    /// unchanged value reports 0 rows. VALUES takes the key first and the value second.
    /// </summary>
    private const string UpdateCommandText = $"INSERT INTO {TableName} VALUES({KeyParameterName}, {ValueParameterName}) ON CONFLICT DO UPDATE SET {ValueColumnName} = {ValueParameterName} WHERE {ValueColumnName} != {ValueParameterName}";
    private const string SelectAllCommandText = $"SELECT {KeyColumnName},{ValueColumnName} FROM {TableName}";
    private const string SelectCommandText = $"SELECT {KeyColumnName},{ValueColumnName} FROM {TableName} WHERE {KeyColumnName} LIKE ";
    private const string DeleteCommandText = $"DELETE FROM {TableName} WHERE {KeyColumnName} LIKE ";
}
