/*
 * Code-behind for a UserControl; the constructor only calls InitializeComponent to build the
 * element tree declared in XAML.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views
{
    /// <summary>
    /// Interaction logic for DigitalFootprintView.xaml
    /// </summary>
    public partial class DigitalFootprintView : UserControl
    {
        public DigitalFootprintView()
        {
            InitializeComponent();
        }
    }
}
