using System.Windows.Controls;

namespace LorbeRel.Application.Views.Updates;

public partial class UpdatingView : UserControl
{
    public UpdatingView()
    {
        InitializeComponent();
    }
}
