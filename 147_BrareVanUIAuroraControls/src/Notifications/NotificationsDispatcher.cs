using System.Windows.Threading;

namespace BrareVan.UI.Aurora.Controls.Notifications;

/// <summary>
/// Runs notification work on the application's UI thread.
/// </summary>
public class NotificationsDispatcher : IDispatcher
{
    private readonly Dispatcher _dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

    public bool CheckAccess() => _dispatcher.CheckAccess();

    public async Task<ShowResult> InvokeAsync(Func<Task<ShowResult>> method) => await await _dispatcher.InvokeAsync(method);

    public TResult Invoke<TResult>(Func<TResult> method) => _dispatcher.Invoke(method);
}
