/*
 * Code-behind for a user control view with an empty parameterless constructor.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Meshnet.App.Views.MeshnetShared;

public partial class MeshnetDeprecatedComponentView : UserControl
{
    public MeshnetDeprecatedComponentView()
    {
    }
}
