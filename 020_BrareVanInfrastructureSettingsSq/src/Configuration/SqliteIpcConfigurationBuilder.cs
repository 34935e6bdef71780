/*
 * Registers a writeable configuration provider for a file path under the builder's Name as a keyed
 * singleton, and binds options sections under that same Name, returning the builder so calls can
 * chain.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.Options;

namespace BrareVan.Infrastructure.Settings.Sqlite.Ipc.Configuration;

public sealed record SqliteIpcConfigurationBuilder(string Name, IServiceCollection Services)
{
    internal SqliteIpcConfigurationBuilder Configure(string path)
    {
        // The factory runs on first resolution; it throws if no IEventSource is registered, while
        // a missing logger is passed as null.
        Services.AddKeyedSingleton<IWriteableConfigurationProvider>(
            Name,
            (provider, _) => new IpcWriteableConfigurationProvider(path, provider.GetRequiredService<IEventSource>(),
                provider.GetService<ILogger<IpcWriteableConfigurationProvider>>()));

        return this;
    }

    public SqliteIpcConfigurationBuilder ConfigureWriteable<TOptions>(string section,
        Action<TOptions>? postConfigure = default) where TOptions : class
    {
        // Name is the key Configure registers the provider under.
        Services.ConfigureWriteable(section, Name, postConfigure);

        return this;
    }
}
