/*
 * Register raises OnChannelAdded synchronously with the channel name and then returns an already
 * completed task; with no subscribers it only returns.
 */
#nullable enable
using System;
using System.Threading.Tasks;

namespace ThreatProtectionService.Infrastructure
{
    public class GrpcClientRegistrator
    {
        public event EventHandler<string>? OnChannelAdded;

        public Task Register(string channel)
        {
            OnChannelAdded?.Invoke(this, channel);
            return Task.CompletedTask;
        }
    }
}
