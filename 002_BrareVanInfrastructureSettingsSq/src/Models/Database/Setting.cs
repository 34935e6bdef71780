/*
 * Maps a Settings table row: a text primary key and a nullable value, with names taken from
 * Tables.Settings.
 */
using SQLite;
using static BrareVan.Infrastructure.Settings.Sqlite.Tables.Settings;

namespace BrareVan.Infrastructure.Settings.Sqlite.Models.Database;

[Table(TableName)]
internal sealed class Setting
{
    [PrimaryKey]
    [Column(KeyColumnName)]
    public string Key { get; set; }

    [Column(ValueColumnName)]
    public string? Value { get; set; }
}
