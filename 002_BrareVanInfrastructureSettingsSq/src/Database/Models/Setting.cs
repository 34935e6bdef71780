using System.Diagnostics.CodeAnalysis;
using SQLite;

namespace BrareVan.Infrastructure.Settings.Sqlite.Database.Models
{
    /// <summary>
    /// One key-value row per setting; Key is the primary key, so writing an existing key replaces
    /// its row.
    /// </summary>
    [Table(Tables.Settings.TableName)]
    internal sealed class Setting
    {
        [PrimaryKey]
        [Column(Tables.Settings.KeyColumnName)]
        [SuppressMessage("Design", "CA1720:Identifier contains type name", Justification = "Matches the name of the column in the database")]
        public string Key { get; set; }

        [Column(Tables.Settings.ValueColumnName)]
        public string Value { get; set; }

        // NOTE: DO NOT create properties with Ignore. SQLite.net overwrites all values when it executes an "insert or replace" command.
    }
}
