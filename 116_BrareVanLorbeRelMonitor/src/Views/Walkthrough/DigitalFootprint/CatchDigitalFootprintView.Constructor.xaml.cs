/*
 * Code-behind for a walkthrough UserControl; the constructor only calls InitializeComponent to
 * build the element tree from the XAML.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views.Walkthrough.DigitalFootprint
{
    /// <summary>
    /// Interaction logic for CatchDigitalFootprintView.xaml
    /// </summary>
    public partial class CatchDigitalFootprintView : UserControl
    {
        public CatchDigitalFootprintView()
        {
            InitializeComponent();
        }
    }
}
