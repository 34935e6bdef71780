using System.Windows.Controls;

namespace BrareVan.LorbeRel.Shell.TitleBar.Views;

public partial class TitleBarView : UserControl
{
}
