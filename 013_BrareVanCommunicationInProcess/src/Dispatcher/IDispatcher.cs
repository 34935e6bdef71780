/*
 * Declares a single method that runs an asynchronous callback and returns a Task.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess.Dispatcher;

internal interface IDispatcher
{
    Task InvokeAsync(Func<Task> callback);
}
