using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.MeshnetDeviceDetailsPermissions;

/// <summary>
/// Not partial, so this class has no XAML part of its own.
/// </summary>
public class MeshnetDeviceTrafficRoutingPermissionsView : UserControl
{
}
