namespace BrareVan.LorbeRel.Vpn.Statistics.Data;

/// <summary>
/// Represents a Data Transfer Object (DTO) for a bar chart column.
/// </summary>
/// <param name="Label">The label of the column.</param>
/// <param name="IsSelected">Indicates whether the column is selected.</param>
/// <param name="TooltipHeading">The heading of the tooltip associated with the column.</param>
public record ColumnDto(string Label, bool IsSelected, string TooltipHeading);
