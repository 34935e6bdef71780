/*
 * Keeps track of which migration ids have already been applied, using the Migrations table of the
 * settings database. GetAll reads every stored id, and Insert adds one id stamped with the current
 * UTC time. Each call opens and disposes its own connection from the factory, so calls share no
 * connection state.
 */
using System;
using System.Linq;
using BrareVan.Infrastructure.Settings.Sqlite.Database.Connection;
using SQLite;

namespace BrareVan.Infrastructure.Settings.Sqlite.Database;

internal class MigrationsRepository
{
    private readonly DatabaseConfig _configuration;
    private readonly IConnectionFactory _connectionFactory;

    public MigrationsRepository(DatabaseConfig configuration, IConnectionFactory connectionFactory)
    {
        _configuration = configuration;
        _connectionFactory = connectionFactory;
    }

    public Guid[] GetAll()
    {
        using var connection = _connectionFactory.Create(_configuration);
        return new SQLiteCommand(connection) { CommandText = SelectAllCommandText }
            .ExecuteQueryScalars<Guid>()
            .ToArray();
    }

    public int Insert(Guid id)
    {
        using var connection = _connectionFactory.Create(_configuration);
        var command = new SQLiteCommand(connection)
        {
            CommandText = UpdateCommandText,
        };
        command.Bind(KeyParameterName, id);
        command.Bind(ValueParameterName, DateTimeOffset.UtcNow);
        return command.ExecuteNonQuery();
    }

    private const string TableName = "Migrations";
    private const string KeyColumnName = "Id";
    private const string KeyParameterName = "@keyParameter";
    private const string ValueParameterName = "@valueParameter";
    /// <summary>
    /// If the insert hits a constraint conflict, the row is skipped and Insert returns 0 instead of
    /// throwing.
    /// </summary>
    private const string UpdateCommandText = $"INSERT INTO {TableName} VALUES({KeyParameterName}, {ValueParameterName}) ON CONFLICT DO NOTHING";
    private const string SelectAllCommandText = $"SELECT {KeyColumnName} FROM {TableName}";
}
