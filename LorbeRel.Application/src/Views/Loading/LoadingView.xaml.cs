using System.Windows.Controls;

namespace LorbeRel.Application.Views.Loading;

public partial class LoadingView : UserControl
{
    public LoadingView()
    {
        InitializeComponent();
    }
}
