/*
 * A named, non-generic observable collection of ColumnLabel items that adds no members.
 */
using System.Collections.ObjectModel;
using BrareVan.UI.BarChart.Controls.Controls;

namespace BrareVan.UI.BarChart.Controls.Contracts;

public class ListOfColumnLabel : ObservableCollection<ColumnLabel>
{
}
