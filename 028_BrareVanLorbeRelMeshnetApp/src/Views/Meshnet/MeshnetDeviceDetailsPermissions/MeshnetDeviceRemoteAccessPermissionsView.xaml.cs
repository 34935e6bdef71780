using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.MeshnetDeviceDetailsPermissions;

public partial class MeshnetDeviceRemoteAccessPermissionsView : UserControl
{
}
