/*
 * Row shape for the Migrations table: a string primary key Id and the time it was recorded.
 */
using System;
using SQLite;

namespace BrareVan.Infrastructure.Settings.Sqlite.Models.Database;

[Table("Migrations")]
internal class Migration
{
    [PrimaryKey]
    [Column("Id")]
    public required string Id { get; set; }

    [Column("Timestamp")]
    public DateTimeOffset Timestamp { get; set; }
}
