namespace BrareVan.Liberation.NDivert.Models;

public class NDivertConfiguration : INDivertConfiguration
{
    /// <summary>
    /// A new instance with the defaults: the driver file beside the program.
    /// </summary>
    public static NDivertConfiguration Default => new();

    public bool ReleaseDriverAfterEveryAction { get; set; } = true;

    public string DriverSysPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "NDivert.sys");
}
