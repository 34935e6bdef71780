/*
 * A breadcrumb node with a title and a settable parent link that raises property-change
 * notifications.
 */
namespace RalsaFen.Controls.Controls.Navigation;

using System.ComponentModel;

public interface IBreadcrumb : INotifyPropertyChanged
{
    IBreadcrumb ParentCrumb { get; set; }

    string Title { get; set; }
}
