using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views.Walkthrough.DigitalFootprint;

public partial class RespondDigitalFootprintView : UserControl
{
}
