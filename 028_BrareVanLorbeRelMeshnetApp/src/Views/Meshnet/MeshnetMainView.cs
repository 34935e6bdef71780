using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet;

public partial class MeshnetMainView : UserControl
{
}
