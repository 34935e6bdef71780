/*
 * Runs actions asynchronously and exposes a settable callback that receives log text.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Telio.Management;

public interface IAsyncDispatcher
{
    Action<string> OnLog { get; set; }
    Task InvokeAsync(Action task);
}
