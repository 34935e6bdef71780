/*
 * Lets the notification manager test UI-thread access and run show attempts on the application's
 * dispatcher, or on the creating thread's dispatcher when there is no application.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace RalsaFen.Controls.Notifications
{
    public class NotificationsDispatcher : IDispatcher
    {
        private readonly Dispatcher _dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

        public async Task<ShowResult> InvokeAsync(Func<Task<ShowResult>> method)
        {
            // Two awaits: the first for the dispatcher operation, the second for the task that the
            // delegate returns.
            return await await _dispatcher.InvokeAsync(method);
        }

        public bool CheckAccess()
        {
            return _dispatcher.CheckAccess();
        }
    }
}
