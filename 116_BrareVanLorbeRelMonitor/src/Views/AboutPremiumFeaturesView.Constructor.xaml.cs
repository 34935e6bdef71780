/*
 * Code-behind constructor; InitializeComponent loads the view's XAML-defined content.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views
{
    public partial class AboutPremiumFeaturesView
    {
        public AboutPremiumFeaturesView()
        {
            InitializeComponent();
        }
    }
}
