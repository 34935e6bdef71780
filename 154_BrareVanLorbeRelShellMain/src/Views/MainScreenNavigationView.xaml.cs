namespace BrareVan.LorbeRel.Shell.Main.Views;

public partial class MainScreenNavigationView
{
    public MainScreenNavigationView() => InitializeComponent();
}
