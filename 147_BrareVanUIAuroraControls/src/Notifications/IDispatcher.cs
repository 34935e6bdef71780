using System.Threading.Tasks;

namespace BrareVan.UI.Aurora.Controls.Notifications;

/// <summary>
/// Abstracts scenarios related to dispatching and invoking operations on the UI thread.
/// </summary>
public interface IDispatcher
{
    /// <summary>
    /// Determines whether the caller is on the same thread as the dispatcher.
    /// </summary>
    /// <returns><see langword="true" /> if the caller is on the thread associated with this object; otherwise, <see langword="false" />.</returns>
    bool CheckAccess();

    /// <summary>
    /// Asynchronously executes the specified callback on the thread the Dispatcher is associated with.
    /// </summary>
    /// <param name="method">A delegate to a method that takes no parameters and returns <see cref="ShowResult" />.</param>
    /// <returns>The return value from the delegate being invoked.</returns>
    Task<ShowResult> InvokeAsync(System.Func<Task<ShowResult>> method);

    /// <summary>
    /// Synchronously executes the specified callback on the thread the Dispatcher is associated with.
    /// </summary>
    /// <typeparam name="TResult">The type of the return value from the delegate.</typeparam>
    /// <param name="method">A delegate to a method that takes no parameters and returns <see typeparamref="TResult" />.</param>
    /// <returns>The return value from the delegate being invoked or <see langword="null" /> if the delegate has no return value.</returns>
    TResult Invoke<TResult>(System.Func<TResult> method);
}
