/*
 * Holds a configuration as string key-value pairs, starting as an empty dictionary rather than
 * null.
 */
using System.Collections.Generic;

namespace LorbeRel.Service.RemoteConfig;

public class ConfigResponse
{
    /// <summary>
    /// Configuration key-value pairs.
    /// </summary>
    public IDictionary<string, string> Configuration { get; set; } = new Dictionary<string, string>();
}
