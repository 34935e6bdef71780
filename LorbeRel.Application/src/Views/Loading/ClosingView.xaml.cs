using System.Windows.Controls;

namespace LorbeRel.Application.Views.Loading;

public partial class ClosingView : UserControl
{
    public ClosingView()
    {
        InitializeComponent();
    }
}
