using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Json;

namespace BrareVan.Infrastructure.Settings.Json;

/// <summary>
/// A JSON file source whose provider keeps empty data instead of throwing when the file is
/// malformed (for example, half-written by another process).
/// </summary>
public class SafeJsonConfigurationSource : JsonConfigurationSource
{
    public SafeJsonConfigurationSource(string path, bool optional = true, bool reloadOnChange = false)
    {
        Path = path;
        Optional = optional;
        ReloadOnChange = reloadOnChange;
        if (System.IO.Path.IsPathRooted(path))
        {
            ResolveFileProvider();
        }
    }

    public override IConfigurationProvider Build(IConfigurationBuilder builder)
    {
        EnsureDefaults(builder);
        return new SafeJsonConfigurationProvider(this);
    }

    private sealed class SafeJsonConfigurationProvider : JsonConfigurationProvider
    {
        public SafeJsonConfigurationProvider(JsonConfigurationSource source)
            : base(source)
        {
        }

        public override void Load(Stream stream)
        {
            try
            {
                base.Load(stream);
            }
            catch (FormatException)
            {
                Data = new Dictionary<string, string?>(StringComparer.OrdinalIgnoreCase);
            }
        }
    }
}

/// <summary>
/// Optional JSON file that is reloaded when it changes.
/// </summary>
public sealed class SafeJsonConfigurationSourceV2 : SafeJsonConfigurationSource
{
    public SafeJsonConfigurationSourceV2(string path, bool optional)
        : base(path, optional, reloadOnChange: true)
    {
    }
}
