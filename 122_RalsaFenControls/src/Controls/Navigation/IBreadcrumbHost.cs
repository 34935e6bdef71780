/*
 * Contract for a breadcrumb host: it holds the active crumb and a history manager, raises
 * NavigationRequested with the target crumb, and exposes SetReady.
 */
namespace RalsaFen.Controls.Controls.Navigation;

using RalsaFen.Controls.History;
using System;

public interface IBreadcrumbHost
{
    IBreadcrumb ActiveCrumb { get; set; }

    event EventHandler<IBreadcrumb> NavigationRequested;

    void SetReady();

    IHistoryManager HistoryManager { get; set; }
}
