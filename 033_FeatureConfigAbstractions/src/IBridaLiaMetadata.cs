/*
 * Contract supplying the running application's version and its channel name.
 */
using System;

namespace FeatureConfig.Abstractions;

public interface IBridaLiaMetadata
{
    Version AppVersion();
    string ChannelName();
}
