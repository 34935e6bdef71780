/*
 * Dispatcher abstraction: a thread-access check, and an InvokeAsync that takes a Task<ShowResult>
 * function and returns a Task<ShowResult>.
 */
namespace RalsaFen.Controls.Notifications;

using System;
using System.Threading.Tasks;

public interface IDispatcher
{
    bool CheckAccess();

    Task<ShowResult> InvokeAsync(Func< Task<ShowResult> > method);
}
