/*
 * Holds exactly seven column payloads, each built up front with its matching ColumnIdentifier, so
 * none starts null. The internal methods copy one maximum and one postfix dictionary into all
 * seven payloads, so the columns share them.
 */
using BrareVan.UI.BarChart.Controls.Controls;
using PropertyChanged;

namespace BrareVan.UI.BarChart.Controls.Contracts;

[AddINotifyPropertyChangedInterface]
public class SevenColumns
{
    public ColumnPayload Columns1 { get; set; } = new ColumnPayload { Id = ColumnIdentifier.First };
    public ColumnPayload Columns2 { get; set; } = new ColumnPayload { Id = ColumnIdentifier.Second };
    public ColumnPayload Columns3 { get; set; } = new ColumnPayload { Id = ColumnIdentifier.Third };
    public ColumnPayload Columns4 { get; set; } = new ColumnPayload { Id = ColumnIdentifier.Fourth };
    public ColumnPayload Columns5 { get; set; } = new ColumnPayload { Id = ColumnIdentifier.Fifth };
    public ColumnPayload Columns6 { get; set; } = new ColumnPayload { Id = ColumnIdentifier.Sixth };
    public ColumnPayload Columns7 { get; set; } = new ColumnPayload { Id = ColumnIdentifier.Seventh };

    /// <summary>
    /// Writes the same value to each column, since MaxValue can only be set from inside this
    /// assembly. A payload assigned to a ColumnsN property later starts with MaxValue 0 until this
    /// runs again.
    /// </summary>
    internal void SetMaxValue(double maxValue)
    {
        Columns1.MaxValue = maxValue;
        Columns2.MaxValue = maxValue;
        Columns3.MaxValue = maxValue;
        Columns4.MaxValue = maxValue;
        Columns5.MaxValue = maxValue;
        Columns6.MaxValue = maxValue;
        Columns7.MaxValue = maxValue;
    }

    /// <summary>
    /// Gives all seven payloads the same dictionary instance, so a later edit to that dictionary
    /// shows up in every column.
    /// </summary>
    internal void SetSeriesPostfixList(IDictionary<SeriesIdentifier, string> postfixList)
    {
        Columns1.PostfixList = postfixList;
        Columns2.PostfixList = postfixList;
        Columns3.PostfixList = postfixList;
        Columns4.PostfixList = postfixList;
        Columns5.PostfixList = postfixList;
        Columns6.PostfixList = postfixList;
        Columns7.PostfixList = postfixList;
    }
}
