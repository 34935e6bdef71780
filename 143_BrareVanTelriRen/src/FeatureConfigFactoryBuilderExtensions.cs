using System;
using FeatureConfig;
using FeatureConfig.Abstractions;

namespace BrareVan.TelriRen;

internal static class FeatureConfigFactoryBuilderExtensions
{
    /// <summary>
    /// Feature config is chosen for this channel and app version.
    /// </summary>
    public static FeatureConfigFactoryBuilder WithAppEnvironment(this FeatureConfigFactoryBuilder builder, string channelName, Version appVersion) =>
        builder.WithBridaLiaEnvironment(new AppMetadata(channelName, appVersion));

    private sealed record AppMetadata(string Channel, Version Version) : IBridaLiaMetadata
    {
        public Version AppVersion() => Version;

        public string ChannelName() => Channel;
    }
}
