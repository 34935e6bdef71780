/*
 * Abstracts running an asynchronous callback in some execution context and awaiting its
 * completion.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess.Dispatcher
{
    internal interface IDispatcher
    {
        Task InvokeAsync(Func<Task> callback);
    }
}
