using System;
using System.Threading.Tasks;
using System.Windows;
using RalsaFen.Controls.Notifications;

namespace BrareVan.TelriRen.Helpers;

/// <summary>
/// Runs work on the WPF application's UI thread.
/// </summary>
public class UiDispatcher : IDispatcher
{
    public bool CheckAccess() => Application.Current.Dispatcher.CheckAccess();

    public Task<ShowResult> InvokeAsync(Func<Task<ShowResult>> method) => Application.Current.Dispatcher.InvokeAsync(method).Task.Unwrap();
}
