/*
 * Code-behind for a walkthrough UserControl whose constructor does nothing but call
 * InitializeComponent to build the XAML-declared element tree.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views.Walkthrough.DigitalFootprint
{
    /// <summary>
    /// Interaction logic for DiscoverDigitalFootprintView.xaml
    /// </summary>
    public partial class DiscoverDigitalFootprintView : UserControl
    {
        public DiscoverDigitalFootprintView()
        {
            InitializeComponent();
        }
    }
}
