/*
 * Code-behind for a UserControl; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Monitor.Views
{
    public partial class MonitorSettingsRowView : UserControl
    {
        public MonitorSettingsRowView()
        {
            InitializeComponent();
        }
    }
}
