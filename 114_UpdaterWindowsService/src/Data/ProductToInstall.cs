namespace UpdaterWindowsService.Data
{
    /// <summary>A product whose setup file is to be run.</summary>
    public record ProductToInstall(string Name, string SetupPath);
}
