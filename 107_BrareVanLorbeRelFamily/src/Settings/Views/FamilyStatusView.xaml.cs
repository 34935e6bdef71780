using System.Windows.Controls;

namespace BrareVan.LorbeRel.Family.Settings.Views;

public partial class FamilyStatusView : UserControl
{
}
