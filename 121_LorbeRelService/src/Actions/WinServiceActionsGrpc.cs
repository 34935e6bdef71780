/*
 * Serves IActionGrpc over the pipe server by passing each call straight to the injected
 * ActionsManager, which holds all the state.
 */
using System;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes;
using LorbeRel.ServiceProxy.Action;

namespace LorbeRel.Service.Actions;

public sealed class WinServiceActionsGrpc(ActionsManager actionsManager)
    : IServe<IActionGrpc>, IActionGrpc
{
    private readonly ActionsManager _actionsManager = actionsManager;

    /// <summary>
    /// Two of the async methods never await; they run synchronously and return completed tasks, and
    /// any exception from the manager surfaces through the returned task.
    /// </summary>
    public async Task UpsertAction(string actionJson, Guid actionGuid)
    {
        _actionsManager.UpsertAction(actionJson, in actionGuid);
    }
    
    public async Task<string[]> GetActions()
    {
        return _actionsManager.GetActions();
    }

    public async Task RemoveAction(Guid actionGuid)
    {
        _actionsManager.RemoveAction(in actionGuid);
        
        await Task.CompletedTask;
    }
}
