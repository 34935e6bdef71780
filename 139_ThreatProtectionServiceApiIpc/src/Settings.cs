/*
 * Serves a token update command and a product version query over IPC, both set up in the
 * constructor and removed in Dispose. The token is passed on inside the process as a
 * SetTokenMessage through MediatR. The version is read from the entry assembly's file version
 * data.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using MediatR;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Liberation.Configuration;
using ThreatProtectionService.Core.Messages;
using ThreatProtection.Contracts;

namespace ThreatProtectionService.Api.Ipc;

public class Settings : IDisposable
{
    private readonly IMediator _mediator;
    private readonly IQuery _query;
    private readonly ICommandTarget _command;

    public Settings(IMediator mediator,
        IQuery query,
        ICommandTarget command)
    {
        _mediator = mediator;
        _query = query;
        _command = command;
        _command.Add<SettingsCommands.UpdateToken>((c, _) => UpdateToken(c));
        _query.TryRegister<SettingsCommands.GetThreatProtectionVersion, Version>(
            GetThreatProtectionVersion);
    }
    public async Task UpdateToken(SettingsCommands.UpdateToken token)
    {
        // Task.Run moves the publish onto the thread pool, and awaiting it means the command
        // completes only after the MediatR publish has finished.
        await Task.Run(async () => await _mediator.Publish(new SetTokenMessage
        {
            Token = token.AccessToken
        }));
    }
    
    private async Task<Version> GetThreatProtectionVersion(SettingsCommands.GetThreatProtectionVersion _)
    {
        return await Task.Run(() =>
        {
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(SandboxAssembliesCache.EntryAssemblyLocation());
            // ProductVersion is preferred over FileVersion, and everything from the first '-' or
            // '+' is cut off; for example 2.5.1-beta+abc becomes 2.5.1, which Version parses as
            // major 2, minor 5, build 1.
            var productVersion = (fileVersionInfo.ProductVersion ?? fileVersionInfo.FileVersion)?.Split('-', '+')[0];
            return new Version(productVersion ?? string.Empty);
        });
    }

    public void Dispose()
    {
        _command.Remove<SettingsCommands.UpdateToken>();
        _query.Unregister<SettingsCommands.GetThreatProtectionVersion, Version>();
    }
}
