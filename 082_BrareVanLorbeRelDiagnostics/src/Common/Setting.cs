/*
 * Maps one row of the SQLite table Settings to a string key-value pair keyed by Key.
 */
using SQLite;

namespace BrareVan.LorbeRel.Diagnostics.Common;

[Table("Settings")]
public sealed record Setting
{
    [PrimaryKey, Column("Key")]
    public string Key { get; init; } = default!;

    [Column("Value")]
    public string Value { get; init; } = default!;

    public override string ToString() => Key + " = " + Value;
}
