using SQLite;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.SettingsDiagnostics;

/// <summary>
/// Object mapping to a <c>Setting</c> table in SQLite database
/// </summary>
[Table("Settings")]
internal sealed record Setting
{
    /// <summary>
    /// Settings key mapped against a table column
    /// </summary>
    [PrimaryKey]
    [Column("Key")]
    public string Key { get; init; } = null!;

    /// <summary>
    /// Settings value mapped against a table column
    /// </summary>
    [Column("Value")]
    public string Value { get; init; } = null!;

    /// <summary>
    /// Overrides the record's generated ToString so each setting prints as "key = value", e.g. Key
    /// "Theme" and Value "Dark" give "Theme = Dark".
    /// </summary>
    public override string ToString()
    {
        return $"{Key} = {Value}";
    }
}
