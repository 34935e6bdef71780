using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Settings.Meshnet;

public partial class MeshnetSettingsView : UserControl
{
}
