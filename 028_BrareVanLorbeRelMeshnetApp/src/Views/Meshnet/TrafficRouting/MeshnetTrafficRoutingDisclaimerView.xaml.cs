using System.Windows.Controls;
using RalsaFen.Controls.Controls.Window.PopupWindow;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.TrafficRouting;

public partial class MeshnetTrafficRoutingDisclaimerView : PopupWindow
{
}
