/*
 * Records which migration ids have been applied and lists them, using the Migrations table. Each
 * method opens its own connection from the injected factory, and the using declaration disposes it
 * when the method returns. Insert stores the id with the current UTC time.
 */
using System;
using System.Linq;
using BrareVan.Infrastructure.Settings.Sqlite.Models.Database;
using SQLite;
using static BrareVan.Infrastructure.Settings.Sqlite.Tables.Migrations;

namespace BrareVan.Infrastructure.Settings.Sqlite;

internal class MigrationsRepository
{
    private readonly DatabaseConfig _configuration;
    private readonly IConnectionFactory _connectionFactory;

    private const string TableName = "Migrations";
    private const string KeyColumnName = "Id";

    private const string KeyParameterName = "@keyParameter";
    private const string ValueParameterName = "@valueParameter";

    /// <summary>
    /// The positional VALUES list relies on the table's column order of Id then Timestamp. A
    /// duplicate id leaves the existing row untouched, so Insert returns 1 for a newly recorded
    /// migration and 0 for one already present.
    /// </summary>
    private const string UpdateCommandText =
        $"INSERT INTO {TableName} VALUES({KeyParameterName}, {ValueParameterName}) ON CONFLICT DO NOTHING";

    private const string SelectAllCommandText = $"SELECT {KeyColumnName} FROM {TableName}";

    public MigrationsRepository(DatabaseConfig configuration, IConnectionFactory connectionFactory)
    {
        _configuration = configuration;
        _connectionFactory = connectionFactory;
    }

    public Guid[] GetAll()
    {
        using var database = _connectionFactory.Create(_configuration);
        return new SQLiteCommand(database) { CommandText = SelectAllCommandText }
            .ExecuteQueryScalars<Guid>().ToArray();
    }

    public int Insert(Guid id)
    {
        using var database = _connectionFactory.Create(_configuration);
        var command = new SQLiteCommand(database) { CommandText = UpdateCommandText };

        command.Bind(KeyParameterName, id);
        command.Bind(ValueParameterName, DateTimeOffset.UtcNow);

        return command.ExecuteNonQuery();
    }
}
