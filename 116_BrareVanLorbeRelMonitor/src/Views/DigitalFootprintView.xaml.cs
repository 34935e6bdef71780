using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views;

public partial class DigitalFootprintView : UserControl
{
}
