/*
 * Lets a task run without being awaited: an async void wrapper awaits it and hands any exception
 * to the optional callback instead of rethrowing it.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Shared.Extensions
{
    public static class TaskExtensions
    {
        public static async void SafeIgnore(this Task task, Action<Exception> onError = null)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                onError?.Invoke(ex);
            }
        }
    }
}
