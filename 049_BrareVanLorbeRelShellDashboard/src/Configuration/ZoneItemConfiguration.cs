/*
 * Places one dashboard item in a grid: cell, spans (one by default), optional fixed size,
 * alignments (stretch by default) and margin.
 */
using System.Windows;

namespace BrareVan.LorbeRel.Shell.Dashboard.Configuration;

public class ZoneItemConfiguration
{
    public string? Id { get; set; }

    public int Row { get; set; }
    public int Column { get; set; }
    public int RowSpan { get; set; } = 1;
    public int ColumnSpan { get; set; } = 1;
    public int? Width { get; set; }
    public int? Height { get; set; }

    public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
    public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;

    /// <summary>
    /// Margin.Default builds a new Margin on each read, so no two items share one.
    /// </summary>
    public Margin Margin { get; set; } = Margin.Default;
}
