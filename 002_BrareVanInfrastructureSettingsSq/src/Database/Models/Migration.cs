using System;
using SQLite;

namespace BrareVan.Infrastructure.Settings.Sqlite.Database.Models
{
    /// <summary>
    /// One row per applied migration; the Id primary key lets a migration be recorded only once.
    /// </summary>
    [Table(Tables.Migrations.TableName)]
    internal class Migration
    {
        [PrimaryKey]
        [Column(Tables.Migrations.IdColumnName)]
        public required string Id { get; set; }

        [Column(Tables.Migrations.Timestamp)]
        public DateTimeOffset Timestamp { get; set; }

        // NOTE: DO NOT create properties with Ignore. SQLite.net overwrites all values when it executes an "insert or replace" command.
    }
}
