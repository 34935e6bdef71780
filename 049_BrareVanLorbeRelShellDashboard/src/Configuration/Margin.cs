/*
 * Holds margin sizes as resource key strings, per side or for All; the default sets only Bottom.
 */
namespace BrareVan.LorbeRel.Shell.Dashboard.Configuration;

public class Margin
{
    public string? All { get; set; }

    public string? Left { get; set; }

    public string? Right { get; set; }

    public string? Bottom { get; set; }

    public string? Top { get; set; }

    public static Margin Default => new()
    {
        Bottom = "Spacing4"
    };
}
