using System.Windows.Controls;

namespace BrareVan.LorbeRel.Shell.Dashboard.Views;

public partial class DashboardContainerView
{
}
