/*
 * Keeps the newest log entries visible by subscribing to the list's item collection. Each time
 * items are added, the first new item is scrolled into view.
 */
using System.Collections.Specialized;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Views
{
    public partial class LogView : UserControl
    {
        public LogView()
        {
            InitializeComponent();
            ((INotifyCollectionChanged)LogsList.Items).CollectionChanged += OnLogsChanged;
        }

        private void OnLogsChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Remove, replace, move and reset changes are ignored.
            if (e?.Action == NotifyCollectionChangedAction.Add)
            {
                // An Add event without items scrolls nothing.
                if (e.NewItems is not null && (e.NewItems.Count > 0))
                {
                    LogsList.ScrollIntoView(e.NewItems[0]);
                }
            }
        }
    }
}
