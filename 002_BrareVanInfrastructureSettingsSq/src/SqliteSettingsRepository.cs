/*
 * Stores key/value settings in the Settings table. Set applies a whole batch on one connection
 * inside one transaction. Blank keys are skipped, null values delete the key together with its
 * section, and other values are upserted. The returned count is the sum of rows each statement
 * changed. GetAll reads every row back as a SettingsRow.
 */
using System.Linq;
using BrareVan.Infrastructure.Settings.Sqlite.Models;
using BrareVan.Infrastructure.Settings.Sqlite.Models.Database;
using SQLite;
using static BrareVan.Infrastructure.Settings.Sqlite.Tables.Settings;

namespace BrareVan.Infrastructure.Settings.Sqlite;

internal sealed class SqliteSettingsRepository : ISettingsRepository
{
    private readonly DatabaseConfig _configuration;
    private readonly IConnectionFactory _connectionFactory;

    private const string TableName = "Settings";

    private const string KeyColumnName = "Key";
    private const string KeyParameterName = "@keyParameter";

    private const string ValueColumnName = "Value";
    private const string ValueParameterName = "@valueParameter";

    /// <summary>
    /// Upsert on the Key primary key. The WHERE on DO UPDATE skips the write when the stored value
    /// already matches. For example, setting "Theme" to "Dark" adds 1 when the key is new, but adds
    /// 0 when "Dark" is already stored.
    /// </summary>
    private const string UpdateCommandText =
        $"INSERT INTO {TableName} " +
        $"VALUES({KeyParameterName}, {ValueParameterName}) " +
        $"ON CONFLICT DO UPDATE SET {ValueColumnName} = {ValueParameterName} WHERE {ValueColumnName} != {ValueParameterName}";

    private const string SelectAllCommandText = $"SELECT {KeyColumnName},{ValueColumnName} FROM {TableName}";
    /// <summary>
    /// The pattern is appended per call; the key is bound as a parameter, with its wildcards
    /// escaped, and matched exactly or followed by ':%' in SQL.
    /// </summary>
    private const string DeleteCommandText = $"DELETE FROM {TableName} WHERE {KeyColumnName} LIKE ";

    public SqliteSettingsRepository(DatabaseConfig configuration, IConnectionFactory connectionFactory)
    {
        _configuration = configuration;
        _connectionFactory = connectionFactory;
    }

    public int Set(SettingsRow[] settings)
    {
        using var database = _connectionFactory.Create(_configuration);

        var result = 0;
        // The batch is committed together at Commit, after every row has been handled.
        database.BeginTransaction();

        foreach (var setting in settings)
        {
            // Null, empty or whitespace-only keys are ignored and add nothing to the count.
            if (string.IsNullOrWhiteSpace(setting.Key))
            {
                continue;
            }

            // A null value removes the key and every key under it, e.g. "Ui" deletes "Ui" and
            // "Ui:Theme" but not "UiScale".
            if (setting.Value is null)
            {
                result += DeleteSection(setting.Key, database);
            }
            else
            {
                result += UpdateRow(setting, database);
            }
        }

        database.Commit();

        return result;
    }

    private static int UpdateRow(SettingsRow settingsRow, SQLiteConnection connection)
    {
        var command = new SQLiteCommand(connection) { CommandText = UpdateCommandText };

        command.Bind(KeyParameterName, settingsRow.Key);
        command.Bind(ValueParameterName, settingsRow.Value);

        return command.ExecuteNonQuery();
    }

    private static int DeleteSection(string sectionKey, SQLiteConnection db)
    {
        // SQLite's LIKE is case-insensitive for ASCII letters by default, so deleting "ui" also
        // removes "UI" and "UI:Theme".
        var command = new SQLiteCommand(db)
        {
            CommandText = DeleteCommandText + $"{KeyParameterName} ESCAPE '\\' OR {KeyColumnName} LIKE {KeyParameterName} || ':%' ESCAPE '\\'"
        };

        // The backslash is escaped first so that the backslashes added for '%' and '_' are not
        // doubled again. For example, "a_b%" is bound as "a\_b\%", which matches those characters
        // literally.
        command.Bind(KeyParameterName, sectionKey.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_"));

        return command.ExecuteNonQuery();
    }

    public SettingsRow[] GetAll()
    {
        using var database = _connectionFactory.Create(_configuration);
        var settingsList = new SQLiteCommand(database) { CommandText = SelectAllCommandText }
            .ExecuteQuery<Setting>();

        return settingsList.Select(s => new SettingsRow(s.Key, s.Value)).ToArray();
    }
}
