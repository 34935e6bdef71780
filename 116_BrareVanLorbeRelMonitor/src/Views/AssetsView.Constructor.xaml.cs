/*
 * Code-behind for a UserControl whose constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views
{
    public partial class AssetsView : UserControl
    {
        public AssetsView()
        {
            InitializeComponent();
        }
    }
}
