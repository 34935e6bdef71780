/*
 * Code-behind for a walkthrough UserControl; the constructor only calls InitializeComponent,
 * building the element tree its XAML declares.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views.Walkthrough.DigitalFootprint
{
    /// <summary>
    /// Interaction logic for RespondDigitalFootprintView.xaml
    /// </summary>
    public partial class RespondDigitalFootprintView : UserControl
    {
        public RespondDigitalFootprintView()
        {
            InitializeComponent();
        }
    }
}
