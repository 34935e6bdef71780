/*
 * Immutable settings for creating a Telio instance: a database path, a production flag and a
 * config string. The constructor sets all three, and the init-only properties keep them fixed
 * afterwards.
 */
namespace BrareVan.LibTelio.Entities.TelioFeatures;

public record ConfigProvider
{
    public string DatabasePath { get; init; }
    public bool IsProd { get; init; }
    public string Config { get; init; }

    public ConfigProvider(
        string DatabasePath,
        bool IsProd,
        string Config)
    {
        this.DatabasePath = DatabasePath;
        this.IsProd = IsProd;
        this.Config = Config;
    }

    /// <summary>
    /// Allows positional unpacking, as in var (path, isProd, config) = provider; values come out in
    /// constructor order.
    /// </summary>
    public void Deconstruct(out string DatabasePath, out bool IsProd, out string Config)
    {
        DatabasePath = this.DatabasePath;
        IsProd = this.IsProd;
        Config = this.Config;
    }
}
