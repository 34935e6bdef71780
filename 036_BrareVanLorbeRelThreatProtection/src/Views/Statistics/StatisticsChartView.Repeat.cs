/*
 * Chart view code-behind exposing a Header dependency property, so any object can be set or bound
 * as the header.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Statistics
{
    public partial class StatisticsChartView : UserControl
    {
        /// <summary>
        /// Registered with a null default and no change callback.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register(nameof(Header), typeof(object), typeof(StatisticsChartView),
                new PropertyMetadata(null));

        public StatisticsChartView()
        {
            InitializeComponent();
        }

        public object Header
        {
            get => GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }
    }
}
