/*
 * Code-behind for a card view that derives from SecuritySuiteCard rather than UserControl; its
 * constructor only loads the XAML.
 */
using BrareVan.LorbeRel.Products.Contracts.ProductHub.Controls;

namespace BrareVan.LorbeRel.Monitor.Views.ProductHub
{
    /// <summary>
    /// Interaction logic for MonitorSecuritySuiteCardView.xaml
    /// </summary>
    public partial class MonitorSecuritySuiteCardView : SecuritySuiteCard
    {
        public MonitorSecuritySuiteCardView()
        {
            InitializeComponent();
        }
    }
}
