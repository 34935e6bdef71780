/*
 * Serves session id requests over the pipe transport by passing them to the session manager. The
 * isConnection flag goes through unchanged to choose which kind of id to create or return.
 */
using System;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes;
using LorbeRel.Service.Contracts.Interfaces.Session;
using LorbeRel.ServiceProxy.Session;

namespace LorbeRel.Service.Session;

public sealed class WinServiceSessionGrpc : ISessionGrpc, IServe<ISessionGrpc>
{
    private readonly ISessionManager _sessionManager;

    public WinServiceSessionGrpc(ISessionManager sessionManager)
    {
        _sessionManager = sessionManager;
    }

    /// <summary>
    /// The manager call runs synchronously. Wrapping and awaiting it only adapts the result to the
    /// Task-based contract, and any exception surfaces in the returned task.
    /// </summary>
    public async Task<Guid> GenerateGuid(bool isConnection = false) => await Task.FromResult(_sessionManager.CreateNewGuid(isConnection));

    public async Task<Guid> GetSession(bool isConnection = false) => await Task.FromResult(_sessionManager.GetGuid(isConnection));
}
