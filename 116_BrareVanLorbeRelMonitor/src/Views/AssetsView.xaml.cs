using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views;

public partial class AssetsView : UserControl
{
}
