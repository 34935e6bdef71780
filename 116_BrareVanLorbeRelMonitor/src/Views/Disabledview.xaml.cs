/*
 * Loads this user control's XAML-defined content when constructed; no other logic.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views;

public partial class DisabledView : UserControl
{
    public DisabledView() => this.InitializeComponent();
}
